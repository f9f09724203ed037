/*
 * Drives the special-abilities panel, which hosts three abilities (GD, GOC, GTC), each with its
 * own sub-view. The controller passed to Init supplies the ability models and a request-state
 * event that enables or disables their buttons. Opening and closing the panel moves the background
 * between its saved position and an off-screen height and plays show or hide animations. Switching
 * between abilities is a two-step state machine. HideContent records the new ability and plays a
 * hide clip. The animation event "hide_content" then reaches HandleAnimationCompleted, which calls
 * ShowContent for that ability. Clicks are ignored while infoAnim is playing, so these steps
 * cannot interleave.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialAbilitiesView : GameComponentBase, IGameComponent
{
    public Canvas mainCanvas;
    public GameObject mainButton;
    public GameObject tableCardsPanel;
    public TableCardsInfoView tableContent;
    public GameObject mainPlayersSwitchContainer;
    public GameObject[] playersSwitchButtons;
    public Animation infoAnim;
    public Image bg;

    /// <summary>
    /// Background position captured in Start, restored whenever the panel is shown.
    /// </summary>
    Vector3 mainPosition;

    /// <summary>
    /// Set only by the "show" and "hide" animation callbacks, not by Show or Hide themselves.
    /// </summary>
    bool infoShowed;

    /// <summary>
    /// One flag per opponent switch button. OnPlayersSwitchClick reads it, so playersSwitchButtons
    /// must not hold more than three entries.
    /// </summary>
    private bool[] buttonsActive = new bool[3];

    public GetDropView getDropView;
    public GetOpponentCardsView getOpponentCardsView;
    public GetTopCardView getTopCardView;

    public Text[] playersSwitchButtonsText;
    public Image[] playersSwitchButtonsImage;

    public Text[] textToLocalization;

    /// <summary>
    /// Ability whose content is shown, or which is waiting to be shown after a hide animation;
    /// EMPTY means none.
    /// </summary>
    private Ability currentAbility;

    private enum Ability { EMPTY, GD, GOC, GTC }

    private ru.evrevex.durak.SpecialAbilitiesController controller;

    void Start()
    {
        currentAbility = Ability.EMPTY;
        // Saved before the background is pushed off-screen, so Show can later put it back.
        mainPosition = bg.transform.position;
        bg.GetComponent<Canvas>().enabled = false;
        bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);
        SetTextLocalization();
    }

    public void Init(params object[] args)
    {
        // Callers wrap the real arguments in an outer array, so the first element is unwrapped to
        // reach the controller.
        args = (object[])args[0];
        controller = (ru.evrevex.durak.SpecialAbilitiesController)args[0];
        controller.OnRequestStateChanged += HandleOnRequestStateChanged;

        // The ability order in controller.abilities is fixed: 0 is GD, 1 is GOC, 2 is GTC.
        getDropView.Init((ru.evrevex.durak.SpecialAbility)controller.abilities[0]);
        getOpponentCardsView.Init((ru.evrevex.durak.SpecialAbility)controller.abilities[1]);
        getTopCardView.Init((ru.evrevex.durak.SpecialAbility)controller.abilities[2]);

        // A 36-card deck hides the extra table rows; 52- and 54-card decks show them. Any other
        // count leaves the rows as they are.
        switch (controller.parent.SingleCardCount)
        {
            case 36://Mini
                tableContent.HideLines(false);
                break;
            case 52://Passport
                tableContent.HideLines(true);
                break;
            case 54://Passport + Jokers
                tableContent.HideLines(true);
                break;
        }

        Refresh(null);
    }

    /// <summary>
    /// Показываем или скрываем кнопки других игроков в зависимости от их количества
    /// </summary>
    private void ShowOpponentsSwitchPanel()
    {
        // Counts other than 2, 3 or 4 change nothing and leave buttonsActive as it was.
        switch (controller.parent.CountPlayers)
        {
            // With one opponent there is nothing to choose, so the switch panel is hidden and no
            // button is marked active.
            case 2://двое
                mainPlayersSwitchContainer.SetActive(false);
                buttonsActive[0] = false;
                buttonsActive[1] = false;
                buttonsActive[2] = false;
                break;
            case 3://трое
                mainPlayersSwitchContainer.SetActive(true);
                playersSwitchButtons[0].SetActive(true);
                playersSwitchButtons[1].SetActive(true);
                playersSwitchButtons[2].SetActive(false);

                buttonsActive[0] = true;
                buttonsActive[1] = true;
                buttonsActive[2] = false;
                break;
            case 4://четверо
                mainPlayersSwitchContainer.SetActive(true);
                playersSwitchButtons[0].SetActive(true);
                playersSwitchButtons[1].SetActive(true);
                playersSwitchButtons[2].SetActive(true);
                buttonsActive[0] = true;
                buttonsActive[1] = true;
                buttonsActive[2] = true;
                break;
        }
    }

    public void Refresh(params object[] args)
    {
        getDropView.RefreshView();
        getOpponentCardsView.RefreshView();
        getTopCardView.RefreshView();
    }

    /// <summary>
    /// args[0] is a bool applied to the buttons of all three ability views alike.
    /// </summary>
    private void HandleOnRequestStateChanged(object[] args)
    {
        getDropView.SetInteractableButton((bool)args[0]);
        getOpponentCardsView.SetInteractableButton((bool)args[0]);
        getTopCardView.SetInteractableButton((bool)args[0]);
    }

    private void Show()
    {
        bg.transform.position = mainPosition;
        mainCanvas.enabled = true;
        bg.GetComponent<Canvas>().enabled = true;

        // Opening the panel always starts with no ability content selected.
        currentAbility = Ability.EMPTY;
        infoAnim.Play("SpecialAbilitiesViewShow");
    }

    private void Hide()
    {
        bg.GetComponent<Canvas>().enabled = false;
        // Parks the background far above the scene rather than deactivating it.
        bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);

        switch (currentAbility)
        {
            case Ability.GD:
                currentAbility = Ability.EMPTY;
                infoAnim.Play("GDViewHide");
                break;
            // GOC shares the GD panel, so it also uses the GD hide clip.
            case Ability.GOC:
                currentAbility = Ability.EMPTY;
                infoAnim.Play("GDViewHide");
                break;
            case Ability.GTC:
                currentAbility = Ability.EMPTY;
                infoAnim.Play("GTCViewHide");
                break;
            default:
                currentAbility = Ability.EMPTY;
                infoAnim.Play("SpecialAbilitiesViewHide");
                break;
        }
    }

    public void OnClickShowViewBtn()
    {
        // Ignored mid-animation, so a double tap cannot start show and hide together.
        if (!infoAnim.isPlaying)
        {
            if (!infoShowed) Show();
            else Hide();
        }
    }

    public void OnClickBtn(int id)
    {
        if (!infoAnim.isPlaying)
        {
            controller.OnSpecAbilitiesClick(id);
        }
    }

    /// <summary>
    /// Called with an ability name inside an outer array. It makes the panel visible and switches
    /// content only when the named ability differs from the current one.
    /// </summary>
    public void OnRefreshAbilitiesView(params object[] args)
    {
        args = (object[])args[0];
        bg.transform.position = mainPosition;
        mainCanvas.enabled = true;
        bg.GetComponent<Canvas>().enabled = true;

        switch ((string)args[0])
        {
            case "GetDrop":
                if (currentAbility != Ability.GD) HideContent(Ability.GD);
                break;
            case "GetOpponentCards":
                if (currentAbility != Ability.GOC) HideContent(Ability.GOC);
                break;
            case "GetTopCard":
                if (currentAbility != Ability.GTC) HideContent(Ability.GTC);
                break;
        }
    }

    /// <summary>
    /// Runs right after HideContent when nothing was shown, or from the "hide_content" animation
    /// callback. It reads currentAbility, which HideContent has already set.
    /// </summary>
    private void ShowContent()
    {
        switch (currentAbility)
        {
            case Ability.GD:
                tableCardsPanel.SetActive(true);
                getTopCardView.SetActiveContent(false);
                mainPlayersSwitchContainer.SetActive(false);
                getDropView.Refresh(tableContent);
                infoAnim.Play("GDViewShow");
                break;
            case Ability.GOC:
                tableCardsPanel.SetActive(true);
                getTopCardView.SetActiveContent(false);
                ShowOpponentsSwitchPanel();
                // Selects the first opponent by default each time GOC content opens.
                OnPlayersSwitchClick(0);
                infoAnim.Play("GDViewShow");
                break;
            case Ability.GTC:
                tableCardsPanel.SetActive(false);
                getTopCardView.SetActiveContent(true);
                getTopCardView.Refresh();
                infoAnim.Play("GTCViewShow");
                break;
            case Ability.EMPTY:
                infoAnim.Play("SpecialAbilitiesViewHide");
                break;
        }
    }

    /// <summary>
    /// The parameter is the ability to show next, despite the method name. The switch runs on the
    /// ability being replaced, so the matching hide clip plays.
    /// </summary>
    private void HideContent(Ability a)
    {
        switch (currentAbility)
        {
            case Ability.EMPTY:
                // Nothing to hide, so the new content is shown right away without waiting for an
                // animation.
                currentAbility = a;
                ShowContent();
                break;
            case Ability.GD:
                currentAbility = a;
                infoAnim.Play("GDViewHide");
                break;
            case Ability.GOC:
                currentAbility = a;
                infoAnim.Play("GDViewHide");
                break;
            case Ability.GTC:
                currentAbility = a;
                infoAnim.Play("GTCViewHide");
                break;
        }
    }

    public void HandleAnimationCompleted(string anim)
    {
        Debug.Log(anim);
        switch (anim)
        {
            case "show":
                infoShowed = true;
                break;
            case "hide":
                mainCanvas.enabled = false;
                infoShowed = false;
                break;
            case "show_content":
                break;
            case "hide_content":
                // Second step of an ability switch: after the old content's hide clip ends, the
                // new content stored in currentAbility is shown.
                ShowContent();
                break;
        }
    }

    #region DYNAMIC
    public void OnPlayersSwitchClick(int index)
    {

        for (int i = 0; i < playersSwitchButtons.Length; i++)
        {
            Debug.Log(i + " " + buttonsActive[i]);
            // Buttons left inactive by ShowOpponentsSwitchPanel keep their current look.
            if (buttonsActive[i])
            {
                if (i == index)
                {
                    playersSwitchButtonsImage[i].enabled = true;
                    playersSwitchButtonsText[i].color = new Color32(0, 0, 0, 255);
                }
                else
                {
                    playersSwitchButtonsImage[i].enabled = false;
                    playersSwitchButtonsText[i].color = new Color32(245, 245, 219, 255);
                }
            }

        }

        // The opponent view receives the button index plus one. Button 0 passes 1.
        getOpponentCardsView.Refresh(tableContent, index + 1);
    }
    #endregion

    private void SetTextLocalization()
    {
        foreach (Text t in textToLocalization)
        {
            if (t != null)
            {
                // Each Text object's name serves as its localization key.
                string code = t.name;
                t.text = TextManager.GetString(code);
            }
        }
    }

    public void SetActiveMainButton(params object[] args)
    {
        // args[0] holds the wrapped array; its first element is true to disable the main button
        // and false to enable it.
        args = (args[0]) as object[];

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
