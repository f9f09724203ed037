/*
 * Drives a Text or Image colour through the public field c. While playing, Update copies c onto
 * the component every frame; StartAnim starts the "count_msg_anim_" clip for the type, and
 * StopAnim restores the colour captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorAnimController : MonoBehaviour 
{
	/// <summary>
	/// Must be "text" or "image"; any other value turns every switch in this class into a no-op.
	/// </summary>
	public string typeObj;

	public Color c;

	private bool isPlaying;
	private Color saveColor;

	private void Start()
	{
		isPlaying = false;
		switch (typeObj) {
		case "text":
			saveColor = GetComponent<Text> ().color;
			c = GetComponent<Text> ().color;
			break;
		case "image":
			saveColor = GetComponent<Image> ().color;
			c = GetComponent<Image> ().color;
			break;
		}
	}

	private void Update()
	{
		if (isPlaying) {
            Debug.Log("+++");
			switch (typeObj) {
			case "text":
				GetComponent<Text> ().color = c;
				break;

			case "image":
				GetComponent<Image> ().color = c;
				break;
			}
		}
	}

	public void StartAnim()
	{
		// Calling StartAnim again while playing does not restart the clip.
		if (!isPlaying) {
			isPlaying = true;
			GetComponent<Animation> ().Play ("count_msg_anim_" + typeObj);
		}
	}

	public void StopAnim()
	{
		isPlaying = false;
		switch (typeObj) {
		case "text":
			GetComponent<Text> ().color = saveColor;
			break;

		case "image":
			GetComponent<Image> ().color = saveColor;
			break;
		}
	}
}
