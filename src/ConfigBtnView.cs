/*
 * A two-button toggle: Check and UnCheck each show one button object, hide the other and record
 * the state in isCheck, and Start puts it in the unchecked state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigBtnView : MonoBehaviour {

	public Button uncheckBtn;
	public Button checkBtn;
	public string nameGroup;

	public bool isCheck = false;

	public ConfigBtnView () {
		
	
	}

	void Start(){
		this.UnCheck ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Check(){
		this.isCheck = true;
		this.checkBtn.gameObject.SetActive (true);
		this.uncheckBtn.gameObject.SetActive (false);
	}
	public void UnCheck(){
		this.isCheck = false;
		this.checkBtn.gameObject.SetActive (false);
		this.uncheckBtn.gameObject.SetActive (true);
	}

}
