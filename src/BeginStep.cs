/*
 * Turns one pipe-separated game-step response into the table state for the local player. The
 * constructor keeps number fields as ints and card fields as raw strings of two-character codes.
 * The accessors convert those codes through DurakUtils.GetCardId only when read, and pass seat
 * fields through DurakUtils.IndexTranslator with the own seat as reference. HandHolding stays in
 * the server's seat order and feeds PlayerCards and both GetCountCards overloads.
 */
using UnityEngine;

public class BeginStep : SocketResponseCmd
{
    int playerIndex;
    int playerCount;
    int cardInDeck;
    int cardsOnTable;
    string playerCards;
    int trump;
    string trumpCard;
    int activePlayerIndex;
    int defensePlayerIndex;
    string ticketCard;
    int stepCounter;
    string beatingCardsOnTable;
    string activeCards;
    string handHolding;

    /// <summary>
    /// The base handles command (0) and result (1). The fields read here are: 2 own seat, 3 player
    /// count, 4 deck, 5 table, 6 own cards, 7 trump, 8 trump card, 9 active seat, 10 defending
    /// seat, 11 beating cards, 12 active cards, 13 hand sizes, 14 ticket card, 15 step counter. A
    /// missing or non-numeric field throws here, not later in an accessor.
    /// </summary>
    public BeginStep(string response) : base(response)
    {
        playerIndex = int.Parse(response.Split(new char[]{'|'})[2]);
        playerCount = int.Parse(response.Split(new char[]{'|'})[3]);
        cardInDeck = int.Parse(response.Split(new char[]{'|'})[4]);
        cardsOnTable = int.Parse(response.Split(new char[]{'|'})[5]);
        playerCards = response.Split(new char[]{'|'})[6];
        trump = int.Parse(response.Split(new char[]{'|'})[7]);
        trumpCard = response.Split(new char[]{'|'})[8];
        activePlayerIndex = int.Parse(response.Split(new char[]{'|'})[9]);
        defensePlayerIndex = int.Parse(response.Split(new char[]{'|'})[10]);

        beatingCardsOnTable = response.Split(new char[]{'|'})[11];
        activeCards = response.Split(new char[]{'|'})[12];
        handHolding = response.Split(new char[]{'|'})[13];

        ticketCard = response.Split(new char[]{'|'})[14];
        stepCounter = int.Parse(response.Split(new char[]{'|'})[15]);
    }

    public int PlayerIndex
    {
        get
        {
            return DurakUtils.IndexTranslator(playerIndex, playerCount, 0, playerIndex);
        }
    }

    public int PlayerCount
    {
        get
        {
            return playerCount;
        }
    }

    public int CardInDeck
    {
        get
        {
            return cardInDeck;
        }
    }

    public int CardsOnTable
    {
        get
        {
            return cardsOnTable;
        }
    }

    public string[] PlayerCards
    {
        get
        {
            // The hand size is looked up with the raw seat, which matches HandHolding's server
            // order. Card i is characters 2i and 2i+1, so a count of 3 reads offsets 0, 2 and 4; a
            // shorter string makes Substring throw.
            int count = HandHolding[playerIndex];

            string[] res = new string[count];

            for(int i = 0; i < res.Length; i++)
            {
                res[i] = DurakUtils.GetCardId(playerCards.Substring(2 * i, 2));
            }

            return res;
        }
    }

    public int Trump
    {
        get
        {
            return trump;
        }
    }

    public string TrumpCard
    {
        get
        {
            return DurakUtils.GetCardId(trumpCard);
        }
    }

    public int ActivePlayerIndex
    {
        get
        {
            return DurakUtils.IndexTranslator(activePlayerIndex, playerCount, 0, playerIndex);
        }
    }

    public int DefensePlayerIndex
    {
        get
        {
            return DurakUtils.IndexTranslator(defensePlayerIndex, playerCount, 0, playerIndex);
        }
    }

    public string TicketCard
    {
        get
        {
            // An empty field yields the string "-1" instead of a converted card id.
            if(ticketCard.Length == 0)
            {
                return "-1";
            }
            return DurakUtils.GetCardId(ticketCard);
        }
    }

