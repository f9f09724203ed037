/*
 * Shows one friend in an invite list and keeps the row in step with its friend model. Init fills
 * the name and the first status, then subscribes handlers to five model events. Those handlers
 * switch the row's visibility, highlight, invite button and status line. While an invite is
 * pending, Update counts time and reports to the owning list view every 30 seconds.
 */
using UnityEngine;
using System;
using ru.evrevex.durak;
using UnityEngine.UI;

public class FriendsListItemView : MonoBehaviour
{

    /// <summary>
    /// Index 1 marks a friend who has joined (HandleOnJoinChanged); index 0 is used in every other
    /// case.
    /// </summary>
    public Sprite[] invateBtnCircleSprites;
    public Sprite[] invateBtnIconSprites;

    public Image invateBtnIcon;
    public Image mainBg;

    public Text username;
    public Text onlineState;

    public RawImage avatar;

    public Button invateBtn;

    public GameObject statusContainer;

    public Image onlineStateIcon;
    /// <summary>
    /// icons and colors share statusTest's status index, 0 to 3, so each needs at least four
    /// entries.
    /// </summary>
    public Sprite[] icons;
    public Color32[] colors;

    /// <summary>
    /// Set while an invite is outstanding; it drives the timer in Update.
    /// </summary>
    private bool isRequesting;

    private float df;

    private GameFriendsListView controller;

    private IFriend model;

    /// <summary>
    /// Localization keys that SetStatus looks up through TextManager: 0 online, 1 in game, 2
    /// requesting, 3 in room.
    /// </summary>
    String[] statusTest = new String[4]{ "ONLINE", "IN GAME", "REQUESTING...","IN ROOM" };

    public void Init(GameFriendsListView c, IFriend m)
    {
        controller = c;
        model = m;

        username.text = m.Name;

        // At start only ingame and online get a status line; any other status, including request,
        // hides it until HandleOnStatusChanged runs.
        switch (((FriendToInvate)m).Status)
        {
            case FriendToInvate.OnlineStatus.ingame:

                SetStatus(1);

                break;

            case FriendToInvate.OnlineStatus.online:

                SetStatus(0);

                break;

            default:
                SetStatus(-1);
                break;
        }


        // Hidden until SetImage supplies a texture.
        avatar.enabled = false;


        ((FriendToInvate)model).View = this;

        ((FriendToInvate)model).OnShowChange += new MainGameController.DChanged(HandleOnShowChange);
        ((FriendToInvate)model).OnIsInvatedChanged += new MainGameController.DChanged(HandleOnIsInvatedChanged);
        ((FriendToInvate)model).OnStatusChanged += new MainGameController.DChanged(HandleOnStatusChanged);
        ((FriendToInvate)model).OnFocusChanged += new MainGameController.DChanged(HandleOnFocusChanged); 
        ((FriendToInvate)model).OnJoinChanged += new MainGameController.DChanged(HandleOnJoinChanged);


    }

    /// <summary>
    /// args[0] is a bool; true stops the request timer and shows status 3, in room.
    /// </summary>
    void HandleOnJoinChanged(object[] args)
    {
        if ((bool)args[0])
        {

            invateBtn.image.sprite = invateBtnCircleSprites[1];
            isRequesting = false;
            SetStatus(3);

        }
        else
        {
            invateBtn.image.sprite = invateBtnCircleSprites[0];

        }
    }

    void HandleOnFocusChanged(object[] args)
    {
        if ((bool)args[0])
        {


            mainBg.enabled = true;

        }
        else
        {
            mainBg.enabled = false;
        }
    }

    /// <summary>
    /// args[0] must be a boxed int, since it is unboxed with (int) before the enum cast; request
    /// maps to status 2, the animated one.
    /// </summary>
    void HandleOnStatusChanged(object[] args)
    {
        switch ((FriendToInvate.OnlineStatus)(int)args[0])
        {
            case FriendToInvate.OnlineStatus.ingame:

                SetStatus(1);

                break;

            case FriendToInvate.OnlineStatus.online:

                SetStatus(0);

                break;

            case FriendToInvate.OnlineStatus.request:

                SetStatus(2);

                break;

            default:
                SetStatus(-1);
                break;
        }
    }

