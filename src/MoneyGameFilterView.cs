/*
 * Shows the active list filters from one encoded string. Refresh splits the string on underscores
 * into segments such as "bets:1000,5000". For each of five prefixes, Fill pulls the
 * comma-separated values into an array, and a matching Set method draws them: a bet range, the
 * card and player lists, and dimmed or opaque icons for throw-in modes and game types. Start only
 * sets the localized labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MoneyGameFilterView : MonoBehaviour
{

    public Text headerText;
    public Text countPlayersText;
    public Text countCardsText;
    public Text countBetText;
    public GameObject[] gameTypeObjects;

    public Text throwInText;
    public Image[] throwInSpr;

    private string[] bets;
    private string[] cards;
    private string[] players;
    /// <summary>
    /// These two start empty, so their Set methods draw nothing until a "mode:" or "game:" segment
    /// arrives.
    /// </summary>
    private string[] modes = new string[0];
    private string[] games = new string[0];
    // Use this for initialization
    void Start()
    {
        headerText.text = TextManager.GetString("FILTERS");
        gameTypeObjects[0].GetComponent<Text>().text = TextManager.GetString("throwinBtnText");
        gameTypeObjects[1].GetComponent<Text>().text = TextManager.GetString("transferableBtnText");
        throwInText.text = TextManager.GetString("ThrowinModeLabel");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh(string parameters)
    {
        // For "bets:1000,10000_cards:24,36_mode:1,0", bets becomes ["1000","10000"], cards becomes
        // ["24","36"] and modes becomes ["1","0"].
        var arrPar = parameters.Split('_');
        Debug.Log(" >> >> >> "+parameters);
        Fill("bets:", arrPar, ref bets);
        SetBets();
        Fill("cards:", arrPar, ref cards);
        SetCards();
        Fill("players:",arrPar, ref players);
        SetPlayers();
        Fill("mode:",arrPar, ref modes);
        SetThrowInMode();
        Fill("game:", arrPar, ref games);
        SetGameType();
    }

    /// <summary>
    /// The first segment that starts with the prefix wins. The prefix is removed and the rest is
    /// split on commas. If no segment matches, the array keeps whatever it held from an earlier
    /// Refresh.
    /// </summary>
    private void Fill(string p, string[] par, ref string[] mas)
    {
        foreach (var item in par)
        {
            if (item.StartsWith(p))
            {
                var mp = item.Replace(p, string.Empty);
                var arr = mp.Split(',');
                mas = new string[arr.Length];
                mas = arr;
                break;
            }
        }
    }

    private void SetBets()
    {
        Debug.Log(" --+>> " + bets);
        // The first and last entries form the range in the order they were sent:
        // ["1000","2500","10000"] shows "1K-10K", and a single "5000" shows "5K-5K".
        countBetText.text = BetTransfom(bets[0]) + "-" + BetTransfom(bets[bets.Length - 1]);
    }

    private string BetTransfom(string bet)
    {
        var converBet = string.Empty;
        switch (bet)
        {
            case "1000":
                {
                    converBet = "1K";
                    break;
                }
            case "2500":
                {
                    converBet = "2.5K";
                    break;
                }
            case "5000":
                {
                    converBet = "5K";
                    break;
                }
            case "10000":
                {
                    converBet = "10K";
                    break;
                }
            default:
                {
                    converBet = bet;
                    break;
                }
        }
        return converBet;
    }

    private void SetCards()
    {
        countCardsText.text = string.Join(",", cards);
    }

    private void SetPlayers()
    {
        countPlayersText.text = string.Join(",", players);
    }

    private void SetThrowInMode()
    {
        // Entry i drives throwInSpr[i], so modes must not have more entries than throwInSpr. A "0"
        // sets alpha to 0.25 and any other value sets it to 1, keeping the RGB.
        for (var i = 0; i < modes.Length; i++)
        {
            if (modes[i] == "0")
            {
                throwInSpr[i].color = new Color(throwInSpr[i].color.r, throwInSpr[i].color.g, throwInSpr[i].color.b, 0.25f);

            }
            else
            {
                throwInSpr[i].color = new Color(throwInSpr[i].color.r, throwInSpr[i].color.g, throwInSpr[i].color.b, 1f);

            }
        }
    }

    private void SetGameType()
    {
        for (var i = 0; i < games.Length; i++)
        {
            // The Text is on the object itself. The Image is the first one found on the object or
            // its children, and both get the same alpha.
            var text = gameTypeObjects[i].GetComponent<Text>();
            var img = gameTypeObjects[i].GetComponentInChildren<Image>();
            if (games[i] == "0")
            {
                
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0.25f);
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0.25f);
            }
            else
            {
                
                text.color = new Color(text.color.r, text.color.g, text.color.b, 1f);
                img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
            }
        }
    }
}
