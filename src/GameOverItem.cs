/*
 * One row of a game-over table, with a name, headdress marker, leaderboard arrow and position, and
 * coin prize, each set by its own method from the game-over controllers.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverItem : MonoBehaviour
{
    public Text name;
    public Image ava;
    public Image headdress;
    public Sprite[] headdressSpr;
    public Image arrow;
    public Sprite[] arrowsSpr;
    public Text diffPositionText;
    public Text currentPositionText;
    public Text coinsPrizeText;

    public void SetName(string name)
    {
        this.name.text = name.ToUpper();
    }

    /// <summary>
    /// -1 hides the headdress, 0 and 1 show headdressSpr[0] or [1]; any other key leaves it
    /// unchanged.
    /// </summary>
    public void SetHeaddressSpr(int key)
    {
        switch (key)
        {
            case -1:
                headdress.gameObject.SetActive(false);
                break;
            case 0:
                headdress.gameObject.SetActive(true);
                headdress.sprite = headdressSpr[0];
                break;
            case 1:
                headdress.gameObject.SetActive(true);
                headdress.sprite = headdressSpr[1];
                break;
        }
    }

    public void SetCurrentPosition(int currentPosition)
    {
        currentPositionText.text = currentPosition.ToString();
    }

    /// <summary>
    /// Positive values use arrowsSpr[1] and the first color, zero or negative arrowsSpr[0] and the
    /// second; the text shows the absolute value, so -1 reads "1".
    /// </summary>
    public void SetDiffLeaderboardPosition(int diffPosition)
    {
        // up -1
        // down +3
        if (diffPosition > 0)
        {
            arrow.sprite = arrowsSpr[1];
            diffPositionText.color = new Color32(248, 43, 36, 255);
        }
        else
        {
            arrow.sprite = arrowsSpr[0];
            diffPositionText.color = new Color32(88, 207, 28, 255);
        }
        diffPositionText.text = Mathf.Abs(diffPosition).ToString();
    }

    public void SetCoinsPrize(int coinsPrize)
    {
        // Zero takes the else branch and shows "0" in red; only positive values get a "+" prefix.
        if (coinsPrize > 0)
        {
            coinsPrizeText.text = "+" + CoinsPrizeTransform(coinsPrize.ToString());
            coinsPrizeText.color = Color.green;
        }
        else
        {
            coinsPrizeText.text = CoinsPrizeTransform(coinsPrize.ToString());
            coinsPrizeText.color = Color.red;
        }
    }

    string CoinsPrizeTransform(string count)
    {
        float koCount = float.Parse(count);
        // Under 1000 in absolute value the number is shown as is; otherwise it is divided by 1000
        // and rounded to one decimal, so 2340 becomes "2.3K".
        if (Mathf.Abs(koCount) < 1000)
        {
            return koCount.ToString();
        }
        else
        {
            double result = System.Math.Round(koCount / 1000, 1);
            Debug.LogError("WIN = " + result);
            return result + "K";
        }
    }
}
