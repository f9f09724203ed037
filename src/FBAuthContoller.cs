/*
 * Runs Facebook login through FbApi and maps the pipe-separated status strings it raises to a
 * success or failure report for the scene loader. A login counts as successful only after the
 * profile fetch that follows authentication succeeds.
 */
using UnityEngine;

public class FBAuthContoller : MonoBehaviour
{
	public FbApi fbapi;
	public SceneLoaderController slc;
	// Use this for initialization
	void Start () {
		fbapi.FbAuthStateChanged += HandleFbAuthStateChanged;
	}
	
	public void Login(){
		Debug.Log ("FB.IsLoggedIn " + FB.IsLoggedIn);
		if (!FB.IsLoggedIn) {
			fbapi.openDialogForlogin();
		} else {
			fbapi.loginOnFb();
		}
	}

	void HandleFbAuthStateChanged (object sender, string e)
	{
		// Messages look like "auth|ok" or "get_user_data|ok|id|first|last"; other kinds, such as
		// "share" or "logout", match no case and are ignored.
		string[] rez = e.Split('|');
	
		switch (rez[0])
		{
			case "auth":
				if (rez[1] == "ok"){
					Debug.LogError("FB AUTH OK");
					fbapi.GetUserData();
				} else {
					Debug.LogError("FB AUTH FAILED");
					slc.LoginResult("failed");
				}
			break;
			
			case "get_user_data":
				if (rez[1] == "ok")
				{
					Debug.LogError(
						"FB >> id = " + rez[2] + 
						" first name = " + rez[3] + 
						" last name = " + rez[4]);
					slc.LoginResult("success");
				}
				else
				{
					Debug.LogError("FB GET USER DATA FAILED");
					slc.LoginResult("failed");
				}
			break;
		}
	}
}
