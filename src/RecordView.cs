/*
 * Row for one record below the top places. Init fills place, nickname and score, hides the avatar
 * until SetImage supplies a texture, and links the row to its OtherRecordModel so it can be found
 * again.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;

public class RecordView : MonoBehaviour {

	public Text placeText;
	public RawImage avatarImage;
	public Text nickNameText;
	public Text scoreText;
	public OtherRecordModel model;

	public void Init(int place, int id, int score, string nickname, bool itsMe, IRecord record)
	{
		placeText.text = place.ToString();
		nickNameText.text = nickname;
		scoreText.text = score.ToString();
		avatarImage.enabled = false;
		model = (OtherRecordModel)record;
		model.view = this;
		if(itsMe)
		{
			// An orange nickname marks the current player's row.
			nickNameText.color = new Color32(255,142,0,255);
		}
	}

	public void Destroy()
	{
		Destroy(gameObject,0.1f);
	}

	public void SetImage(Texture image)
	{
		if(avatarImage!=null)
		{
			avatarImage.enabled = true;
			avatarImage.texture = image;
		}
	}
}
