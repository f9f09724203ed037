/*
 * Marks which cards are shown in a four-suit grid. Each suit array holds one GameObject per rank.
 * Show switches every cell off and then on for each given card id. HideLines toggles the extra
 * rows that only larger decks use.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableCardsInfoView : MonoBehaviour
{
    public GameObject[] clubs;
    public GameObject[] diamonds;
    public GameObject[] hearts;
    public GameObject[] spades;

    public GameObject[] tableLineForHide;

    void Start()
    {
        HideAll();
    }

    void Update()
    {
    }

    private void HideAll()
    {
        // Uses the clubs length for all four suits, so the other arrays must be at least as long.
        for (int i = 0; i < clubs.Length; i++)
        {
            clubs[i].SetActive(false);
            diamonds[i].SetActive(false);
            hearts[i].SetActive(false);
            spades[i].SetActive(false);
        }
    }

    public void Show(List<string> cardsId)
    {
        HideAll();

        for (int i = 0; i < cardsId.Count; i++)
        {
            // Ids are underscore-separated, with the suit index in segment 1 and the rank index in
            // segment 2. Example: an id whose segments 1 and 2 are "2" and "5" turns on hearts[5].
            // Suit values outside 0 to 3 are skipped.
            int k = int.Parse(cardsId[i].Split('_')[1]);
            int j = int.Parse(cardsId[i].Split('_')[2]);
            switch (k)
            {
                case 0:
                    clubs[j].SetActive(true);
                    break;
                case 1:
                    diamonds[j].SetActive(true);
                    break;
                case 2:
                    hearts[j].SetActive(true);
                    break;
                case 3:
                    spades[j].SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// The parameter is the active state given to every row: false hides the rows, true shows them.
    /// </summary>
    public void HideLines(bool isActive)
    {
        foreach (GameObject g in tableLineForHide)
        {
            g.SetActive(isActive);
        }
    }
}
