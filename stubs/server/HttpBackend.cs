// Stand-in for the game's HTTP backend (billing, friends import, feedback, store, leaderboards), on
// 127.0.0.1 only. Replies have the shape the client parses and are built from the request and the
// per-uuid Account (Accounts.cs): balance, tickets, bonus day, medals, scores, items; the new mail
// count is the mail the game server holds for the player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StandInServer
{
    public static class HttpBackend
    {
        // Daily bonus per streak day; the client shows the same table (DailyBonusLogic.rewards).
        private static readonly int[] BonusRewards = { 25, 50, 75, 100, 150, 200, 250 };
        // Medal rewards per board (daily, weekly, monthly) for places 1..3.
        private static readonly int[,] MedalRewards = { { 300, 200, 100 }, { 1000, 600, 300 }, { 3000, 2000, 1000 } };
        // Prices in coins of the items sold for coins.
        private static readonly Dictionary<string, int> Prices = new Dictionary<string, int>
        {
            { "ru.evrevex.durak.rococo", 2000 }, { "ru.evrevex.durak", 2000 }, { "ru.evrevex.durak.ezsee", 2000 },
            { "ru.evrevex.durak.lubochnie", 2000 }, { "ru.evrevex.durak.historical", 2000 },
            { "ru.evrevex.durak.artdecogreen_bg", 2000 }, { "ru.evrevex.durak.peartdown_bg", 2000 },
            { "ru.evrevex.durak.wood_bg", 2000 }, { "ru.evrevex.durak.paisley_bg", 2000 }, { "ru.evrevex.durak.bluevelvet_bg", 2000 },
            { "ru.evrevex.durak.standart1_msg", 2000 }, { "ru.evrevex.durak.standart2_msg", 2000 },
            { "ru.evrevex.durak.motivation_msg", 2000 }, { "ru.evrevex.durak.encourage_msg", 2000 },
            { "ru.evrevex.durak.vainglory_msg", 2000 }, { "ru.evrevex.durak.aggression_msg", 2000 },
            { "ru.evrevex.durak.feelinggood_msg", 2000 },
            { "ru.evrevex.durak.moviewqoutes1_msg", 5000 }, { "ru.evrevex.durak.moviewqoutes2_msg", 5000 },
        };
        private static readonly object gate = new object();
        private static readonly HashSet<string> usedReceipts = new HashSet<string>();
        private static readonly List<string> feedback = new List<string>();
        private static string salt;
        private static int feedbackPort;

        public static void Start(int infoPort, int feedbackPortNumber, string signatureSalt)
        {
            salt = signatureSalt;
            feedbackPort = feedbackPortNumber;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + infoPort + "/");
            listener.Prefixes.Add("http://127.0.0.1:" + feedbackPort + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    _ = Task.Run(() => Serve(context));
                }
            });
        }

        private static void Serve(HttpListenerContext context)
        {
            int status = 200;
            JsonObject reply;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                bool onFeedbackPort = context.Request.LocalEndPoint.Port == feedbackPort;
                if (context.Request.HttpMethod == "GET" && path == "/lb/durak/" && !onFeedbackPort)
                {
                    reply = Leaderboard(context.Request.RawUrl, ref status);
                }
                else if (context.Request.HttpMethod != "POST" || onFeedbackPort != (path == "/feedback/new/durak/"))
                {
                    status = 404;
                    reply = new JsonObject { ["error"] = "not found" };
                }
                else
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    JsonObject request = JsonNode.Parse(body) as JsonObject;
                    if (request == null || Text(request, "uuid").Length == 0)
                    {
                        status = 400;
                        reply = new JsonObject { ["error"] = "bad request" };
                    }
                    else
                    {
                        lock (gate)
                        {
                            reply = Post(path, request, Accounts.Get(Text(request, "uuid")));
                        }
                        if (reply == null)
                        {
                            status = 404;
                            reply = new JsonObject { ["error"] = "not found" };
                        }
                    }
                }
            }
            catch (Exception e)
            {
                status = 400;
                reply = new JsonObject { ["error"] = e.Message };
            }
            byte[] data = Encoding.UTF8.GetBytes(reply.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        private static JsonObject Post(string path, JsonObject request, Account account)
        {
            string cmd = Text(request, "cmd");
            switch (path)
            {
                case "/billing/durak/":
                    switch (cmd)
                    {
                        case "init": return Init(request, account);
                        case "get_bonus": return GetBonus(account);
                        case "get_medal_rewards": return GetMedalRewards(account);
                        case "unbind":
                            account.AccType = 0;
                            account.AccId = string.Empty;
                            account.AvaUrl = string.Empty;
                            return new JsonObject { ["cmd"] = cmd, ["status"] = "OK" };
                    }
                    return new JsonObject { ["cmd"] = cmd, ["error"] = "unknown command" };
                case "/friends/durak/":
                    return Import(request, account);
                case "/feedback/new/durak/":
                    return Feedback(request, account);
                case "/store/buy/":
                    return Buy(request, account);
                case "/store/receipt/":
                    return Receipt(request, account);
                case "/store/restore/":
                    return Restore(account);
                case "/store/restore_receipts/":
                    return RestoreReceipts(request, account);
            }
            return null;
        }

        // lobby_info: records who the player is and their online score, then tells the lobby what
        // is waiting (daily bonus, medals, new mail).
        private static JsonObject Init(JsonObject request, Account account)
        {
            account.Known = true;
            string name = Text(request, "username");
            if (name.Length > 0)
            {
                account.Name = name;
            }
            else if (account.Name.Length == 0)
            {
                account.Name = "Player " + Text(request, "uuid").Substring(0, Math.Min(5, Text(request, "uuid").Length));
            }
            account.AccType = Number(request, "acc_type");
            account.AccId = Text(request, "acc_id");
            account.AvaUrl = Text(request, "ava_url");
            int score = Number(request, "score");
            if (score > account.Score)
            {
                AddScore(account, score - account.Score);
            }
            AwardMedals(account);

            DateTime today = DateTime.UtcNow.Date;
            bool medals = account.Medals.Any(m => m > 0);
            JsonObject reply = new JsonObject
            {
                ["cmd"] = "init",
                ["status"] = "OK",
                ["balance"] = account.Balance,
                ["s_balance"] = account.Tickets,
                ["username"] = account.Name,
                ["daily_bonus"] = account.LastBonus != today,
                ["daily_bonus_level"] = BonusLevel(account, today),
                ["new_medals"] = medals,
                ["medals"] = new JsonArray(account.Medals.Select(m => (JsonNode)m).ToArray()),
                ["medals_reward"] = MedalReward(account),
                ["medal_score"] = account.Score,
                ["new_mail"] = PhotonGameServer.MailWaiting(Text(request, "uuid")),
            };
            return reply;
        }

        private static int BonusLevel(Account account, DateTime today)
        {
            // A streak goes on only when the last bonus was taken yesterday.
            return account.LastBonus == today.AddDays(-1) ? Math.Min(account.BonusDay + 1, BonusRewards.Length - 1) : 0;
        }

        // The reply carries the balance with the day's bonus in it, as the medals reply does.
        private static JsonObject GetBonus(Account account)
        {
            DateTime today = DateTime.UtcNow.Date;
            if (account.LastBonus == today)
            {
                return new JsonObject { ["cmd"] = "get_bonus", ["status"] = "ERR", ["error"] = "bonus already collected today" };
            }
            int day = BonusLevel(account, today);
            account.Balance += BonusRewards[day];
            account.BonusDay = day;
            account.LastBonus = today;
            return new JsonObject { ["cmd"] = "get_bonus", ["status"] = "OK", ["balance"] = account.Balance, ["day"] = day, ["reward"] = BonusRewards[day] };
        }

        private static JsonObject GetMedalRewards(Account account)
        {
            int reward = MedalReward(account);
            if (reward == 0)
            {
                return new JsonObject { ["cmd"] = "get_medal_rewards", ["status"] = "ERR", ["error"] = "no medals to collect" };
            }
            account.Balance += reward;
            account.Tickets += account.Medals.Count(m => m > 0);
            account.Medals = new int[3];
            return new JsonObject { ["cmd"] = "get_medal_rewards", ["status"] = "OK", ["balance"] = account.Balance, ["s_balance"] = account.Tickets, ["reward"] = reward };
        }

        private static int MedalReward(Account account)
        {
            int reward = 0;
            for (int board = 0; board < 3; board++)
            {
                if (account.Medals[board] > 0)
                {
                    reward += MedalRewards[board, account.Medals[board] - 1];
                }
            }
            return reward;
        }

        // Score boards: overall, then the running day, week and month.
        private static string[] PeriodKeys()
        {
            DateTime now = DateTime.UtcNow;
            return new[] { now.ToString("yyyy-MM-dd"), ISOWeek.GetYear(now) + "-W" + ISOWeek.GetWeekOfYear(now), now.ToString("yyyy-MM") };
        }

        private static void AddScore(Account account, int delta)
        {
            string[] keys = PeriodKeys();
            account.Score += delta;
            for (int i = 0; i < 3; i++)
            {
                if (account.ScorePeriods[i] != keys[i])
                {
                    account.ScorePeriods[i] = keys[i];
                    account.PeriodScores[i] = 0;
                }
                account.PeriodScores[i] += delta;
            }
        }

        private static int BoardScore(Account account, int board, string[] keys)
        {
            // board 0 is overall, 1..3 the day, week and month.
            if (board == 0)
            {
                return account.Score;
            }
            return account.ScorePeriods[board - 1] == keys[board - 1] ? account.PeriodScores[board - 1] : 0;
        }

        private static List<KeyValuePair<string, Account>> Ranking(int board)
        {
            string[] keys = PeriodKeys();
            return Accounts.All().Where(a => a.Value.Known)
                .OrderByDescending(a => BoardScore(a.Value, board, keys)).ThenBy(a => a.Key, StringComparer.Ordinal).ToList();
        }

        // A player placed 1..3 with a score on the running day, week or month gets that board's medal
        // once per period; it waits until collected.
        private static void AwardMedals(Account account)
        {
            string[] keys = PeriodKeys();
            for (int i = 0; i < 3; i++)
            {
                if (account.MedalPeriods[i] == keys[i] || BoardScore(account, i + 1, keys) == 0)
                {
                    continue;
                }
                int place = Ranking(i + 1).FindIndex(a => a.Value == account) + 1;
                if (place >= 1 && place <= 3)
                {
                    account.Medals[i] = place;
                    account.MedalPeriods[i] = keys[i];
                }
            }
        }

        // GET /lb/durak/?cmd=..&uuid=..&count=..&sig=md5(sorted "k=v" parts joined + salt), as
        // AFJsonRpc signs it.
        private static JsonObject Leaderboard(string rawUrl, ref int status)
        {
            string query = rawUrl.Substring(rawUrl.IndexOf('?') + 1);
            int at = query.LastIndexOf("&sig=", StringComparison.Ordinal);
            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (string part in query.Split('&'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0)
                {
                    args[part.Substring(0, eq)] = Uri.UnescapeDataString(part.Substring(eq + 1));
                }
            }
            string cmd;
            args.TryGetValue("cmd", out cmd);
            string[] signed = at < 0 ? new string[0] : query.Substring(0, at).Split('&');
            Array.Sort(signed);
            if (at < 0 || Md5(string.Join(string.Empty, signed) + salt) != query.Substring(at + 5))
            {
                status = 403;
                return new JsonObject { ["cmd"] = cmd, ["status"] = "ERR", ["error"] = "bad signature" };
            }
            int board = Array.IndexOf(new[] { "get_around", "get_daily", "get_weekly", "get_monthly" }, cmd);
            string uuid;
            args.TryGetValue("uuid", out uuid);
            int count;
            string countText;
            if (board < 0 || uuid == null || !args.TryGetValue("count", out countText) || !int.TryParse(countText, out count) || count < 1)
            {
                status = 400;
                return new JsonObject { ["cmd"] = cmd, ["status"] = "ERR", ["error"] = "bad request" };
            }
            lock (gate)
            {
                List<KeyValuePair<string, Account>> ranking = Ranking(board);
                int me = ranking.FindIndex(a => a.Key == uuid);
                if (me < 0)
                {
                    return new JsonObject { ["cmd"] = cmd, ["status"] = "ERR", ["error"] = "device not found" };
                }
                string[] keys = PeriodKeys();
                Func<int, JsonNode> row = i => new JsonObject
                {
                    ["username"] = ranking[i].Value.Name,
                    ["score"] = BoardScore(ranking[i].Value, board, keys),
                    ["rank"] = i + 1,
                    ["avatar"] = ranking[i].Value.AvaUrl,
                };
                int from = Math.Max(0, Math.Min(me - count / 2, ranking.Count - count));
                int to = Math.Min(ranking.Count, from + count);
                return new JsonObject
                {
                    ["cmd"] = cmd,
                    ["status"] = "OK",
                    ["player"] = row(me),
                    ["top"] = new JsonArray(Enumerable.Range(0, Math.Min(3, ranking.Count)).Select(row).ToArray()),
                    ["scores"] = new JsonArray(Enumerable.Range(from, to - from).Select(row).ToArray()),
                };
            }
        }

        // Friends import: the ids are the player's friends on the social network they signed in
        // with; each one that plays here (same network and id) becomes a friend.
        private static JsonObject Import(JsonObject request, Account account)
        {
            if (!account.Known)
            {
                return new JsonObject { ["cmd"] = "import", ["status"] = "ERR", ["msg"] = "device not found" };
            }
            int type = Number(request, "type");
            HashSet<string> ids = new HashSet<string>(Strings(request["ids"]));
            int count = 0;
            foreach (KeyValuePair<string, Account> other in Accounts.All())
            {
                if (other.Value != account && other.Value.Known && other.Value.AccType == type && ids.Contains(other.Value.AccId)
                    && account.Friends.Add(other.Key))
                {
                    other.Value.Friends.Add(Text(request, "uuid"));
                    count++;
                }
            }
            return new JsonObject { ["cmd"] = "import", ["status"] = "OK", ["count"] = count };
        }

        private static JsonObject Feedback(JsonObject request, Account account)
        {
            string text = Text(request, "text");
            if (text.Trim().Length == 0)
            {
                return new JsonObject { ["cmd"] = "feedback", ["status"] = "ERR" };
            }
            feedback.Add(Text(request, "uuid") + " " + Text(request, "username") + " [" + Text(request, "title") + "] " + text);
            Console.WriteLine("feedback #" + feedback.Count + " from " + Text(request, "uuid"));
            return new JsonObject { ["cmd"] = "feedback", ["status"] = "OK", ["id"] = feedback.Count };
        }

        private static JsonObject Buy(JsonObject request, Account account)
        {
            if (!account.Known)
            {
                return new JsonObject { ["cmd"] = "buy", ["status"] = "ERR", ["msg"] = "device not found" };
            }
            string item = Text(request, "productId");
            int price;
            string error = null;
            if (!Prices.TryGetValue(item, out price))
            {
                error = "unknown item";
            }
            else if (account.Items.Contains(item))
            {
                error = "item already purchased";
            }
            else if (account.Balance < price)
            {
                error = "not enough coins";
            }
            if (error != null)
            {
                return new JsonObject { ["cmd"] = "buy", ["status"] = "ERR", ["msg"] = error, ["balance"] = account.Balance };
            }
            account.Balance -= price;
            account.Items.Add(item);
            return new JsonObject { ["cmd"] = "buy", ["status"] = "OK", ["balance"] = account.Balance, ["item"] = item };
        }

        private static JsonObject Restore(Account account)
        {
            if (!account.Known)
            {
                return new JsonObject { ["cmd"] = "restore", ["status"] = "ERR", ["msg"] = "device not found" };
            }
            return new JsonObject
            {
                ["cmd"] = "restore",
                ["status"] = "OK",
                ["balance"] = account.Balance,
                ["items"] = new JsonArray(account.Items.OrderBy(i => i, StringComparer.Ordinal).Select(i => (JsonNode)i).ToArray()),
                // Ads stay on until the player has paid real money once.
                ["ad"] = !account.Paid,
            };
        }

        // A store receipt (the store's purchase JSON, or Unibill's {"json": "..."} wrapping it):
        // each order is credited once, coins or tickets by the pack its productId names.
        private static JsonObject Receipt(JsonObject request, Account account)
        {
            JsonNode receipt = request["receipt"];
            string error = Credit(receipt == null ? null : receipt.ToJsonString(), account);
            if (error != null)
            {
                return new JsonObject { ["cmd"] = "receipt", ["status"] = "ERR", ["msg"] = error, ["balance"] = account.Balance };
            }
            return new JsonObject { ["cmd"] = "receipt", ["status"] = "OK", ["balance"] = account.Balance, ["s_balance"] = account.Tickets };
        }

        private static JsonObject RestoreReceipts(JsonObject request, Account account)
        {
            int credited = 0;
            foreach (string receipt in Strings(request["receipts"]))
            {
                if (Credit(receipt, account) == null)
                {
                    credited++;
                }
            }
            return new JsonObject { ["cmd"] = "restore_receipts", ["status"] = "OK", ["balance"] = account.Balance, ["s_balance"] = account.Tickets, ["count"] = credited };
        }

        private static string Credit(string receiptText, Account account)
        {
            JsonObject receipt = null;
            try
            {
                receipt = JsonNode.Parse(receiptText ?? string.Empty) as JsonObject;
                if (receipt != null && receipt["json"] is JsonValue)
                {
                    receipt = JsonNode.Parse(Text(receipt, "json")) as JsonObject;
                }
            }
            catch (Exception)
            {
            }
            if (receipt == null)
            {
                return "bad receipt";
            }
            string product = Text(receipt, "productId");
            System.Text.RegularExpressions.Match pack = System.Text.RegularExpressions.Regex.Match(product, @"^ru\.evrevex\.(?:mac\.)?durak\.(\d+)(coins|tickets)$");
            if (!pack.Success)
            {
                return "unknown product";
            }
            string order = Text(receipt, "orderId") + "/" + Text(receipt, "purchaseToken");
            if (order == "/" || !usedReceipts.Add(order))
            {
                return "receipt already used";
            }
            int amount = int.Parse(pack.Groups[1].Value);
            if (pack.Groups[2].Value == "coins")
            {
                account.Balance += amount;
            }
            else
            {
                account.Tickets += amount;
            }
            account.Paid = true;
            return null;
        }

        private static string Text(JsonObject o, string key)
        {
            JsonNode n = o[key];
            return n == null ? string.Empty : n is JsonValue && n.GetValueKind() == System.Text.Json.JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
        }

        private static int Number(JsonObject o, string key)
        {
            int value;
            return int.TryParse(Text(o, key), out value) ? value : 0;
        }

        private static IEnumerable<string> Strings(JsonNode node)
        {
            JsonArray array = node as JsonArray;
            return array == null ? new string[0] : array.Select(n => n is JsonValue && n.GetValueKind() == System.Text.Json.JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString()).ToArray();
        }

        private static string Md5(string text)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
