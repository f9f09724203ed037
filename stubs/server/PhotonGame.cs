// The online game of the Photon game server stand-in: it deals, passes each move on to every seat as
// a snapshot, ends rounds and the game, and answers the special abilities, from its own record of
// the deck, hands, table and discard pile. It keeps the turn order as the client does (the attacker
// rotation, the draw order, the new defender after a transfer, the end of the game), checks no
// moves and keeps no turn timers. Cards are suit * 13 + rank (52, 53 the jokers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
    internal class Game
    {
        public List<int> Stock = new List<int>();      // drawn from the front; the last is the face-up trump
        public List<int>[] Hands;
        public List<int> Beaten = new List<int>();     // attack and defence cards, the latest pair last
        public List<int> Open = new List<int>();       // unbeaten attack cards, the latest last
        public List<int> Discard = new List<int>();
        public List<int> Out = new List<int>();        // seats that went out, in order
        public int Trump;
        public int First;                              // the round's first attacker: the draw starts there
        public int Attacker;
        public int Defender;
        public int Stop;                               // the attacker the rotation stops at
        public bool Taken;
        public string Ticket = string.Empty;
        public int Step = -1;
        public int LastCode;
        public int LastActive;
        public int[] NextMove;
    }

    internal static partial class PhotonGameServer
    {
        public static int? Seed;

        private static string Code(int card)
        {
            return card.ToString("D2");
        }

        private static string Codes(IEnumerable<int> cards)
        {
            return string.Concat(cards.Select(Code));
        }

        // A deck of the room's size, shuffled, no joker as the trump; six cards each; the lowest
        // trump attacks first (seat 0 when no one holds a trump).
        private static void Deal(Room room)
        {
            int n = room.Seats.Length;
            Random random = Seed == null ? new Random() : new Random(Seed.Value + room.Games);
            room.Games++;
            Game g = new Game();
            IEnumerable<int> deck = Enumerable.Range(0, 54).Where(c => room.Cards == 54 || (c < 52 && (room.Cards == 52 || c % 13 >= 4)));
            g.Stock = deck.OrderBy(c => random.Next()).ToList();
            int trumpAt = g.Stock.FindLastIndex(c => c < 52);
            g.Trump = g.Stock[trumpAt];
            g.Stock.RemoveAt(trumpAt);
            g.Stock.Add(g.Trump);
            g.Hands = new List<int>[n];
            for (int i = 0; i < n; i++)
            {
                g.Hands[i] = g.Stock.Take(6).ToList();
                g.Stock.RemoveRange(0, 6);
            }
            int lowest = Enumerable.Range(0, n).SelectMany(i => g.Hands[i].Where(c => c < 52 && c / 13 == g.Trump / 13).Select(c => c % 13 * n + i))
                .DefaultIfEmpty(0).Min();
            g.NextMove = new int[n];
            room.Game = g;
            NewRound(room, lowest % n);
            Broadcast(room, 30, g.Attacker);
        }

        private static void NewRound(Room room, int attacker)
        {
            Game g = room.Game;
            g.First = g.Attacker = g.Stop = attacker;
            g.Defender = NextWithCards(g, attacker);
            g.Taken = false;
        }

        private static int NextWithCards(Game g, int seat)
        {
            do
            {
                seat = (seat + 1) % g.Hands.Length;
            }
            while (g.Hands[seat].Count == 0);
            return seat;
        }

        // The 16-field snapshot of the game for one seat (the fields after the code).
        private static string[] Snapshot(Game g, int seat, int active)
        {
            return new object[] { 1, seat, g.Hands.Length, g.Stock.Count, g.Beaten.Count + g.Open.Count, Codes(g.Hands[seat]),
                g.Trump / 13, Code(g.Trump), active, g.Defender, Codes(g.Beaten), Codes(g.Open),
                string.Concat(g.Hands.Select(h => h.Count.ToString("D2"))), g.Ticket, g.Step }.Select(f => f.ToString()).ToArray();
        }

        private static void Broadcast(Room room, int code, int active)
        {
            Game g = room.Game;
            g.Step++;
            g.LastCode = code;
            g.LastActive = active;
            ForEachInRoom(room, (r, i) => Notify(r, (short)code, Snapshot(g, i, active)));
        }

        // Moves 11-15: "11|card|id", "12|attack|defence|id", "13|id", "14|id", "15|card|mode|id".
        private static void Move(Room room, int seat, short code, string[] args)
        {
            Game g = room.Game;
            g.NextMove[seat] = int.Parse(args[args.Length - 1]) + 1;
            switch (code)
            {
                case 11:
                    int card = int.Parse(args[0]);
                    g.Hands[seat].Remove(card);
                    g.Open.Add(card);
                    g.Attacker = seat;
                    if (!g.Taken)
                    {
                        g.Stop = seat;
                    }
                    Broadcast(room, 31, seat);
                    break;
                case 12:
                    int attack = int.Parse(args[0]);
                    int defence = int.Parse(args[1]);
                    g.Hands[seat].Remove(defence);
                    g.Open.Remove(attack);
                    g.Beaten.Add(attack);
                    g.Beaten.Add(defence);
                    g.Stop = g.Attacker;
                    Broadcast(room, 32, g.Attacker);
                    break;
                case 13:
                    Pass(room, seat);
                    break;
                case 14:
                    g.Taken = true;
                    Broadcast(room, 34, g.Attacker);
                    break;
                case 15:
                    int transfer = int.Parse(args[0]);
                    if (args[1] == "1")
                    {
                        g.Ticket = Code(transfer);
                    }
                    else
                    {
                        g.Hands[seat].Remove(transfer);
                        g.Open.Add(transfer);
                    }
                    g.Attacker = g.Stop = seat;
                    g.Defender = NextWithCards(g, seat);
                    Broadcast(room, 35, seat);
                    g.Ticket = string.Empty;
                    break;
            }
        }

        // The attacker passed: the next one may throw in (37/38 naming them), or, back at the stop
        // player, the round ends: 37 all beaten or 38 taken, then the game's end (50) or the table
        // settled, the hands refilled and a 33 to every seat.
        private static void Pass(Room room, int seat)
        {
            Game g = room.Game;
            int n = g.Hands.Length;
            int next = seat;
            do
            {
                next = (next + 1) % n;
            }
            while (next != g.Stop && (next == g.Defender || g.Hands[next].Count == 0));
            if (next != g.Stop)
            {
                g.Attacker = next;
                Broadcast(room, g.Taken ? 38 : 37, next);
                return;
            }
            Broadcast(room, g.Taken ? 38 : 37, g.Defender);
            bool end = g.Stock.Count == 0 && g.Hands.Count(h => h.Count == 0) >= n - 1;
            (g.Taken ? g.Hands[g.Defender] : g.Discard).AddRange(g.Beaten.Concat(g.Open));
            g.Beaten.Clear();
            g.Open.Clear();
            if (end)
            {
                int loser = Enumerable.Range(0, n).Where(i => g.Hands[i].Count > 0).DefaultIfEmpty(g.Defender).First();
                GameOver(room, loser, 0);
                return;
            }
            // DrawMultiplayer's order: the first attacker, the others from there on, the defender
            // last.
            List<int> order = new List<int>();
            for (int k = 0; k < n; k++)
            {
                if ((g.First + k) % n != g.Defender)
                {
                    order.Add((g.First + k) % n);
                }
            }
            order.Add(g.Defender);
            foreach (int i in order)
            {
                int count = Math.Min(Math.Max(6 - g.Hands[i].Count, 0), g.Stock.Count);
                g.Hands[i].AddRange(g.Stock.Take(count));
                g.Stock.RemoveRange(0, count);
            }
            foreach (int i in Enumerable.Range(0, n).Where(i => g.Stock.Count == 0 && g.Hands[i].Count == 0 && !g.Out.Contains(i)))
            {
                // Out of the game: the bet won is shown (51) and credited now.
                g.Out.Add(i);
                Accounts.Get(room.Seats[i].Uuid).Balance += room.Bet;
                g.Step++;
                ForEachInRoom(room, (r, j) => Notify(r, 51, 1, j, i, room.Bet, n, g.Step));
            }
            NewRound(room, !g.Taken && g.Hands[g.Defender].Count > 0 ? g.Defender : NextWithCards(g, g.Defender));
            Broadcast(room, 33, g.Attacker);
        }

        // 50 to every seat: winner (the first out), loser, reason (0 the game ended, 1 the loser
        // left), coins (the loser pays the bet to each of the others), positions; the coins of those
        // still playing are credited, the ready flags cleared and the room kept for a new game.
        private static void GameOver(Room room, int loser, int reason)
        {
            Game g = room.Game;
            int n = room.Seats.Length;
            int[] coins = Enumerable.Range(0, n).Select(i => i == loser ? -room.Bet * (n - 1) : room.Bet).ToArray();
            for (int i = 0; i < n; i++)
            {
                if (room.Seats[i] != null && !g.Out.Contains(i))
                {
                    Accounts.Get(room.Seats[i].Uuid).Balance += coins[i];
                }
            }
            int winner = g.Out.Concat(Enumerable.Range(0, n)).First(i => i != loser);
            string zeros = string.Join(",", new int[n]);
            g.Step++;
            ForEachInRoom(room, (r, i) => Notify(r, 50, 1, i, winner, loser, reason, string.Join(",", coins), 0, zeros, zeros, g.Step));
            room.Game = null;
            Array.Clear(room.Ready);
        }

        // 21|01|ability: bought from the account's tickets; 22|ability: shown from the record.
        private static void Ability(Session s, Room room, int seat, short code, int ability)
        {
            Game g = room == null ? null : room.Game;
            Account account = Accounts.Get(s.Player.Uuid);
            if (code == 21)
            {
                int cost = ability == 2 ? 2 : 1;
                bool bought = g != null && account.Tickets >= cost && (ability != 2 || g.Stock.Count > 0);
                if (bought)
                {
                    account.Tickets -= cost;
                }
                Answer(s, 21, bought ? 1 : 0, ability, account.Tickets);
                return;
            }
            string cards = g == null ? null
                : ability == 0 ? Codes(g.Discard)
                : ability == 1 ? string.Join(",", Enumerable.Range(0, g.Hands.Length).Select(i => i == seat ? string.Empty : Codes(g.Hands[i])))
                : g.Stock.Count > 0 ? Code(g.Stock[0]) : null;
            Answer(s, 22, cards == null ? 0 : 1, ability, seat, 0, cards ?? string.Empty);
        }
    }
}
