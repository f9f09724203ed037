/*
 * Shows the top-place rows of the leaderboard, one WinnerItem per added record, and destroys each
 * row again on removal. Avatars are cached on disk under a name built from the nickname and an MD5
 * of the avatar URL. A cached file is used when present; otherwise the image is downloaded, shown
 * and saved under the same scheme. Unlike AllRecordsView, Hide only runs the scale animation and
 * never moves the panel.
 */
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using MD5Custom;
using ru.evrevex.durak;
using ru.evrevex.utils;
using UnityEngine;

public class AllWinnerRecordsView : GameComponentBase
{

    List<WinnerRecordView> views = new List<WinnerRecordView>();

    public GameObject content;
    Vector3 startPosition;
    RecordCollection collection;
    Downloader downl;

    void Awake()
    {
        downl = GetComponent<Downloader>();
    }

    void Start()
    {
        startPosition = transform.position;
        Hide();
        views = new List<WinnerRecordView>();
    }

    public void Show(params object[] args)
    {
        views = new List<WinnerRecordView>();
        Debug.LogError("++++++ ");
        GetComponent<ShowMessage>().InitScaleShow();
    }

    public void Hide(params object[] args)
    {
        GetComponent<ShowMessage>().InitScaleHide();
    }

    /// <summary>
    /// Unwraps its argument like AllRecordsView.Init: args[0] is an object array holding the
    /// RecordCollection. The old collection's rows are removed while its handlers are still
    /// attached.
    /// </summary>
    public void Init(params object[] args)
    {
        args = args[0] as object[];

        if (collection != null)
        {
            collection.RemoveAll();
            collection.OnAdded -= HandleOnAdded;
            collection.OnRemoved -= HandleOnRemoved;
        }
        collection = (RecordCollection)args[0];
        collection.OnAdded += HandleOnAdded;
        collection.OnRemoved += HandleOnRemoved;

    }

    /// <summary>
    /// The new row's view is the last in views, so views.Count - 1 indexes it.
    /// </summary>
    private void HandleOnAdded(object[] args)
    {
        CreateItem((IRecord)args[0]);
    }

    private void HandleOnRemoved(object[] args)
    {
        // The cast needs WinnerRecordModel entries, since WinnerRecordView.Init stored the row in
        // record.view.
        WinnerRecordModel record = (WinnerRecordModel)args[0];
        Object.Destroy(record.view.gameObject);
        views.Remove(record.view);
    }

    void CreateItem(IRecord record)
    {
        var go = (GameObject)Instantiate(Resources.Load("WinnerItem"));
        go.name = "item_" + (collection.Count - 1);
        go.transform.SetParent(content.transform, false);
        go.GetComponent<WinnerRecordView>().Init(record.Place, record.SocialId, record.Score, record.Nickname, record.ItsMe, record);
        views.Add(go.GetComponent<WinnerRecordView>());
        if (!string.IsNullOrEmpty(record.Url))
        {
            // The tag packs the prefix, the row's index in views and the nickname, separated by
            // '&'. For the third row of "Player1" it is "photo_200&2&Player1".
            string str = "photo_200&" + (views.Count - 1) + "&" + record.Nickname;
            

            MD5 md5 = new MD5();
            md5.Value = record.Url;

            // Cache file name: the nickname with unsafe characters replaced, followed by the
            // lowercase MD5 fingerprint of the URL.
            string nickname = ToFileNamePart(record.Nickname) + md5.FingerPrint.ToLower();


            Debug.LogError(nickname);
            var texture =  StaticHelpers.TryLoadTextureFromFile(nickname);

            if(null!=texture)
            {
                // A texture found in the cache is used directly, and no download starts.
                views[views.Count - 1].SetImage(texture);
            }
            else
                downl.download(record.Url, OnDownloadFinished, new object[] { str, views });
        }
    }
    
    private System.Action<WWW, object[]> OnDownloadFinished = (WWW www, object[] param) =>
        {
            Debug.Log(U.ToString(param));
            Debug.Log(www.text);
            if (string.IsNullOrEmpty(www.error) && ((string)param[0]).StartsWith("photo_200"))
            {
                var str = param[0] as string;
                // Splitting "photo_200&2&Player1" on '&' gives index 2 from the second field and
                // the nickname from the last field.
                int index = int.Parse(str.Split('&')[1]);
                var c = (List<WinnerRecordView>)param[1];

                c[index].SetImage(www.texture);
                string[] Arr = str.Split('&');
                MD5 md5 = new MD5();
                md5.Value = www.url;
                string nickname = ToFileNamePart(Arr[Arr.Length - 1]) + md5.FingerPrint.ToLower();
                Debug.LogError(nickname);
                StaticHelpers.SaveTextureToFile(www.texture, nickname);
            }
        };

    /// <summary>
    /// Replaces '/', '\\' and every character that Path.GetInvalidFileNameChars lists with '_', so
    /// "a/b" becomes "a_b". Null or empty input comes back unchanged. Both slashes are checked by
    /// hand because the invalid list differs by platform.
    /// </summary>
    private static string ToFileNamePart(string name)
    {
        if (string.IsNullOrEmpty(name))
            return name;
        char[] invalid = System.IO.Path.GetInvalidFileNameChars();
        char[] chars = name.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == '/' || chars[i] == '\\' || System.Array.IndexOf(invalid, chars[i]) >= 0)
                chars[i] = '_';
        }
        return new string(chars);
    }

}
