/*
 * Shows a level number and an XP bar from a payload wrapped in args[0] that holds the level, the
 * current XP and the required XP.
 */
using UnityEngine;
using ru.evrevex.logic;
using UnityEngine.UI;

public class XpBarView : GameComponentBase, IGameComponent
{
    public Text currentLvl;
    public Text xpInfo;
    public Image xpBarSpr;

    public void ShowXp(params object[] args)
    {
        args = args[0] as object[];
        currentLvl.text = args[0].ToString();
        
        // When both values are "-1", the view shows MAX with a full bar. Otherwise "30" and "120"
        // show "30/120" with a fill of 0.25.
        if (((string)args[1] == "-1") && ((string)args[2] == "-1"))
        {
            xpInfo.text = "MAX";
            xpBarSpr.fillAmount = 1;
        }
        else
        {
            xpInfo.text = (string)args[1] + "/" + (string)args[2];

            var res = float.Parse((string)args[1]) / float.Parse((string)args[2]);

            xpBarSpr.fillAmount = res;
        }



    }
}
