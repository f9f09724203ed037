/*
 * Downloads avatar images when global events ask for them, turns each one into a sprite, and sends
 * it where it is needed. An opponent avatar goes back out as an "on_set_opponent_avatar" event
 * carrying its slot index. The player's own profile avatar is stored in StaticHelpers.MyAvatar and
 * saved to the file "myava". Every download uses the one OnDownloadFinished callback. The tag
 * passed with each request comes back as param[0] and picks the branch. _Start assigns that
 * callback and seeds StaticHelpers before it calls base._Start.
 */
using System;
using UnityEngine;
using ru.evrevex.logic;
using ru.evrevex.utils;

using System.IO;

public class AvatarController : AssignerBase, IAssigner
{
    public Sprite DefaultAvatar;
    public Sprite DefaultAvatarAI;
    public Sprite DisconnectAvatar;

    public override void _Start()
    {
        OnDownloadFinished = (www, param) =>
        {
            if (String.IsNullOrEmpty(www.error) && ((String)param[0]).StartsWith("avatar_"))
            {
                Debug.Log("Entered Here Ava Controller");
                if (null != www.texture)
                {
                    Debug.Log(www.texture.width + " " + www.texture.height);
                    // The slot index is recovered from the tag: "avatar_3" splits on '_' into
                    // ["avatar","3"], giving 3. A tag without a numeric second part makes
                    // int.Parse throw.
                    int index=int.Parse(((String)param[0]).Split('_')[1]);
                    // The sprite covers the whole texture and has a centred pivot.
                    Sprite spr = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                    DownloadCompleted(spr, index);
                }
            }

            if (String.IsNullOrEmpty(www.error) && ((String)param[0]).StartsWith("profile_avatar"))
            {
                {
                    Debug.Log("Entered Here Profile Ava Controller");
                    if (null != www.texture)
                    {
                        StaticHelpers.MyAvatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                        // The texture is saved here so the load in _Start can restore the avatar
                        // on a later run.
                        StaticHelpers.SaveTextureToFile(www.texture, "myava");
                    }
                }
            }
        };

        // Reads the avatar that the profile branch saved under "myava", passing DefaultAvatar
        // along with the name.
        StaticHelpers.MyAvatar = StaticHelpers.LoadTextureFromFile("myava",DefaultAvatar);
        StaticHelpers.DefaultAvatar = DefaultAvatar;
        StaticHelpers.DefaultAvatarAI = DefaultAvatarAI;
        StaticHelpers.DisconnectAvatar = DisconnectAvatar;
        // Runs after the callback is assigned, so downloads requested once base setup is done
        // receive a non-null callback.
        base._Start();
    }

    void DownloadCompleted(Sprite spr, int index)
    {
        Debug.LogError("DownloadCompleted "+index);
        SendEvent(new LogicEventArgs("on_set_opponent_avatar", index, spr));
    }

    Action<WWW, object[]> OnDownloadFinished;

    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "_on_download_opp_avatar":
                // Args[0] is the URL and Args[1] the slot index. DownloadAvatar casts Args[1] with
                // (int), so it must be a boxed int.
                DownloadAvatar(args.Args[0], args.Args[1]);
                break;
            case "on_download_profile_avatar":
                DownloadProfileAvatar(args.Args[0]);
                break;
        }
    }

    private void DownloadAvatar(params object[] args)
    {
		string url = (String)args[0];
        int index=(int)args[1];
	    Debug.LogError (" >> "+index+" "+url);
		// An empty or null URL skips the download, and no avatar event follows.
		if(!String.IsNullOrEmpty(url))	GetComponent<com.calroRix.VkUnityPlugin.Downloader>().download(url, OnDownloadFinished, "avatar_"+index);
	}

    private void DownloadProfileAvatar(params object[] args)
    {
        string url = (String)args[0];
	    Debug.Log ("DownloadProfileAvatar " + url);
        if (!String.IsNullOrEmpty(url)) GetComponent<com.calroRix.VkUnityPlugin.Downloader>().download(url, OnDownloadFinished, "profile_avatar");
	}
}
