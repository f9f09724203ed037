/*
 * Lists chat message packs in the shop, one InAppChatMsgView row per item model, and relays a
 * row's buy click to the logic layer as "end_on_item_click" with that row's model. The rows are
 * kept in a list so their buttons can be enabled or disabled together and the rows destroyed on
 * teardown. The ChatMsgController passed to CreateItem is stored here and read by the rows for
 * messages and selection, and RefreshGlobalCountMsg shows its selected count against
 * StaticHelpers.MAX_GAME_MSG.
 */
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;

public class ChatMessagesView : AssignerBase, IAssigner
{
    public GameObject scrollView;
    public Text headerText;
    public GameObject container;

    public Text chooseCountMsgText;
    public Image chooseCountMsgImage;

    public ChatMsgController cmc;

    /// <summary>
    /// Created in _Start, so _Start must run before any CreateItem; filled by CreateItem and
    /// emptied by Destroy.
    /// </summary>
    private List<InAppChatMsgView> chatItems;

    public override void _Start()
    {
        chatItems = new List<InAppChatMsgView>();
        base._Start();
    }

    public void Show()
    {
        scrollView.SetActive(true);
        headerText.text = TextManager.GetString("MESSAGES_HEADER");
    }

    public void Hide()
    {
        scrollView.SetActive(false);
    }

    public void CreateItem(ItemModel im, ChatMsgController cmc)
    {
        GameObject item = (GameObject)Instantiate(Resources.Load("InAppChatMsg"));
        item.transform.SetParent(container.transform, false);
        item.GetComponent<InAppChatMsgView>().parent = this;
        chatItems.Add(item.GetComponent<InAppChatMsgView>());
        // parent and cmc are both set before SetData because the row's SetData reads
        // parent.cmc.messages; each call replaces cmc with the controller passed last.
        this.cmc = cmc;
        item.GetComponent<InAppChatMsgView>().SetData(im.ItemName, im.Cost.ToString(), im);
    }

    public void OnClickBtn(ItemModel im)
    {
        Debug.Log(" on click btn");
        SendActiveLogic("end_on_item_click", im);
    }

    public void DisableButtons()
    {
        foreach (InAppChatMsgView chat in chatItems)
        {
            chat.BtnDisable();
        }
    }
    public void EnableButtons()
    {
        foreach(InAppChatMsgView chat in chatItems)
        {
            chat.BtnEnable();
        }
    }

    public void Destroy()
    {
        // Each row schedules its own destruction and is then dropped from the front until the list
        // is empty.
        while (chatItems.Count > 0)
        {
            chatItems[0].Destroy();
            chatItems.Remove(chatItems[0]);
        }
    }

    public void RefreshGlobalCountMsg()
    {
        // With 3 messages selected and a limit of 10, the label reads " 3/10 " followed by the
        // translated MESSAGES text.
        chooseCountMsgText.text = " " + cmc.GetCountSelectedMsg() + "/" + StaticHelpers.MAX_GAME_MSG + " " + TextManager.GetString("MESSAGES");
    }

    public void ShowFullMsgPullWarning()
    {
        chooseCountMsgText.GetComponent<ColorAnimController>().StartAnim();
        chooseCountMsgImage.GetComponent<ColorAnimController>().StartAnim();
    }
}
