// Per-uuid player account (coins, tickets) shared by both sides of the stand-in server.
using System.Collections.Generic;

namespace StandInServer
{
    public class Account
    {
        public int Balance = 1000;
        public int Tickets;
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
    }
}
