/*
 * Offline statistics panel. Hide parks it far above the screen, and Show puts it back at its start
 * position, filling the localized labels on the first show only. SetStat writes the seven counters
 * into their Text fields.
 */
using ru.evrevex.durak;
using UnityEngine;
using UnityEngine.UI;

public class OfflineStatisticsView : GameComponentBase
{
    public Text recordsTitle;

    public Text totalGame;
    public Text gameWon;
    public Text gameLost;
    public Text oin;
    public Text mars;
    public Text hmars;
    public Text koks;
    public Text scores;


    public Text gamesCount;
    public Text WinCount;
    public Text LoseCount;
    public Text oinCount;
    public Text marsCount;
    public Text hmarsCount;
    public Text koksCount;
    public Text scoresCount;

    Vector3 startPosition;

    bool firstShow = true;
    void Start()
    {
        // The start position is captured before Hide moves the panel away, so Show can restore it.
        startPosition = transform.position;
        Hide();
        firstShow = true;
    }

    void Update()
    {

    }

    public void Show(params object[] args)
    {
        transform.position = startPosition;
        if (firstShow)
        {
            firstShow = false;

            InitTexts();
        }
    }

    public void Hide(params object[] args)
    {
        transform.position = new Vector3(transform.position.x, 10000, transform.position.z);
    }

    private void InitTexts()
    {
        recordsTitle.text = TextManager.GetString("Stats");
        totalGame.text = TextManager.GetString("Games Played");
        gameWon.text = TextManager.GetString("Games Won");
        gameLost.text = TextManager.GetString("Games Lost");
        oin .text = TextManager.GetString("Oin");
        mars.text = TextManager.GetString("Mars");
        hmars.text = TextManager.GetString("Home Mars");
        koks.text = TextManager.GetString("Koks");
        scores.text = TextManager.GetString("Scores");
    }

    public void SetStat(params object[] args)
    {
        // The real values arrive as an object array in args[0].
        args = (args[0] as object[]);
        // Uses Unity's null check: if gamesCount is not assigned, the values are ignored.
        if (!gamesCount)
        {
            return;
        }
        // Expected order: games, wins, losses, then the values for marsCount, hmarsCount and
        // koksCount, then scores.
        gamesCount.text = args[0].ToString();
        WinCount.text = args[1].ToString();
        LoseCount.text = args[2].ToString();

        // Counts the wins not covered by indices 3 to 5: 10 wins with 2, 1 and 1 there gives 6.
        // These four elements must be boxed ints, or the casts throw.
        int oinOnly = ((int)args[1]) - (((int)args[3]) + ((int)args[4]) + ((int)args[5]));
        oinCount.text = oinOnly.ToString();
        marsCount.text = args[3].ToString();
        hmarsCount.text = args[4].ToString();
        koksCount.text = args[5].ToString();

        scoresCount.text = args[6].ToString();
    }
}
