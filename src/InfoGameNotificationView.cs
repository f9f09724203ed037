/*
 * Fills a game info panel from one colon-separated string: field 0 is the seat count, 1 the stake,
 * 2 the game type code, 3 the card count, 5 the active player count and 6 the header text. Field 4
 * is not read. The stake is shortened for four fixed values, and seat icons are set up before
 * active seats are marked, so the second pass overwrites the first. Throw-in mode is always passed
 * as true, so the first mode sprite is used.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;

public class InfoGameNotificationView : MonoBehaviour {

	public Sprite[] playersOnOffSprites;
	public Image[] playersOnOffImages;
	public Sprite[] throwInModeSprites;
	public Image throwInModeImg;
	public Text paidText;
	public Text countCards;
	public Text headerName;
	public Text gameTypeText;

	public void Init(string game_params){
		int ps = int.Parse (game_params.Split (':') [1]);
		int pl = int.Parse (game_params.Split (':') [0]);

		int cardCount = int.Parse (game_params.Split (':') [3]);

		bool throwMode = true;

		string game_type = game_params.Split(':')[2];
		int active_players = int.Parse (game_params.Split (':')[5]);
		headerName.text = game_params.Split (':') [6];

		string paidStr = string.Empty;
		// 2500 becomes "2.5K"; any unlisted stake such as 750 is shown as its plain number.
		switch(ps){
		case 1000:
			paidStr = "1K";
			break;
		case 2500:
			paidStr = "2.5K";
			break;
		case 5000:
			paidStr = "5K";
			break;
		case 10000:
			paidStr = "10K";
			break;
		default:
			paidStr = ps.ToString ();
			break;
		}
		paidText.text = paidStr;

		countCards.text = cardCount.ToString ();

		SetCountPlayers (pl);

		SetThrowInMode (throwMode);
		SetGameType (game_type);

		SetCountActivePlayer (active_players);

	}

	/// <summary>
	/// Seats past the count are hidden and the rest get the first sprite. With count 3 and 4
	/// images, image 3 is hidden.
	/// </summary>
	void SetCountPlayers(int count){
		for(int a=0;a<playersOnOffImages.Length;a++){
			if(a>=count){
				playersOnOffImages[a].gameObject.SetActive(false);
				continue;
			}else{
				playersOnOffImages[a].gameObject.SetActive(true);
				playersOnOffImages [a].sprite = playersOnOffSprites [0];
			}
		}
	}

	void SetThrowInMode(bool isAllThrow){
		if (isAllThrow) {
			throwInModeImg.sprite = throwInModeSprites [0];
		}else{
			throwInModeImg.sprite = throwInModeSprites [1];
		}
	}

	/// <summary>
	/// Codes other than "01" and "02" leave the text unchanged.
	/// </summary>
	void SetGameType(string gt){
		switch(gt){
		case "01":
			gameTypeText.text = TextManager.GetString ("THROW-IN");
			break;
		case "02":
			gameTypeText.text = TextManager.GetString ("TRANSFERABLE");
			break;
		}
	}

	/// <summary>
	/// Must run after SetCountPlayers: the first count seats get the second sprite.
	/// </summary>
	void SetCountActivePlayer(int count){
		for (int a = 0; a < count; a++) {
			playersOnOffImages [a].sprite = playersOnOffSprites [1];
		}
	}
}