    public int StepCounter
    {
        get
        {
            return stepCounter;
        }
    }

    public string[] BeatingCardsOnTable
    {
        get
        {
            // Only the last two codes are returned: in a 12-character field, cards[0] comes from
            // offset 8 and cards[1] from offset 10. A field under four characters makes Substring
            // throw.
            string[] cards = new string[2];
            cards[1] = DurakUtils.GetCardId(beatingCardsOnTable.Substring(beatingCardsOnTable.Length - 2, 2));
            cards[0] = DurakUtils.GetCardId(beatingCardsOnTable.Substring(beatingCardsOnTable.Length - 4, 2));
            return cards;
        }
    }

        /// <summary>
        /// Converts every two-character code, joins them with commas and trims the final comma. An
        /// empty field gives an empty string, and an odd trailing character is ignored by the
        /// integer division.
        /// </summary>
        public string SyncBeatingCardsOnTable {
            get {
                string res = string.Empty;
                for (int i = 0; i < beatingCardsOnTable.Length / 2; i++) {
                    res += DurakUtils.GetCardId(beatingCardsOnTable.Substring(i * 2, 2)) + ",";
                }
                if (res.Length > 0) {
                    return res.Substring(0, res.Length - 1);
                } else {
                    return res;
                }
            }
        }

        public string SyncActiveCardsOnTable {
            get {
                string res = string.Empty;
                for (int i = 0; i < activeCards.Length / 2; i++) {
                    res += DurakUtils.GetCardId(activeCards.Substring(i * 2, 2)) + ",";
                }
                if (res.Length > 0) {
                    return res.Substring(0, res.Length - 1);
                } else {
                    return res;
                }
            }
        }

        public int AllAttackCardsCount {
            get {
                // Each Sync property is rebuilt on every read, so the logging and the sum below
                // convert both fields twice.
                Debug.Log(SyncBeatingCardsOnTable);
                Debug.Log(SyncActiveCardsOnTable);
                // Beating entries are halved and active entries counted whole: four beating codes
                // and one active code give 4/2 + 1 = 3. An empty string still splits into one
                // element, so an empty active field adds 1 while an empty beating field adds 0.
                return (SyncBeatingCardsOnTable.Split(new char[]{ ',' }).Length / 2) + (SyncActiveCardsOnTable.Split(new char[]{ ',' }).Length / 1);// вычислить сколько карт должен принять защищающийся
            }
        }

        public string ActiveCards
        {
            get
            {
                // Returns only the last code of the active field, which needs at least two
                // characters or Substring throws.
                return DurakUtils.GetCardId(activeCards.Substring(activeCards.Length - 2, 2));
            }
        }

        public int[] HandHolding
        {
            get
            {
                // Reads two digits per seat in server order and cuts a leading '0' before parsing,
                // so "0612" with two players gives [6, 12].
                int[] res = new int[playerCount];

                for(int i = 0; i < res.Length; i++)
                {
                    string tmp = handHolding.Substring(2 * i, 2);

                    if(tmp[0] == '0')
                        tmp = tmp.Substring(1,1);
                    
                    res[i] = int.Parse(tmp);
                }


                return res;
            }
        }

        /// <summary>
        /// The given index is in local order and is translated to the server's seat order, the order
        /// HandHolding uses, before the count is read.
        /// </summary>
        public int GetCountCards(int indexPlayer)
        {
            int[] arrCounth = HandHolding;

            int i = DurakUtils.IndexTranslatorAlt(indexPlayer, playerCount, 0, playerIndex);

            return arrCounth[i];
        }

    public string GetCountCards() {
        int[] arrCountCards = HandHolding;
        string res = string.Empty;
        for(int i = 0; i < arrCountCards.Length; i++) {
            // Emits "seat_count|" for each player, with the seat translated and the final pipe
            // kept.
            res+=DurakUtils.IndexTranslator(i, playerCount, 0, playerIndex) + "_" + arrCountCards[i] + "|";
        }
        return res;
    }
}
