using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;
using ru.evrevex.logic;


/// <summary>
/// Menu stub whose only action opens the shop scene.
/// </summary>
public class MenuTempView : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void ShopBtnClick(){
		// Loads by scene name, so the "shop" scene must be in the build.
		Application.LoadLevel("shop");		
	}
}
