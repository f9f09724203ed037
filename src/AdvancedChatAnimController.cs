/*
 * Forwards the named animation-end trigger to the linked chat view's OnAnimationTrigger.
 */
using UnityEngine;

public class AdvancedChatAnimController : MonoBehaviour 
{
	public AdvancedChatView view;
	
    public void EndOfAnim(string name)
    {
        view.OnAnimationTrigger(name);
    }
}
