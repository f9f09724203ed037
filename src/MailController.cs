/*
 * Drives the mail screen. Init hands it a mail collection, and it builds one list row for each
 * mail that the collection's add event reports and destroys the matching view on removal. Button,
 * toggle and text-entry input goes upward through OnResult as LogicEventArgs. Avatars and the
 * banner arrive asynchronously through the Downloader, and the shared OnDownloadFinished callback
 * routes each texture by the string key in param[0], with param[1] holding the target view or
 * RawImage. Most public handlers unwrap their real arguments from args[0], so callers pass a
 * nested object array.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;
using com.calroRix.VkUnityPlugin;

public class MailController : GameComponentBase, IGameComponent {


    public ShowMessage      loaderSuits;

    public Text             titleText;

    public GameObject       content;
    public Text             systemMailText;

    public Text             themeFeedbackText;
    public Text             textFeedbackText;

    public Text             mainMsgText;
    public InputField       inputField;

    public Button           refreshBtn;

    public RawImage         bannerImage;
    public Button           sendBtn;

    private string          bannerUrl = string.Empty;
    /// <summary>
    /// These are localization keys for the feedback topics. OnToggleClick indexes this array
    /// directly, so toggle indices must stay within 0 to 4 and follow this order.
    /// </summary>
    private string[]        themes = {"SuggestionsLabel", "GameProblemLabel", "PurchaseProblemLabel", "DisconnectionLabel", "OtherLabel"};

    public Text[]           textToLocalization;

    public Downloader       downl;

    public LoaderView       loader;

    //-----------------------------------------
    // Download finished
    //------------------------------------------
    private System.Action<WWW, object[]> OnDownloadFinished = (WWW www, object[] param) => {
        // A failed download leaves its target untouched. The banner stays disabled in that case,
        // because DownloadBannerTexture hid it before starting.
        if (string.IsNullOrEmpty(www.error)) {

            // The avatar key ends in 0 for an outgoing friendship row and 1 for an incoming one,
            // as set in CreateItem. That suffix decides how param[1] is cast.
            if ((param[0] as string).StartsWith("mail_avatar")) {
                Debug.Log("Entered Here MAIL AVATAR");
                Debug.Log(param[0] as string);
                if (param[1] != null) {
                    switch (param[0] as string) {
                        case "mail_avatar_0":
                            (param[1] as FriendshipOutgoingMailView).SetImage(www.texture);
                            break;
                        case "mail_avatar_1":
                            (param[1] as FriendshipIncomingMailView).SetImage(www.texture);
                            break;
                    }
                }
            }

            // The banner RawImage is re-enabled only here, once the new texture is in place.
            if ((param[0] as string).StartsWith("mail_banner")) {
                Debug.Log("Entered Here MAIL BANNER");
                (param[1] as RawImage).enabled = true;
                (param[1] as RawImage).texture = www.texture;
            }
        }
    };

    private ru.evrevex.durak.MailCollection collection;

    public override event DLogicEvent OnResult;

    void Start() {
        titleText.text = TextManager.GetString("MAIL");
        SetTextLocalization();
    }

    public void Init(params object[] args) {
        args = args[0] as object[];
        collection = args[0] as ru.evrevex.durak.MailCollection;
        collection.OnAdded   += HandleOnAdded;
        collection.OnRemoved += HandleOnRemoved;
        // Clearing both the texture and the URL makes the next DownloadBannerTexture call download
        // again, even for the same URL.
        bannerImage.texture = null;
        bannerUrl = string.Empty;
    }

    private void HandleOnRemoved(params object[] args) {
        Debug.Log((args[0] as ru.evrevex.durak.IMail).MsgId);
        // MsgId picks the kind of mail: 0 is a system mail and 1 a friendship mail, whose Self
        // flag tells outgoing from incoming. Other ids are ignored, and each mail's own View is
        // destroyed.
        switch ((args[0] as ru.evrevex.durak.IMail).MsgId) {
            case 0:
                (args[0] as ru.evrevex.durak.SystemMail).View.Destroy();
                break;
            case 1:
                if ((args[0] as ru.evrevex.durak.FriendshipMail).Self) {
                    (args[0] as ru.evrevex.durak.FriendshipOutgoingMail).View.Destroy();
                }
                else {
                    (args[0] as ru.evrevex.durak.FriendshipIncomingMail).View.Destroy();
                }

                break;
        }
    }

    private void HandleOnAdded (params object[] args) {
        // SetParent adds each new row as the last child of content, so rows appear in the order
        // the mails were added.
        CreateItem(args[0] as ru.evrevex.durak.IMail);
    }

    public void CreateItem(ru.evrevex.durak.IMail im) {
        GameObject go = null;
        // Prefabs are loaded from Resources by name and parented with worldPositionStays false, so
        // they take the list's layout. A MsgId other than 0 or 1 creates nothing.
        switch (im.MsgId) {
            case 0:
                go = Instantiate(Resources.Load("SystemMailItem")) as GameObject;
                go.transform.SetParent(content.transform, false);
                go.GetComponent<SystemMailView>().Init(this, im);

                break;
            case 1:
                // The suffix added below is 0 for outgoing and 1 for incoming, and
                // OnDownloadFinished switches on exactly these two strings.
                string avatarKey = "mail_avatar_";
                if ((im as ru.evrevex.durak.FriendshipMail).Self) {
                    go = Instantiate(Resources.Load("FriendshipOutgoingMailItem")) as GameObject;
                    go.transform.SetParent(content.transform, false);
                    go.GetComponent<FriendshipOutgoingMailView>().Init(this, im);
                    avatarKey += "0";
                    // A mail without an avatar URL starts no download.
                    if (!string.IsNullOrEmpty((im as ru.evrevex.durak.FriendshipMail).AvatarUrl)) {
                        downl.download((im as ru.evrevex.durak.FriendshipMail).AvatarUrl, OnDownloadFinished, new object[] { avatarKey, go.GetComponent<FriendshipOutgoingMailView>() });
                    }
                }
                else {
                    go = Instantiate(Resources.Load("FriendshipIncomingMailItem")) as GameObject;
                    go.transform.SetParent(content.transform, false);
                    go.GetComponent<FriendshipIncomingMailView>().Init(this, im);
                    avatarKey += "1";
                    if (!string.IsNullOrEmpty((im as ru.evrevex.durak.FriendshipMail).AvatarUrl)) {
                        downl.download((im as ru.evrevex.durak.FriendshipMail).AvatarUrl, OnDownloadFinished, new object[] { avatarKey, go.GetComponent<FriendshipIncomingMailView>() });
                    }
                }
                break;
        }
    }

    public void OnItemClickBtn(ru.evrevex.durak.IMail im, string nameBtn) {
        // Passes the clicked mail and the button name up to the game logic, which decides what the
        // button does.
        OnResult(this, new LogicEventArgs("EventOnItemMailClick", im, nameBtn));
    }

    public void SetActiveLoader(params object[] args) {
        // Expects a bool at args[0][0]. True scales the suits loader in and false scales it out.
        args = (object[])args[0];
        if ((bool)args[0]) {
            loaderSuits.InitScaleShow();
        } else {
            loaderSuits.InitScaleHide();
        }
    }

    public void OnBtnClick(string nameBtn) {
        Debug.Log(nameBtn);
        // For the feedback button, the send button's state is recomputed from mainMsgText before
        // the click is reported.
        if (nameBtn == "feedback") {
            OnInputTextValueChange(mainMsgText);
        }

        OnResult(this, new LogicEventArgs("EventOnBtnClicked", nameBtn));

    }

    public void SetSystemMailText(params object[] args) {
        args = (object[])args[0];
        systemMailText.text = (string)args[0];
    }

    public void OnToggleClick(int index) {
        // The same localized theme goes into the header and into the event's third argument. For
        // example, index 1 sends the string for GameProblemLabel.
        themeFeedbackText.text = TextManager.GetString(themes[index]);
        OnResult(this, new LogicEventArgs("EventOnBtnClicked", "toggle", TextManager.GetString(themes[index])));
    }

    public void OnEndTypeTextFeedback(Text msgText) {
        // The typed text is always copied to the label, but empty text is not reported.
        mainMsgText.text = msgText.text;

        if (msgText.text.Length > 0) {
            OnResult(this, new LogicEventArgs("EventOnBtnClicked", "input_area", msgText.text));
        } 

    }

    public void OnEndTypeTextFeedback(InputField msgText) {
        mainMsgText.text = msgText.text;

        // After non-empty text is reported, the field is cleared and hidden so that mainMsgText
        // shows the message. OnClickTextArea reverses this.
        if (msgText.text.Length > 0) {
            OnResult(this, new LogicEventArgs("EventOnBtnClicked", "input_area", msgText.text));
            msgText.text = string.Empty;
            msgText.gameObject.SetActive(false);
        }

    }

    public void OnClickTextArea() {
        // Moves the current message into the input field for editing and blanks the label, so the
        // text is not shown twice.
        inputField.gameObject.SetActive(true);
        inputField.ActivateInputField();
        inputField.text = mainMsgText.text;
        mainMsgText.text = string.Empty;
    }

    public void SetActiveRefreshBtn(params object[] args) {
        args = (object[])args[0];
        Debug.Log(" ++++++ " + (bool)args[0]);
        // Expects a bool at args[0][0]. The refresh button's interactivity is set through its
        // click-effect view.
        refreshBtn.GetComponent<DurakButtonClickEffectView>().SetInteractable((bool)args[0]);
    }

    private void SetTextLocalization() {
        // Each Text's GameObject name serves as its localization key, and null slots are skipped.
        foreach (Text txt in textToLocalization) {
            if (txt != null) {
                string key = txt.name;
                txt.text = TextManager.GetString(key);
            }
        }
    }

    public void DownloadBannerTexture(params object[] args) {
        args = (object[])args[0];
        string avatarKey = "mail_banner";
        // An empty or null URL does nothing and leaves the banner as it is.
        if (!string.IsNullOrEmpty((string)args[0])) {
            Debug.Log(bannerUrl);
            Debug.Log(bannerImage.texture);
            // A download starts only when the URL differs from the last one or no texture is
            // loaded. For example, a second call with the same URL after a successful load just
            // re-enables the image.
            if (bannerUrl != (string)args[0] || bannerImage.texture == null) {
                loader.Show();
                // The image stays hidden until OnDownloadFinished enables it.
                bannerImage.enabled = false;
                bannerUrl = (string)args[0];
                // The loader goes once the download ends, whether it succeeded or failed.
                downl.download((string)args[0], (www, param) => { loader.Hide(); OnDownloadFinished(www, param); }, new object[] { avatarKey, bannerImage });
            }
            else {
                // The URL is unchanged and a texture is loaded, so the banner is shown without
                // downloading.
                bannerImage.enabled = true;
            }
        }
    }

    public void OnInputTextValueChange(Text msg) {
        Debug.Log(msg.text.Length);
        // The send button is enabled only while the message has at least one character.
        if (msg.text.Length > 0) {
            sendBtn.interactable = true;
        }
        else {
            sendBtn.interactable = false;
        }
    }

}
