/*
 * Signs the user in through the VK plugin, then asks users.get for the id, name and photo_200
 * field. It stores them in PlayerPrefs and reports success or failure to the scene loader. Start
 * attaches the LoggedIn handler, so it has to run before Login. A fresh login and an existing one
 * both end in the same data request.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using Facebook.MiniJSON;
using System.Collections.Generic;

public class VkAuthController : MonoBehaviour {

    public VkApi vkapi;
    public SceneLoaderController slc;

    void Start()
    {
        if (vkapi == null)
        {
            vkapi = VkApi.VkApiInstance;
        }
        vkapi.LoggedIn += OnAuthStateChanged;
    }
	
    public void Login()
    {
        Debug.Log("isUserLoggedIn: " + vkapi.IsUserLoggedIn);
        Debug.Log("isValidToken: " + VKToken.IsValidToken(VkApi.CurrentToken));
        Debug.Log("TokenValidFor: " + VKToken.TokenValidFor());
        if (!vkapi.IsUserLoggedIn)
        {
            vkapi.Login();
        }
        else
        {
            OnAuthStateChanged();
        }
    }

    public void LogOut()
    {
        vkapi.Logout();
    }

    /// <summary>
    /// If the token's remaining validity is below 120, a new login starts, yet the data request
    /// below is still sent right away.
    /// </summary>
    void OnAuthStateChanged () {
        if (VKToken.TokenValidFor() < 120)
        {
            vkapi.Login();
        }
        GetUserData(); // we can now make requests.
    }

    private void GetUserData()
    {
        VKRequest req = new VKRequest()
        {
            url = "users.get?user_id=" + VkApi.CurrentToken.user_id + "&fields=photo_200",
            CallBackFunction = HandleUserDataRecieved,
        };

        vkapi.Call(req);
    }

    void HandleUserDataRecieved(VKRequest result)
    {
        if (result.error != null)
        {
            GlobalErrorHandler geh = FindObjectOfType<GlobalErrorHandler>();
            geh.Notification.Notify(result);
            Debug.LogError("VK >> GET USER DATA FAILED" + result.error.error_code + " " + result.error.error_msg);
            // Error code "5" starts a fresh login, whose LoggedIn callback sends the request
            // again. Any other error reports failure.
            if (result.error.error_code == "5")
            {
                vkapi.Login();
            }
            else
            {
                slc.LoginResult("failed");
            }
            return;
        }
        Debug.Log(" -- > " + result.response);
        string tmp = string.Empty;
        // The reply holds a "response" list of user objects, and only its first entry is read.
        var outer = Json.Deserialize(result.response) as Dictionary<string, object>;
        tmp += outer["response"];
        var inner = (List<object>)outer["response"];
        tmp += inner[0];
        var inner1 = new Dictionary<string, object>();
        inner1 = inner[0] as Dictionary<string, object>;
        string ava = string.Empty;
        string avaN = string.Empty;
        // photo_200 is optional, and without it an empty avatar is saved. The stored value keeps
        // any backslashes; only the logged copy has them removed.
        if (inner1.ContainsKey("photo_200"))
        {
            avaN = inner1["photo_200"].ToString();
            ava = inner1["photo_200"].ToString().Replace("\\",string.Empty);
        }
        Debug.LogError("VK >> id = " + inner1["id"].ToString() + " first name = " + inner1["first_name"].ToString() + " last name = " + inner1["last_name"].ToString() + " avatar url = " + ava);
        PlayerPrefs.SetString("vk_user_info_id", inner1["id"].ToString());
        PlayerPrefs.SetString("vk_user_info_name", inner1["first_name"].ToString() + " " + inner1["last_name"]);
        PlayerPrefs.SetString("vk_user_info_ava", avaN);
        PlayerPrefs.Save();
        slc.LoginResult("success");
    }
}
