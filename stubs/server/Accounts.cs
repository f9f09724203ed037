// Per-uuid player account (coins, tickets) shared by both sides of the stand-in server.
using System;
using System.Collections.Generic;

namespace StandInServer
{
    public class Account
    {
        public int Balance = 1000;
        public int Tickets;

        // The HTTP backend's part (HttpBackend.cs): who the player is (set by lobby_info), daily
        // bonus streak, medals waiting to be collected (place on the daily/weekly/monthly board),
        // online score (overall and per running day/week/month), items bought for
        // coins, friends (uuids), whether real money was ever paid.
        public bool Known;
        public string Name = string.Empty;
        public int AccType;
        public string AccId = string.Empty;
        public string AvaUrl = string.Empty;
        public int BonusDay;
        public DateTime? LastBonus;
        public int[] Medals = new int[3];
        public string[] MedalPeriods = new string[3];
        public int Score;
        public int[] PeriodScores = new int[3];
        public string[] ScorePeriods = new string[3];
        public HashSet<string> Items = new HashSet<string>();
        public HashSet<string> Friends = new HashSet<string>();
        public bool Paid;
    }

    public static class Accounts
    {
        private static readonly Dictionary<string, Account> all = new Dictionary<string, Account>();

        public static Account Get(string uuid)
        {
            lock (all)
            {
                Account account;
                if (!all.TryGetValue(uuid, out account))
                {
                    account = new Account();
                    all[uuid] = account;
                }
                return account;
            }
        }

        public static List<KeyValuePair<string, Account>> All()
        {
            lock (all)
            {
                return new List<KeyValuePair<string, Account>>(all);
            }
        }
    }
}
