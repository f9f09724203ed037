/*
 * Flips a card in two timed phases. First the y angle is lerped to 90 degrees and CardView swaps
 * the sprite. Then y is lerped back to 0 and CardView is told the flip has ended. Progress only
 * advances while the game is not paused.
 */
using UnityEngine;
using ru.evrevex.durak;

public class FlipCard : MonoBehaviour {
	
	bool rotating;
	string phase = string.Empty;
	float smoothAnimation = 0.3f;
	float f_rotate;
	Vector3 startRotate;
	Vector3 endRotate;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (rotating && MainSettings.gamePause == false) {
			Rotate();
		}
	}

	public void StartFlip() {
		if (rotating) {
			return;
		}
		InitRotate();
	}

	public void StopFlip() {
		rotating = false;
	}

	public void InitRotate() {
		f_rotate = 0f;
		var euler = GetComponent<RectTransform>().rotation;
		startRotate = euler.eulerAngles;
		endRotate = new Vector3(startRotate.x, 90f, startRotate.z);
		// Phase length comes from the saved card speed setting. Any other stored value keeps the
		// previous smoothAnimation, which starts at 0.3 seconds.
		switch (PlayerPrefs.GetString("speed_card_move", "default")) {
		case "default":
			smoothAnimation = MainSettings.defaultCardMoveTime;
			break;
		case "extra":
			smoothAnimation = MainSettings.extraCardMoveTime;
			break;
		}
		phase = "first";
		rotating = true;
	}

	void Rotate() {
		f_rotate += Time.deltaTime / smoothAnimation;
		if (f_rotate < 1f) {
			transform.eulerAngles = Vector3.Lerp(startRotate, endRotate, f_rotate);
		} else {
			// The exact end angle is applied, so an f_rotate past 1 never overshoots before the
			// phase changes.
			transform.eulerAngles = Vector3.Lerp(startRotate, endRotate, 1f);
			switch (phase) {
			case "first":
				f_rotate = 0f;				
				phase = "second";
				var euler = GetComponent<RectTransform>().rotation;
				startRotate = euler.eulerAngles;
				endRotate = new Vector3(startRotate.x, 0f, startRotate.z);
				GetComponent<CardView>().SetFlipSprite();
				break;
			case "second":
				rotating = false;
				GetComponent<CardView>().FlipEnd();
				break;
			}
		}
	}
}
