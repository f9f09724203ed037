/*
 * Shows an in-game invitation popup when a push notification arrives through the OneSignal plugin.
 * OneSignalClass initialises the plugin, stores the device user id in PlayerPrefs and rebroadcasts
 * each notification through its static onSetData event. The controller subscribes to that event in
 * Start and keeps the payload of each invite notification. It then either shows the popup or
 * reports acceptance at once through OnResult. The sender's avatar is fetched by the Downloader
 * and applied through SetImage.
 */
using UnityEngine;
using ru.evrevex.logic;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;

public class OneSignalController : GameComponentBase, IGameComponent {

    public Canvas               mainCanvas;
    public UnityEngine.UI.Text  usernameText;
    public UnityEngine.UI.Text  settingsText;
    public UnityEngine.UI.RawImage avatar;

    public GameInvateNotificationView notificationView;
    public InfoGameNotificationView   infoView;

    public Downloader           downl;

    private OneSignalClass      osc;

    /// <summary>
    /// Holds the payload of the most recent invite. The accept button sends this payload, so it
    /// always answers the last invite received.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object>      saveAdditionalData;

    //-----------------------------------------
    // Avatar download finished
    //------------------------------------------
    private System.Action<WWW, object[]> OnDownloadFinished = (WWW www, object[] param) => {
        // A failed avatar download is ignored, leaving the avatar disabled as InviteMode left it.
        if (string.IsNullOrEmpty(www.error)) {

            if ((param[0] as string).StartsWith("notification_avatar")) {
                Debug.Log("Entered Here Notification AVATAR");
                Debug.Log(param[0] as string);
                Debug.Log(www.bytesDownloaded);
                if (param[1] != null) {
                    (param[1] as OneSignalController).SetImage(www.texture);
                }
            }
        }
    };

    public override event DLogicEvent OnResult;

    void Start() {
        Hide();
        InitOneSignal();
	}

    private void InitOneSignal() {
        osc = new OneSignalClass();
        osc.Init();
        // onSetData is static, so every controller instance that starts adds its own handler.
        OneSignalClass.onSetData += HandleonSetData;
    }

    void HandleonSetData(string message, Dictionary<string, object> additionalData, bool isActive) {
        Debug.Log("*** *** *** " + message);
        foreach (KeyValuePair<string, object> pair in additionalData) {
            Debug.Log(pair.Key + " " + pair.Value);
        }
        // Only payloads whose md value is invite are acted on. Every other payload is only logged.
        if (additionalData.ContainsKey("md")) {
            switch (additionalData["md"] as string) {
                case "invite":
                    InviteMode(additionalData, isActive);
                    break;
                default:

                    break;
            }
        }
    }

    private void InviteMode(Dictionary<string, object> additionalData, bool isActive) {
        saveAdditionalData = additionalData;
        avatar.enabled = false;
        // The payload is read by key, so missing p or a entries throw KeyNotFoundException.
        infoView.Init(additionalData["p"] as string);
        string avatarKey = "notification_avatar";
        if (!string.IsNullOrEmpty(additionalData["a"] as string)) {
            // The avatar address arrives without a scheme, so http is prepended. This controller
            // is passed as param[1], and OnDownloadFinished calls SetImage on it.
            downl.download("http://" + (additionalData["a"] as string), OnDownloadFinished, new object[] { avatarKey, this });
        }
        Debug.Log(PlayerPrefs.GetInt("maingamemode", 0));
        // The popup is shown when isActive is true or the stored maingamemode is 2 or 3. Otherwise
        // the invite is accepted immediately. For example, isActive false with maingamemode 0
        // sends EventOnInvatationInGameIsAccepted without showing anything.
        if (isActive || PlayerPrefs.GetInt("maingamemode", 0) == 2 || PlayerPrefs.GetInt("maingamemode", 0) == 3) {
            Show();
        }
        else {
            OnResult(this, new LogicEventArgs("EventOnInvatationInGameIsAccepted", saveAdditionalData));
        }
    }

    public void SetImage(Texture image) {
        // The texture is applied only while the avatar reference is set.
        if (avatar != null) {
            avatar.enabled = true;
            avatar.texture = image;
        }
    }

    private void Show() {
        // The canvas is enabled here but turned off only by HideCanvas; Hide leaves it enabled.
        mainCanvas.enabled = true;
        notificationView.Show();
    }

    private void Hide() {
        notificationView.Hide();
    }

    public void OnClickButton(string nameBtn) {
        switch (nameBtn) {
            case "accept":
                Debug.Log("ACCEPT");
                Hide();
                // Accept hides the popup and reports the saved payload. Cancel only hides it, so
                // nothing is reported.
                OnResult(this, new LogicEventArgs("EventOnInvatationInGameIsAccepted", saveAdditionalData));
                break;
            case "cancel":
                Debug.Log("CANCEL");
                Hide();
                break;
        }
    }

    public void HideCanvas() {
        mainCanvas.enabled = false;
    }
}


public class OneSignalClass {

    public delegate void EventHandler(string message, Dictionary<string, object> additionalData, bool isActive);
    public static event EventHandler onSetData;

    public OneSignalClass() {
        // Adding an empty handler means onSetData has a subscriber once any instance exists. That
        // lets HandleNotification invoke it without a null check.
        OneSignalClass.onSetData += delegate { };
    }

    public void Init() {
        OneSignal.Init ("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
        // The plugin's own in-app alert is turned off.
        OneSignal.EnableInAppAlertNotification(false);
        OneSignal.GetIdsAvailable(IdsAvailable);
    }

    void IdsAvailable(string userID, string pushToken) {
        Debug.Log("UserID:" + userID);
        Debug.Log("pushToken:" + pushToken);
        // The user id is stored under onesignal_userid and written out immediately with Save.
        PlayerPrefs.SetString("onesignal_userid", userID);
        PlayerPrefs.Save();
    }

    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
        Debug.Log("Invate from " + message + " " + isActive.ToString());
        // This is the static callback given to the plugin, and it forwards every notification to
        // all handlers on onSetData.
        onSetData(message, additionalData, isActive);
    }
}
