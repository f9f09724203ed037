/*
 * Fills the single-player game-over table and runs its countdown. SetResult writes numbered names,
 * headdress markers and avatars into the rows, SetButtons scales the buttons in or out, and
 * SetTimer starts a 20-second count that Update lowers once per accumulated second.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverController : GameComponentBase, IGameComponent
{
    public GameOverItem[] items;
    public Image[] avaImageGameOver;
    public Image[] avaImageMainGame;
    public GameObject timerSpacing;
    public Text timerText;
    bool timerOn;
    float df;
    int defaultTimeCount = 20;
    int currentTimeCount;
    public ShowMessage[] buttons;

    public void SetResult(params object[] args)
    {
        // Element 0 of the inner array is not read; 1 and 2 are row indexes, 3 names, 4 avatar
        // indexes, 5 and 6 kick values.
        args = (object[])args[0];

        int min = (int)args[1];
        int max = (int)args[2];

        string[] names = (string[])args[3];
        int[] ava = (int[])args[4];

        int kickedFromMin = (int)args[5];
        int kickedFromMax = (int)args[6];

        for (int i = 0; i < items.Length; i++)
        {
            // Rows past names.Length are hidden, so the names count decides how many rows show.
            if (i >= names.Length)
            {
                items[i].gameObject.SetActive(false);
            }
            else
            {
                items[i].gameObject.SetActive(true);
                // Numbering is 1-based: row 0 with name "a" reads "1. a", which SetName then
                // uppercases.
                items[i].SetName(i + 1 + ". " + names[i]);
                // The min row gets headdress 0 and the max row headdress 1, each only when its
                // kick value is above -1; if min equals max, only the min branch runs.
                if (i == min)
                {
                    if (kickedFromMin > -1)
                        items[i].SetHeaddressSpr(0);
                    else
                        items[i].SetHeaddressSpr(-1);                    
                }
                else if (i == max)
                {
                    if (kickedFromMax > -1)
                        items[i].SetHeaddressSpr(1);
                    else
                        items[i].SetHeaddressSpr(-1);
                }
                else
                {
                    items[i].SetHeaddressSpr(-1);
                }
                avaImageGameOver[i].sprite = avaImageMainGame[ava[i]].sprite;
            }
        }
    }

    public void SetButtons(params object[] args)
    {
        args = (object[])args[0];
        if ((bool)args[1])
        {
            foreach (ShowMessage btn in buttons)
            {
                btn.InitScaleShow();
            }
        }
        else
        {
            foreach (ShowMessage btn in buttons)
            {
                btn.FastHide();
            }
        }
    }

    public void SetTimer(params object[] args)
    {
        args = (object[])args[0];
        if ((bool)args[1])
        {
            timerSpacing.SetActive(true);
            currentTimeCount = defaultTimeCount;
            timerText.text = "00:" + currentTimeCount;
            df = 0;
            timerOn = true;
        }
        else
        {
            // Only the spacing object is hidden; timerOn keeps its value, so a running count keeps
            // ticking.
            timerSpacing.SetActive(false);
        }
    }

    void Update()
    {
        if (timerOn)
        {
            df += Time.deltaTime;
            //if timer variable has been incremented a second time
            if (df >= 1.0f)
            {
                // Resetting to zero drops the leftover fraction, so a long frame still counts only
                // one second.
                df = 0f;
                currentTimeCount--;
                // Single digits get a leading zero, e.g. 9 shows "00:09".
                if (currentTimeCount < 10)
                {
                    timerText.text = "00:0" + currentTimeCount;
                }
                else
                {
                    timerText.text = "00:" + currentTimeCount;
                }
                if (currentTimeCount <= 0)
                {
                    timerOn = false;
                }
            }
        }
    }
}