    /// <summary>
    /// True disables the button, shows the invited icon and starts the timeout in Update; false
    /// restores the clickable idle state.
    /// </summary>
    void HandleOnIsInvatedChanged(object[] args)
    {
        Debug.Log((bool)args[0]);

        if ((bool)args[0])
        {
            invateBtn.interactable = false;
            invateBtnIcon.sprite = invateBtnIconSprites[1];
            invateBtn.image.sprite = invateBtnCircleSprites[0];

            isRequesting = true;

        }
        else
        {
            invateBtn.interactable = true;
            invateBtnIcon.sprite = invateBtnIconSprites[0];
            invateBtn.image.sprite = invateBtnCircleSprites[0];

            isRequesting = false;
        }
    }

    /// <summary>
    /// Passes the model and whatever avatar texture is currently assigned.
    /// </summary>
    public void OnClickBtn()
    {
        Debug.Log(avatar.texture);

        controller.OnItemClickBtn(model, avatar.texture);
    }

    public void Destroy()
    {
        // Destroys this row's GameObject after a 0.1-second delay.
        Destroy(gameObject, 0.1f);
    }

    /// <summary>
    /// -1 hides the whole status line; 0 to 3 pick the text, icon and color at that index.
    /// </summary>
    private void SetStatus(int status)
    {

        if (status > -1)
        {

            statusContainer.SetActive(true);
            onlineState.enabled = true;
            onlineStateIcon.enabled = true;
            onlineState.text = TextManager.GetString(statusTest[status]);
            onlineStateIcon.sprite = icons[status];
            onlineStateIcon.color = colors[status];
            onlineState.color = colors[status];


            // Case 2 sets a fixed icon size and plays the requesting animation; case 3 shows text
            // only; 0 and 1 stop the animation, restore the sprite's native size and clear
            // rotation.
            switch (status)
            {
                case 2:

                    onlineStateIcon.enabled = true;
                    onlineState.fontStyle = FontStyle.Italic;
                    onlineStateIcon.rectTransform.sizeDelta = new Vector2(22.8f, 22.5f);
                    onlineStateIcon.GetComponent<Animation>().Play("FriendRequestingAnim");

                    break;

                case 3:

                    onlineStateIcon.enabled = false;
                    onlineState.fontStyle = FontStyle.Normal;
                    onlineStateIcon.GetComponent<Animation>().Stop();

                    break;

                default:
                    onlineStateIcon.enabled = true;
                    onlineState.fontStyle = FontStyle.Normal;
                    onlineStateIcon.GetComponent<Animation>().Stop();
                    onlineStateIcon.SetNativeSize();
                    onlineStateIcon.transform.eulerAngles = new Vector3(0, 0, 0);
                    break;
            }






        }
        else
        {
            onlineState.enabled = false;
            onlineStateIcon.enabled = false;
            statusContainer.SetActive(false);
        }
    }

    void HandleOnShowChange(object[] args)
    {
        gameObject.SetActive((bool)args[0]);
    }

    /// <summary>
    /// Each time df reaches 30 seconds while isRequesting holds, the controller is notified and df
    /// restarts at zero.
    /// </summary>
    void Update()
    {

        if (isRequesting)
        {
            df = df + Time.deltaTime;
            if (df>=30)
            {
                Debug.Log("FRIEND LIST VIEW timer is over ");
                controller.TimerIsOver(model);       
                df = 0.0f;
            }
        }
    }


    /// <summary>
    /// Does nothing if the avatar reference is missing.
    /// </summary>
    public void SetImage(Texture image)
    {
        if (avatar != null)
        {
            avatar.enabled = true;
            avatar.texture = image;
        }
    }
}
