/*
 * Shows one chat message pack in the shop: a header, a Buy button while the pack is unbought, and
 * a preview row for each controller message whose Tag equals the pack's untranslated name. Once
 * the pack is purchased, the previews gain checkboxes, and tapping one toggles that message's
 * IsSelected, within a limit counted across the whole controller. The row keeps a local
 * selected/total count for its own label and asks the parent to refresh the global count. It
 * listens to its ItemModel, so a purchase switches the row into selection mode without rebuilding
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class InAppChatMsgView : MonoBehaviour
{

    public Text paid;
    public Text header;
    public ru.evrevex.durak.ItemModel model;
    public ChatMessagesView parent;

    public GameObject container;

    public Text chooseCountText;

    public GameObject buyUIObj;
    public Button button;
    public Text buyText;

    /// <summary>
    /// Holds the preview objects created by CreateMsg; they are destroyed in Destroy.
    /// </summary>
    private List<GameObject> previews;

    /// <summary>
    /// maxCountMsg is the number of messages in this pack. currentCountMsg is how many of them are
    /// selected, and it is counted only while the pack is purchased.
    /// </summary>
    private int maxCountMsg = 0;
    private int currentCountMsg = 0;

    public void SetData(string headerText, string paidText, ru.evrevex.durak.ItemModel im)
    {
        header.text = " " + TextManager.GetString(headerText).ToUpper();

        paid.text = paidText;
        buyText.text = TextManager.GetString("BUY");
        model = im;
        im.OnModelChange += HandleOnModelChange;

        // The counters are reset so that the counting below starts from zero.
        maxCountMsg = 0;
        currentCountMsg = 0;
        SetActiveBuyBtn();

        previews = new List<GameObject>();
        // parent and parent.cmc must already be set. Example: with 5 messages tagged with this
        // pack's name, 2 of them selected, on a purchased pack, the label reads SELECTED 2/5. On
        // an unbought pack the label is not refreshed and the count stays 0.
        for (int i = 0; i < parent.cmc.messages.Count; i++)
        {
            if (parent.cmc.messages[i].Tag == headerText)
            {
                maxCountMsg++;
                CreateMsg(parent.cmc.messages[i].Id, parent.cmc.messages[i].Msg, parent.cmc.messages[i].IsSelected);
            }
        }
        RefreshChooseInfoText();
    }

    public void CreateMsg(int id, string msg, bool isSelected)
    {
        GameObject newItem = (GameObject)Instantiate(Resources.Load("ChatMsgPreview"));
        previews.Add(newItem);
        newItem.transform.SetParent(container.transform, false);

        string stringMsg = msg + "_chat";
        Debug.Log(stringMsg);
        newItem.GetComponent<ChatMsgPreview>().msgText.text = TextManager.GetString(stringMsg);
        newItem.GetComponent<ChatMsgPreview>().idMsg = id;

        // The listener reads the id and the checkmark from the preview component at click time.
        newItem.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnPreviewClick(newItem.GetComponent<ChatMsgPreview>().idMsg, newItem.GetComponent<ChatMsgPreview>().checkedImage);
        });

        // Bought: the checkbox and spacer are shown at full opacity, and messages that are already
        // selected are counted and checked. Unbought: there is no checkbox and the background is
        // at half opacity.
        if (model.Purchased)
        {
            newItem.GetComponent<ChatMsgPreview>().spacingObj.SetActive(true);
            newItem.GetComponent<ChatMsgPreview>().checkBox.SetActive(true);
            newItem.GetComponent<ChatMsgPreview>().previewBgImage.color = new Color(newItem.GetComponent<ChatMsgPreview>().previewBgImage.color.r,
                                                                                    newItem.GetComponent<ChatMsgPreview>().previewBgImage.color.g,
                                                                                    newItem.GetComponent<ChatMsgPreview>().previewBgImage.color.b,
                                                                                    1.0f);
            if (isSelected)
            {
                currentCountMsg++;
                newItem.GetComponent<ChatMsgPreview>().checkedImage.enabled = true;
            }
            else
            {
                newItem.GetComponent<ChatMsgPreview>().checkedImage.enabled = false;
            }
        }
        else
        {
            newItem.GetComponent<ChatMsgPreview>().spacingObj.SetActive(false);
            newItem.GetComponent<ChatMsgPreview>().checkBox.SetActive(false);
            newItem.GetComponent<ChatMsgPreview>().previewBgImage.color = new Color(newItem.GetComponent<ChatMsgPreview>().previewBgImage.color.r,
                                                                                    newItem.GetComponent<ChatMsgPreview>().previewBgImage.color.g,
                                                                                    newItem.GetComponent<ChatMsgPreview>().previewBgImage.color.b,
                                                                                    0.5f);
        }
    }

    public void OnClickBtn()
    {
        Debug.Log(" on click btn");
        parent.OnClickBtn(model);
    }
    public void BtnEnable()
    {
        button.interactable = true;
    }
    public void BtnDisable()
    {
        button.interactable = false;
    }

    public void Destroy()
    {
        model.OnModelChange -= HandleOnModelChange;
        // Previews are destroyed one by one from the front; the row itself goes 0.1 seconds later.
        while (previews.Count > 0)
        {
            GameObject go = previews[0];
            Destroy(previews[0]);
            previews.Remove(go);
        }
        previews.Clear();
        Destroy(gameObject, 0.1f);
    }

    public void OnPreviewClick(int id, Image checkedImage)
    {
        IChatMsg cm = parent.cmc[id];
        // Taps change nothing while the pack is unbought, and the label refresh below also does
        // nothing then.
        if (model.Purchased)
        {
            Debug.Log(id + " " + cm.IsSelected);
            if (cm.IsSelected)
            {
                cm.IsSelected = false;
                checkedImage.enabled = false;
                currentCountMsg--;
            }
            else
            {
                // The limit counts selections in every pack of the controller, not only this one.
                // If the limit were 10 and 10 messages were already selected anywhere, a new pick
                // is refused and the parent flashes its counter.
                if (parent.cmc.GetCountSelectedMsg() + 1 <= StaticHelpers.MAX_GAME_MSG)
                {
                    cm.IsSelected = true;
                    checkedImage.enabled = true;
                    currentCountMsg++;
                }
                else
                {
                    parent.ShowFullMsgPullWarning();
                }
            }
        }
        RefreshChooseInfoText();
    }

    private void SetActiveBuyBtn()
    {
        if (model.Purchased)
        {
            buyUIObj.SetActive(false);
            chooseCountText.enabled = true;
        }
        else
        {
            buyUIObj.SetActive(true);
            chooseCountText.enabled = false;
        }
    }

    private void RefreshChooseInfoText()
    {
        if (model.Purchased)
        {
            // The parent's total is refreshed too, so both labels stay in step after every toggle.
            chooseCountText.text = TextManager.GetString("SELECTED") + " " + currentCountMsg + "/" + maxCountMsg;
            parent.RefreshGlobalCountMsg();
        }
    }

    /// <summary>
    /// Runs after a purchase. Every preview gets its checkbox, full opacity and an empty checkmark,
    /// which matches currentCountMsg, since it was not incremented while the pack was unbought.
    /// </summary>
    private void SetActiveCheckBox()
    {
        if (model.Purchased)
        {
            foreach(GameObject go in previews)
            {
                go.GetComponent<ChatMsgPreview>().spacingObj.SetActive(true);
                go.GetComponent<ChatMsgPreview>().checkBox.SetActive(true);
                go.GetComponent<ChatMsgPreview>().previewBgImage.color = new Color(go.GetComponent<ChatMsgPreview>().previewBgImage.color.r,
                                                                                   go.GetComponent<ChatMsgPreview>().previewBgImage.color.g,
                                                                                   go.GetComponent<ChatMsgPreview>().previewBgImage.color.b,
                                                                                   1.0f);
                go.GetComponent<ChatMsgPreview>().checkedImage.enabled = false;
            }
        }
    }

    /// <summary>
    /// On "purchased", this hides Buy, shows and refreshes the count label, and turns on the
    /// checkboxes, all on the existing previews.
    /// </summary>
    void HandleOnModelChange(params object[] args)
    {
        switch ((string)args[0])
        {
            case "purchased":
                SetActiveBuyBtn();
                RefreshChooseInfoText();
                SetActiveCheckBox();
                break;
        }
    }
}
