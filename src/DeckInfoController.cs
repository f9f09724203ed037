/*
 * Shows the deck's remaining card count and the trump suit image, and replays a glow animation
 * every seven seconds. Pointer down and up on its button are forwarded to OnButtonActive listeners
 * as "down" or "up". Show and Hide go through the ShowMessage component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;

public class DeckInfoController : MonoBehaviour {
	public Image suitImg;
	public Text deckCountText;
	public Sprite[] suits;
	public GameObject glow;
	float df;

	public event DChanged OnButtonActive;

	// Use this for initialization
	void Start () {
		// The empty handler keeps OnButtonActive non-null, so raising it works even when no one
		// else has subscribed.
		OnButtonActive += (object[] args) =>  { };
		GetComponent<ShowMessage>().FastHide();
	}
	
	// Update is called once per frame
	void Update () {
		df += Time.deltaTime;
		if (df > 7.0f) {
			df = 0f;
			glow.GetComponent<Animation>().Play("glow_btn_anim");
		}
	}

	public void SetDeckCount(int count) {
		deckCountText.text = count.ToString();
	}

	public void SetSuitImg(Card.CardSuits cs) {
		switch (cs) {
		case Card.CardSuits.clubs:
			suitImg.sprite = suits [0];
			break;
		case Card.CardSuits.diamonds:
			suitImg.sprite = suits [1];
			break;
		case Card.CardSuits.hearts:
			suitImg.sprite = suits [2];
			break;
		case Card.CardSuits.spades:
			suitImg.sprite = suits [3];
			break;
		}
	}

	public void Show() {
		GetComponent<ShowMessage>().InitScaleShow();
	}

	public void Hide() {
		GetComponent<ShowMessage>().InitScaleHide();
	}

	public void OnButtonDown() {
		OnButtonActive(new object[]{"down"});
	}

	public void OnButtonUp() {
		OnButtonActive(new object[]{"up"});
	}
}
