/*
 * Signs in through Google Play Games and reports "success" or "failed" to the scene loader. On
 * success the user's name, id and image URL are read into locals, but only the result string
 * reaches the scene loader.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;

public class GPlusAuthController : MonoBehaviour
{
	public SceneLoaderController slc;
	public void Login(){
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(
			(bool successAuthenticate) => {
				Debug.Log("G+ successAuthenticate: " + successAuthenticate);
				if (successAuthenticate) {
					string name = GooglePlayGames.PlayGamesPlatform.Instance.localUser.userName;
					string id = GooglePlayGames.PlayGamesPlatform.Instance.localUser.id;
					string pictureURL = GooglePlayGames.PlayGamesPlatform.Instance.GetUserImageUrl();
					slc.LoginResult("success");
				} else {
					slc.LoginResult("failed");
				}
			}
		);
	}
}
