/*
 * Top-place row that picks cup and score background sprites by place and links itself to its
 * WinnerRecordModel.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinnerRecordView : MonoBehaviour {

	public Image cupImage;
	public RawImage avatarImage;
	public Text nickNameText;
	public Image scoreBgImage;
	public Text scoreText;
	public WinnerRecordModel model;
	public Text placeText;
	public Sprite[] cupImages;
	public Sprite[] scoreBgImages;

	public void Init(int place, int id, int score, string nickname, bool itsMe, IRecord record)
	{
		// place is zero-based: place 0 takes cupImages[0] and scoreBgImages[0] and shows "1". Both
		// arrays therefore need an entry for each shown place.
		cupImage.sprite = cupImages[place];
		scoreBgImage.sprite = scoreBgImages[place];
		nickNameText.text = nickname;
		avatarImage.enabled = false;
		placeText.text = (place+1).ToString();
		scoreText.text = score.ToString();
		model = (WinnerRecordModel)record;
		model.view = this;
		if(itsMe)
		{
			nickNameText.color = new Color32(255,142,0,255);
		}
	}

	public void Destroy()
	{
		Destroy(gameObject,0.1f);
	}

	public void SetImage(Texture image)
	{
        avatarImage.enabled = true;
        avatarImage.texture = image;
	}
}
