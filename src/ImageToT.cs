/*
 * Shows the image at url as this renderer's main texture. Start loads it once. After that, Update
 * starts kUpdate whenever none is running, so the image is fetched again and again, and each old
 * texture is destroyed before its replacement is assigned.
 */
using UnityEngine;
using System.Collections;

public class ImageToT : MonoBehaviour
{
	public string url = "http://images.example:8080/out.jpg";
	
	// Use this for initialization
	IEnumerator Start ()
	{
		WWW www = new WWW(url);
		yield return www;
		
		renderer.material.mainTexture = www.texture;
		
	}
	
	
	/// <summary>
	/// True while a kUpdate download is in flight, which stops Update from starting a second one.
	/// </summary>
	bool worked;
	IEnumerator kUpdate()
	{
		worked = true;
		
		WWW www = new WWW (url);
		yield return www;
		
		Destroy (renderer.material.mainTexture);
		renderer.material.mainTexture = www.texture;
		
		worked = false;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (worked == false)
			StartCoroutine("kUpdate");
		
	}
}
