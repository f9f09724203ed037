/*
 * Drives in-game chat bubbles and the player's list of quick messages. SetMsg draws a weighted
 * random line for an event category from the table built in Start. SetMultiplayerMsg shows a
 * message by id, and SetAdvancedMultiplayerMsg shows raw text. InitChatMsg must run before the
 * id-based and localization paths, because it stores the ChatMsgController and builds the
 * clickable list whose names carry each message id. Handlers that unpack args expect the real
 * arguments wrapped in one object[] as args[0].
 */
using UnityEngine;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using ru.evrevex;
using ru.evrevex.logic;
using ru.evrevex.durak;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameChatController : GameComponentBase, IGameComponent
{

    public GameChatView[] chatViews;
    public GameObject msgScrollObj;

    public HandView[] hands;

    List<Text> humanChatMsgs;

    public Transform container;

    public OptionsItem chatActiveOptions;

    /// <summary>
    /// Each entry is {text key, category, weight}; SetMsg repeats a key weight times for its
    /// category, so weight sets how often it is picked.
    /// </summary>
    List<object[]> baseMsg;
    List<object[]> rematchMsg;

    bool isShow;

    private ChatMsgController chatMsgController;

    public override event DLogicEvent OnResult;

    void Start()
    {
        baseMsg = new List<object[]>();
        baseMsg.Add(new object[] { "start1", "start", 3 });
        baseMsg.Add(new object[] { "start2", "start", 3 });
        baseMsg.Add(new object[] { "start3", "start", 3 });
        baseMsg.Add(new object[] { "start4", "start", 3 });

        // An empty key is never shown, so its weight adds chances of showing nothing: draw has 10
        // empty draws out of 22, about 45 percent.
        baseMsg.Add(new object[] { "", "draw", 10 });

        baseMsg.Add(new object[] { "draw1", "draw", 3 });
        baseMsg.Add(new object[] { "draw2", "draw", 3 });
        baseMsg.Add(new object[] { "draw3", "draw", 3 });
        baseMsg.Add(new object[] { "draw4", "draw", 3 });

        baseMsg.Add(new object[] { "player_lose1", "player_lose", 5 });
        baseMsg.Add(new object[] { "player_lose2", "player_lose", 5 });
        baseMsg.Add(new object[] { "player_lose3", "player_lose", 5 });

        baseMsg.Add(new object[] { "player_win1", "player_win", 5 });
        baseMsg.Add(new object[] { "player_win2", "player_win", 5 });
        baseMsg.Add(new object[] { "player_win3", "player_win", 5 });
        baseMsg.Add(new object[] { "player_win4", "player_win", 5 });
        baseMsg.Add(new object[] { "player_win5", "player_win", 5 });

        baseMsg.Add(new object[] { "player_take1", "player_take", 3 });
        baseMsg.Add(new object[] { "player_take2", "player_take", 3 });
        baseMsg.Add(new object[] { "player_take3", "player_take", 3 });
        baseMsg.Add(new object[] { "player_take4", "player_take", 3 });
        baseMsg.Add(new object[] { "player_take5", "player_take", 3 });
        baseMsg.Add(new object[] { "player_take6", "player_take", 3 });

        baseMsg.Add(new object[] { "player_pass1", "player_pass", 3 });
        baseMsg.Add(new object[] { "player_pass2", "player_pass", 3 });
        baseMsg.Add(new object[] { "player_pass3", "player_pass", 3 });
        baseMsg.Add(new object[] { "player_pass4", "player_pass", 3 });
        baseMsg.Add(new object[] { "player_pass5", "player_pass", 3 });

        // Weight 0 adds no draws, so these entries leave the pool unchanged.
        baseMsg.Add(new object[] { "", "opponent_take", 0 });
        baseMsg.Add(new object[] { "opponent_take1", "opponent_take", 3 });
        baseMsg.Add(new object[] { "opponent_take2", "opponent_take", 3 });
        baseMsg.Add(new object[] { "opponent_take3", "opponent_take", 3 });
        baseMsg.Add(new object[] { "opponent_take4", "opponent_take", 3 });

        baseMsg.Add(new object[] { "", "opponent_pass", 0 });
        baseMsg.Add(new object[] { "opponent_pass1", "opponent_pass", 3 });
        baseMsg.Add(new object[] { "opponent_pass2", "opponent_pass", 3 });
        baseMsg.Add(new object[] { "opponent_pass3", "opponent_pass", 3 });
        baseMsg.Add(new object[] { "opponent_pass4", "opponent_pass", 3 });
        baseMsg.Add(new object[] { "opponent_pass5", "opponent_pass", 3 });

        baseMsg.Add(new object[] { "opponent_transfer1", "opponent_transfer", 1 });

        baseMsg.Add(new object[] { "opponent_transfer_ticket1", "opponent_transfer_ticket", 1 });

        baseMsg.Add(new object[] { "error_card_count1", "error_card_count", 1 });
        baseMsg.Add(new object[] { "error_first_drop1", "error_first_drop", 1 });
        baseMsg.Add(new object[] { "error_card_bad_attack1", "error_card_bad_attack", 1 });
        baseMsg.Add(new object[] { "error_card_bad_attack2", "error_card_bad_attack", 1 });
        baseMsg.Add(new object[] { "error_card_bad_defense1", "error_card_bad_defense", 1 });

        baseMsg.Add(new object[] { "press_ready1", "press_ready", 1 });
        baseMsg.Add(new object[] { "show_ready1", "show_ready", 1 });

        // These multiplayer categories reuse existing keys under new category names.
        baseMsg.Add(new object[] { "player_take1", "multiplayer_player_take", 3 });
        baseMsg.Add(new object[] { "player_pass1", "multiplayer_player_pass", 3 });
        baseMsg.Add(new object[] { "friend_in_game1", "friend_in_game", 1 });


        isShow = false;

        // Starts hidden so the panel matches isShow being false.
        msgScrollObj.GetComponent<ShowMessage>().FastHide();

    }

    void Update()
    {

    }


    /// <summary>
    /// args[0] holds {chatViews index, category, int}. The category must exist in baseMsg, since an
    /// empty pool would make msgSamples[0] fail.
    /// </summary>
    public void SetMsg(params object[] args)
    {

        args = args[0] as object[];

        int a = (int)args[0];
        string b = (string)(args[1]);
        int c = (int)args[2];

        List<string> msgSamples = new List<string>();

        foreach (object[] item in baseMsg)
        {
            if ((string)item[1] == b)
            {
                for (int i = 0; i < (int)item[2]; i++)
                {
                    msgSamples.Add((string)item[0]);
                }
            }
        }


        // Swaps two random positions once per entry, then takes a random index; each key's chance
        // still follows its weight.
        string temp = string.Empty;
        System.Random rnd = new System.Random();
     
        for (int i = 0; i < msgSamples.Count; i++)
        {
            int p1 = rnd.Next(msgSamples.Count);
            int p2 = rnd.Next(msgSamples.Count);

            temp = msgSamples[p2];
            msgSamples[p2] = msgSamples[p1];
            msgSamples[p1] = temp;
        }

        int rndIndex = UnityEngine.Random.Range(0, msgSamples.Count);

        // Shown only when chat is on (chat_active defaults to 1) and is_advancedchat_show is 0,
        // its default.
        if (msgSamples[rndIndex].Length > 0 && PlayerPrefs.GetInt("chat_active", 1) == 1 && PlayerPrefs.GetInt("is_advancedchat_show",0) == 0)
        {

            chatViews[a].Show(msgSamples[rndIndex]);
        }

    }

    /// <summary>
    /// Toggles the quick-message panel; isShow records which scale animation ran last.
    /// </summary>
    public void ShowChatScrollView(params object[] args)
    {
        Debug.Log(isShow);
        if (!isShow)
        {
            isShow = true;
            msgScrollObj.GetComponent<ShowMessage>().InitScaleShow();
        }
        else
        {
            isShow = false;
            msgScrollObj.GetComponent<ShowMessage>().InitScaleHide();
        }
    }

    public void HideChatScrollView(params object[] args)
    {
        isShow = false;
        msgScrollObj.GetComponent<ShowMessage>().InitScaleHide();
    }


    /// <summary>
    /// Names have the form key#id, set in InitChatMsg; the part after '#' is the id sent with
    /// EventOnSendMessage, and a negative id only closes the panel.
    /// </summary>
    public void MsgClick(Text msg)
    {

        Debug.Log(msg.name);

        isShow = false;
        msgScrollObj.GetComponent<ShowMessage>().InitScaleHide();

        int id = int.Parse(msg.name.Split('#')[1]);

        if (id > -1)
        {
            OnResult(this, new LogicEventArgs("EventOnSendMessage", id));
        }
    }


    public void HideMsg(params object[] args)
    {

        args = args[0] as object[];

        int a = (int)args[0];

        chatViews[a].Hide();

    }

    /// <summary>
    /// Localizes each entry from the part of its name before '#', plus _chat: an entry named
    /// hello#3 gets the text for hello_chat.
    /// </summary>
    void SetHumanChatMsgLocalization()
    {
        foreach (Text item in humanChatMsgs)
        {
            if (item != null)
            {
                string key = item.name.Split('#')[0];
                item.text = TextManager.GetString(key + "_chat");

            }
        }

    }

    /// <summary>
    /// args[0] holds {chatViews index, message id}. Ids missing from chatMsgController.messages are
    /// ignored; a known id is localized and shown under the same preference checks as SetMsg.
    /// </summary>
    public void SetMultiplayerMsg(params object[] args)
    {

        args = args[0] as object[];

        Debug.Log((int)args[1]);

        Debug.Log(chatMsgController.messages.Count);

        string msg = string.Empty;

        if (chatMsgController.messages.ContainsKey((int)args[1]))
        {
            msg = TextManager.GetString(chatMsgController.messages[(int)args[1]].Msg);

            if (msg.Length > 0 && PlayerPrefs.GetInt("chat_active", 1) == 1 && PlayerPrefs.GetInt("is_advancedchat_show", 0) == 0)
            {
                // Cuts long text to 21 characters plus an ellipsis, so a 30-character text becomes
                // 24 characters.
                if (msg.Length > 21)
                {
                    msg = msg.Substring(0, 21) + "...";
                }

                chatViews[(int)args[0]].Show(msg);
            }
        }


    }

    /// <summary>
    /// Like SetMultiplayerMsg, but args[1] is already the text, so it is shown without lookup or
    /// localization.
    /// </summary>
    public void SetAdvancedMultiplayerMsg(params object[] args)
    {
        args = args[0] as object[];

        int a = (int)args[0];
        string b = (string)(args[1]);

        if (b.Length > 0 && PlayerPrefs.GetInt("chat_active", 1) == 1 && PlayerPrefs.GetInt("is_advancedchat_show", 0) == 0)
        {
            if (b.Length > 21)
            {
                b = b.Substring(0, 21) + "...";
            }

            chatViews[a].Show(b);
        }
    }



    /// <summary>
    /// Builds one clickable prefab under container for each selected message; the lambda captures g
    /// so each button reports its own Text.
    /// </summary>
    public void InitChatMsg(params object[] args)
    {
        args = args[0] as object[];

        chatMsgController = (ChatMsgController)(args[0]);

        humanChatMsgs = new List<Text>();

        foreach (KeyValuePair<int, IChatMsg> msg in chatMsgController.messages)
        {

            if (msg.Value.IsSelected)
            {

                GameObject g = (GameObject)Instantiate(Resources.Load("ChatMsgPrefab"));
                g.transform.SetParent(container, false);
                g.name = msg.Value.Msg + "#" + msg.Value.Id;
                humanChatMsgs.Add(g.GetComponent<Text>());
                g.GetComponent<Button>().onClick.AddListener(() => { MsgClick(g.GetComponent<Text>()); });
            }

        }
        SetHumanChatMsgLocalization();

    }

    /// <summary>
    /// Needs InitChatMsg to have run, since humanChatMsgs is created there.
    /// </summary>
    public void ClearChatMsg(params object[] args)
    {
        foreach (Text item in humanChatMsgs)
        {
            Destroy(item.gameObject);
        }
        humanChatMsgs.Clear();
    }

    /// <summary>
    /// args[0] is the new chat setting as a bool; the options row shows the localized ON or OFF.
    /// </summary>
    public void ChangeChatActive(params object[] args)
    {
        args = args[0] as object[];

        if ((bool)args[0])
        {
            chatActiveOptions.Refresh(TextManager.GetString("ON"), true);
        }
        else
        {
            chatActiveOptions.Refresh(TextManager.GetString("OFF"), false);
        }
    }

    /// <summary>
    /// Reports the options click to the game logic through OnResult.
    /// </summary>
    public void ChatOptionsClicked()
    {
        OnResult(this, new LogicEventArgs("EventOnChatOptionsClicked"));
    }




}
