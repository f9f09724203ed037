/*
 * Animates a loading indicator by enabling one image at a time, moving on every 0.25 seconds while
 * loading is set, and scales the panel in or out.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderView : MonoBehaviour {

	public Image[] images;
	bool loading;
	int currentIndex;

	float df;

	public void Show(){
		SetLoaderImage ();
		df = 0;
		loading = true;
		GetComponent<ShowMessage> ().InitScaleShow ();
	}

	/// <summary>
	/// Resets to the first image so the next Show starts from it.
	/// </summary>
	public void Hide(){
		GetComponent<ShowMessage> ().InitScaleHide ();
		loading = false;
		currentIndex = 0;
	}

	void Update () {
		if(loading){
			df += Time.deltaTime;
			if(df>0.25f){
				df = 0;
				currentIndex++;
				if(currentIndex>=images.Length)currentIndex = 0;
				SetLoaderImage();
			}
		}
	}

	void SetLoaderImage(){
		for(int a=0;a<images.Length;a++){
			if(a!=currentIndex){
				images[a].enabled = false;
			}else{
				images [a].enabled = true;
			}
		}
	}

}
