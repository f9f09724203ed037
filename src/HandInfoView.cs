/*
 * Shows a message with a ShowMessage scale animation; Show is ignored while one is up, so new text
 * appears only after Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandInfoView : MonoBehaviour
{
    public Text msgText;
    bool isShowing;
    float df;

    void Start()
    {
        GetComponent<ShowMessage>().FastHide();
    }

    public void Show(string msg)
    {
        if (isShowing)
        {
            return;
        }
        msgText.text = msg;
        GetComponent<ShowMessage>().InitScaleShow();
        isShowing = true;
    }

    public void Hide()
    {
        isShowing = false;
        GetComponent<ShowMessage>().InitScaleHide();
    }
}
