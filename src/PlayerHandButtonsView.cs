/*
 * Popup of action buttons placed beside a player's hand. Action records which hand was chosen and
 * where to appear, then starts a hide. When the hide scaling ends, HandleOnScalingEnd either
 * disables the canvas or reparents the popup and shows it at the saved spot. specFlag carries that
 * choice between the two calls, animating blocks new actions while a scale runs, and a five-second
 * timer closes an open popup. The buttons pass the hand index to the PlayerHandButtonsController
 * supplied through Init.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;

public class PlayerHandButtonsView : GameComponentBase, IGameComponent {

    public Canvas           mainCanvas;

    public bool             isShow = false;

    public bool             animating = false;

    public int              indexHand;

    /// <summary>
    /// When true, the next finished hide reopens the popup under saveTrans at savePos.
    /// </summary>
    private bool            specFlag = false;
    private Vector3         savePos;
    private Transform       saveTrans;

    public Button[]         buttons;

    /// <summary>
    /// Action does nothing until SetResponse supplies a non-empty string.
    /// </summary>
    private string          playersStatInfoResponse = string.Empty;

    private bool            startTimer;
    private float           df;

    private ru.evrevex.durak.PlayerHandButtonsController   controller;

    public override event DLogicEvent OnResult;

    void Start() {
        startTimer = false;
        playersStatInfoResponse = string.Empty;
        indexHand = -1;
        
		// Show and hide are animated, so any state change that must wait for an animation to end
		// happens in HandleOnScalingEnd.
		GetComponent<ShowMessage>().OnScalingEnd += HandleOnScalingEnd;
		
		Hide();
    }

    void Update() {
        if (startTimer) {
            df += Time.deltaTime;
            // After five seconds open the popup hides and stays hidden, because Hide(false) clears
            // specFlag.
            if (df > 5f) {
                startTimer = false;
                df = 0f;
                Hide(false);
            }
        }
    }

    public void Init(params object[] args) {
        args = (object[])args[0];
        controller = (ru.evrevex.durak.PlayerHandButtonsController)args[0];
    }

    public void SetResponse(params object[] args) {
        args = args[0] as object[];
        playersStatInfoResponse = (string)args[0];
    }
    
    public void Action(int index, Vector3 pos, Transform t) {
        if (!animating) {
            if (playersStatInfoResponse.Length != 0) {
                Debug.Log(isShow);
                // The popup reopens unless it is already open on this same hand. Tapping the same
                // hand twice therefore sets specFlag to false and closes it.
                if (!isShow) {
                    specFlag = true;
                } else {
                    if (index != indexHand) {
                        specFlag = true;
                    } else {
                        specFlag = false;
                    }
                }
                indexHand = index;
                savePos = pos;
                saveTrans = t;
                // The popup always hides first, and any reopening happens when the hide animation
                // ends.
                Hide();
            }
        }
    }

    public void Show() {
        Debug.Log("SHOW");
        animating = true;
        isShow = true;
        mainCanvas.enabled = true;
        startTimer = true;
        df = 0f;
        GetComponent<ShowMessage>().InitScaleShow();
    }

    /// <summary>
    /// Unlike Hide(bool), this overload leaves specFlag and the timer unchanged.
    /// </summary>
    public void Hide() {
        animating = true;
        isShow = false;
        GetComponent<ShowMessage>().InitScaleHide();
    }

    public void Hide(bool key) {
        specFlag = key;
        animating = true;
        isShow = false;
        startTimer = false;
        df = 0f;
        GetComponent<ShowMessage>().InitScaleHide();
    }

    private void HandleOnScalingEnd(params object[] args) {
        // args[1] names the animation that just finished.
        switch ((string)args[1]) {
            case "show":
                animating = false;
                break;
            case "hide":
                Debug.Log(specFlag);
                animating = false;
                if (!specFlag) {
                    mainCanvas.enabled = false;
                } else {
                    // The popup is reparented with worldPositionStays false and then placed at the
                    // saved world position before it is shown.
                    transform.SetParent(saveTrans, false);
                    transform.position = savePos;
                    Show();
                }
                break;
        }
    }

    public void OnClickButton(string nameBtn) {
        switch (nameBtn) {
            case "add_friend":
                // indexHand is -1 until Action records a hand.
                controller.AddFriend(indexHand);
                break;
            case "hide_invitation":
                controller.HideInvitation();
                break;
            case "send_invitation":
                controller.SendInvitation(indexHand);
                break;
        }
    }
}
