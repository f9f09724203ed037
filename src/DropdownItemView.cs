using UnityEngine;
using UnityEngine.UI;

public class DropdownItemView : MonoBehaviour {
	public Button button;
	public GameObject content;
	public DropdownBoxController controller;

	// Use this for initialization
	void Start () {
		// Sections start collapsed until a button click opens one.
		content.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// The index passed from the button event must equal this item's position in the controller's
	/// items array.
	/// </summary>
	public void OnBtnClick(int index) {
		controller.ItemClick(index);
	}

	public void ShowContent() {
		content.SetActive(true);
	}

	public void HideContent() {
		content.SetActive(false);
	}
}
