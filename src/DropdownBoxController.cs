using UnityEngine;
using UnityEngine.UI;

public class DropdownBoxController : MonoBehaviour {
	
	public DropdownItemView[] items;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Accordion behaviour: opening one section closes all others; an index out of range closes
	/// every section.
	/// </summary>
	public void ItemClick(int index) {
		for (var i = 0; i < items.Length; i++) {
			if (i == index) {
				items[i].ShowContent();
			} else {
				items[i].HideContent();
			}
		}
	}
}
