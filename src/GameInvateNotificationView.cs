/*
 * Plays a notification's show and hide animations; when the hide animation reports "hide", it
 * tells the OneSignalController to hide its canvas, and other names are ignored.
 */
using UnityEngine;

public class GameInvateNotificationView : MonoBehaviour
{
    public Animation notificationAnim;
    public OneSignalController controller;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	    
	}

    public void Show()
    {
        Debug.Log("show notification");
        notificationAnim.Play("ShowNotificationAnim");
    }

    public void Hide()
    {
        Debug.Log("hide notification");
        notificationAnim.Play("HideNotificationAnim");
    }

    public void HandleOnAnimCompleted(string nameAnim)
    {
        switch (nameAnim)
        {
            case "hide":
                controller.HideCanvas();
                break;
        }
    }
}
