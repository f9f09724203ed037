/*
 * Shows a panel with the current game's settings (game type, player count, deck size, throw mode
 * and bet) that opens and closes from one button. Start records the panel's on-screen position and
 * parks it hidden; Show and Hide move it and play animations, and the animating flag blocks clicks
 * until HandleAnimationCompleted gets the finished animation's name. SetInfo unpacks one argument
 * array into the five containers, and SetActiveMainButton enables or disables the toggle button.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;

public class GameInfoController : GameComponentBase, IGameComponent
{
    
    public GameObject mainButton;
    public Canvas mainCanvas;
    public Animation infoAnim;
    public Image bg;
    /// <summary>
    /// Captured in Start and restored by Show, so Show relies on Start having run first.
    /// </summary>
    Vector3 mainPosition;
    bool infoShowed;
    /// <summary>
    /// Set by Show or Hide and cleared only in HandleAnimationCompleted; while true, OnClickBtn
    /// ignores clicks.
    /// </summary>
    bool animating;
    /// <summary>
    /// Indexed 0 to 4 as game type, players, cards, throw mode and bet; each needs a Text child.
    /// </summary>
    public GameObject[] containers;
    public Sprite[] gameTypeSprite;
    public Sprite[] throwModeSprite;

    void Start ()
    {
        mainPosition = bg.transform.position;
        bg.GetComponent<Canvas>().enabled = false;
        // The y of 10000 keeps the disabled panel far outside the view until Show moves it back.
        bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);
    }

    void Show()
    {
        mainCanvas.enabled = true;
        bg.GetComponent<Canvas>().enabled = true;
        bg.transform.position = mainPosition;
        animating = true;
        infoAnim.Play("GameInfoShowAnim");
    }

    void Hide()
    {
        bg.GetComponent<Canvas>().enabled = false;
        bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);
        animating = true;
        infoAnim.Play("GameInfoHideAnim");
    }

    public void OnClickBtn()
    {
        if (animating)
            return;

        // infoShowed changes only when an animation completes, so the toggle follows the last
        // finished animation, not the last click.
        if (!infoShowed)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void HandleAnimationCompleted(string anim)
    {
        Debug.Log(anim);
        // Expected names are "show" and "hide"; any other name still clears animating but leaves
        // infoShowed as it was.
        switch (anim)
        {
            case "show":
                infoShowed = true;
                break;
            case "hide":
                mainCanvas.enabled = false;
                infoShowed = false;
                break;
        }
        animating = false;
    }

    public void SetInfo(params object[] args)
    {
        // The params array holds one inner object[], read as int game type, int players, int
        // cards, bool throw mode and int bet index; a different order throws InvalidCastException.
        args = (object[])args[0];
        SetGameType((MainGameController.GameType)((int)args[0]));
        SetCountPlayers((int)args[1]);
        SetCountCards((int)args[2]);
        SetThrowMode((bool)args[3]);
        SetBetCount((int)args[4]);
    }

    void SetGameType(MainGameController.GameType gt)
    {
        Image[] images = null;
        // Only ThrowIn and Transferable are handled; other values leave container 0 unchanged.
        switch (gt)
        {
            case MainGameController.GameType.ThrowIn:
                containers[0].GetComponentInChildren<Text>().text = TextManager.GetString("throwinBtnText");
                // The first Image named "GameImage" gets the sprite: index 0 for ThrowIn, 1 for
                // Transferable.
                images = containers[0].GetComponentsInChildren<Image>();
                for (int i = 0; i < images.Length; i++)
                {
                    if (images[i].name == "GameImage")
                    {
                        images[i].sprite = gameTypeSprite[0];
                        break;
                    }
                }
                break;
            case MainGameController.GameType.Transferable:
                containers[0].GetComponentInChildren<Text>().text = TextManager.GetString("transferableBtnText");
                images = containers[0].GetComponentsInChildren<Image>();
                for (int i = 0; i < images.Length; i++)
                {
                    if (images[i].name == "GameImage")
                    {
                        images[i].sprite = gameTypeSprite[1];
                        break;
                    }
                }
                break;
        }
    }

    void SetCountPlayers(int count)
    {
        containers[1].GetComponentInChildren<Text>().text = count + " " + TextManager.GetString("count_players");
    }

    void SetCountCards(int count)
    {
        // Only 36, 52 and 54 have a label; any other count leaves the previous text.
        switch (count)
        {
            case 36:
                containers[2].GetComponentInChildren<Text>().text = count + " " + TextManager.GetString("count_cards_36");
                break;
            case 52:
                containers[2].GetComponentInChildren<Text>().text = count + " " + TextManager.GetString("count_cards_52");
                break;
            case 54:
                containers[2].GetComponentInChildren<Text>().text = count + " " + TextManager.GetString("count_cards_54");
                break;
        }
    }

    void SetThrowMode(bool mode)
    {
        Image[] images = null;
        // true shows the "all" label with throwModeSprite[0], false the neighbor label with
        // throwModeSprite[1].
        if (mode)
        {
            containers[3].GetComponentInChildren<Text>().text = TextManager.GetString("allBtnText");
            images = containers[3].GetComponentsInChildren<Image>();
            for (int i = 0; i < images.Length; i++)
            {
                if (images[i].name == "IconImage")
                {
                    images[i].sprite = throwModeSprite[0];
                    break;
                }
            }
        }
        else
        {
            containers[3].GetComponentInChildren<Text>().text = TextManager.GetString("neighborBtnText");
            images = containers[3].GetComponentsInChildren<Image>();
            for (int i = 0; i < images.Length; i++)
            {
                if (images[i].name == "IconImage")
                {
                    images[i].sprite = throwModeSprite[1];
                    break;
                }
            }
        }
    }

    void SetBetCount(int count)
    {
        // A non-negative count indexes StaticHelpers.MainGameBets, e.g. 2 shows MainGameBets[2]
        // followed by "$"; any negative value shows the localized free text.
        if (count > -1)
        {
            int bet = StaticHelpers.MainGameBets[count];
            containers[4].GetComponentInChildren<Text>().text = bet + "$";
        }
        else
        {
            containers[4].GetComponentInChildren<Text>().text = TextManager.GetString("FREE");
        }
    }

    public void SetActiveMainButton(params object[] args)
    {
        args = (object[])args[0];
        // true disables the button and scales it out; false enables it and scales it in.
        if (!(bool)args[0])
        {
            mainButton.GetComponent<Button>().interactable = true;
            mainButton.GetComponent<ShowMessage>().InitScaleShow();
        }
        else
        {
            mainButton.GetComponent<Button>().interactable = false;
            mainButton.GetComponent<ShowMessage>().InitScaleHide();
        }
    }
}
