// The op-200 string commands of the Photon game server stand-in: "code|field|..." in, answers in the
// form PhotonMultiplayerController.ServerResponse parses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace StandInServer
{
    internal class Mail
    {
        public int Id;
        public int MsgId;      // 0 system mail, 1 friendship request
        public Player From;
        public Player To;
        public string Title;
        public string Text;
    }

    internal static partial class PhotonGameServer
    {
        private static readonly List<Mail> mails = new List<Mail>();
        private static int lastMail;
        private static int lastRoom;

        private static void Command(Session s, short code, string[] args)
        {
            Player me = s.Player;
            Room room = s.Room;
            int seat = room == null ? -1 : Array.IndexOf(room.Sessions, s);
            switch (code)
            {
                case 0:
                    ServerConnect(me, args);
                    Answer(s, 0, 1, me.Id);
                    break;
                case 1:
                    Answer(s, 1, 1, "room" + (++lastRoom), address, Application);
                    break;
                case 3:
                    Leave(s);
                    break;
                case 4:
                    // Back in the room: in a running game the seat's snapshot of the last step
                    // comes first, then the id its next move takes.
                    bool seated = room != null && room.Id == args[0];
                    Game game = seated ? room.Game : null;
                    if (game != null)
                    {
                        Notify(s, (short)game.LastCode, Snapshot(game, seat, game.LastActive));
                    }
                    Answer(s, 4, seated ? 1 : 0, game == null ? 0 : game.NextMove[seat]);
                    break;
                case 6:
                    Account account = Accounts.Get(me.Uuid);
                    Answer(s, 6, 1, ListRooms(args), account.Balance, account.Tickets);
                    break;
                case 9:
                    Ready(s, room, seat);
                    break;
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                    if (room != null && room.Game != null)
                    {
                        Move(room, seat, code, args);
                    }
                    break;
                case 21:
                case 22:
                    Ability(s, room, seat, code, int.Parse(args[args.Length - 1]));
                    break;
                case 80:
                case 82:
                case 111:
                    if (room != null)
                    {
                        short passed = (short)(code == 80 ? 81 : code == 82 ? 83 : 121);
                        string said = string.Join(" ", args);
                        ForEachInRoom(room, (r, i) => Notify(r, passed, 1, i, seat, said));
                    }
                    break;
                case 132:
                    Answer(s, 132, 1, MailJson(me));
                    break;
                case 133:
                    mails.RemoveAll(m => m.MsgId == 0 && m.To == me && args.Contains(m.Id.ToString()));
                    Answer(s, 133, 1);
                    break;
                case 134:
                    Answer(s, 134, AnswerFriendship(me, int.Parse(args[0]), int.Parse(args[1])));
                    break;
                case 135:
                    AskFriendship(s, room, int.Parse(args[0]));
                    break;
                case 136:
                    Player other = players.Values.FirstOrDefault(p => p.Id == int.Parse(args[0]));
                    if (args[1] == "2")
                    {
                        me.Blocked.Remove(other == null ? -1 : other.Id);
                    }
                    else if (other != null)
                    {
                        me.Friends.Remove(other.Id);
                        other.Friends.Remove(me.Id);
                    }
                    Answer(s, 136, other == null ? 0 : 1, args[1]);
                    break;
                case 137:
                    // From a friends' room: invites a friend who is online and not seated in a game;
                    // the invitation itself goes by push, which is not rebuilt.
                    Player invited = players.Values.FirstOrDefault(p => p.Id == int.Parse(args[0]));
                    bool free = room != null && invited != null && me.Friends.Contains(invited.Id) && invited.Connections > 0
                        && !rooms.Values.Any(r => r.Seats.Contains(invited));
                    Answer(s, 137, free ? 1 : 0, args[0], args[1]);
                    break;
                case 140:
                    Answer(s, 140, 1, FriendsJson(me));
                    break;
                default:
                    Console.WriteLine("photon: command " + code + " is not served");
                    break;
            }
        }

        // Fields: device id, name, version, "01", score, auth type, user id, avatar, device model
        // (the client drops empty fields, so the avatar is only known when all nine are there).
        private static void ServerConnect(Player me, string[] args)
        {
            if (args.Length > 1)
            {
                me.Name = args[1];
            }
            me.Avatar = args.Length >= 9 ? args[7] : string.Empty;
            if (!me.Welcomed)
            {
                me.Welcomed = true;
                mails.Add(new Mail { Id = ++lastMail, MsgId = 0, To = me, Title = "Welcome", Text = "Welcome to online games, " + me.Name + "!" });
            }
        }

        // Filter fields: game id, seats "2,3,4", bets "25,50", game type ("00" any), card counts
        // run together ("365254"), throw-in ("00" any). Rooms of friends and closed rooms are not listed.
        private static string ListRooms(string[] f)
        {
            foreach (Room gone in rooms.Values.Where(r => DateTime.UtcNow - r.EmptySince > TimeSpan.FromSeconds(30)).ToList())
            {
                rooms.Remove(gone.Id);
            }
            bool filtered = f.Length >= 6;
            List<string> items = new List<string>();
            foreach (Room room in rooms.Values)
            {
                if (room.FriendGame || room.Closed)
                {
                    continue;
                }
                if (filtered && !(f[1].Split(',').Contains(room.Seats.Length.ToString())
                    && f[2].Split(',').Contains(room.Bet.ToString())
                    && (f[3] == "00" || f[3] == room.GameType)
                    && f[4].Contains(room.Cards.ToString())
                    && (f[5] == "00" || f[5] == room.Throw)))
                {
                    continue;
                }
                string names = string.Join(" ", room.Seats.Where(p => p != null).Select(p => Clean(p.Name)));
                items.Add(string.Join(":", room.Id, names, room.Seats.Length, room.Bet, room.GameType, room.Cards,
                    room.Throw, room.Count, room.Pass, address, Application));
            }
            return string.Join(",", items);
        }

        // Answers 9 to the player, 60 (one flag per seat) to the room; once all are ready the room
        // closes and the game is dealt.
        private static void Ready(Session s, Room room, int seat)
        {
            if (room == null)
            {
                Answer(s, 9, 0);
                return;
            }
            room.Ready[seat] = true;
            Answer(s, 9, 1);
            string flags = ReadyFlags(room);
            ForEachInRoom(room, (r, i) => Notify(r, 60, 1, i, flags));
            if (room.Ready.All(r => r) && room.Game == null)
            {
                room.Closed = true;
                Deal(room);
            }
        }

        // From a game: asks the player on that seat for friendship (a request mail to both).
        private static void AskFriendship(Session s, Room room, int seat)
        {
            Player me = s.Player;
            Player other = room != null && seat >= 0 && seat < room.Seats.Length ? room.Seats[seat] : null;
            if (other == null || other == me || other.Blocked.Contains(me.Id))
            {
                Answer(s, 135, 0);
                return;
            }
            bool friends = me.Friends.Contains(other.Id);
            bool asked = mails.Any(m => m.MsgId == 1 && ((m.From == me && m.To == other) || (m.From == other && m.To == me)));
            if (!friends && !asked)
            {
                mails.Add(new Mail { Id = ++lastMail, MsgId = 1, From = me, To = other });
            }
            Answer(s, 135, 1, seat, friends ? 1 : 0);
        }

        // action: 1 confirm, 0 reject, 2 block, 3 cancel (own request).
        private static object[] AnswerFriendship(Player me, int id, int action)
        {
            Mail mail = mails.FirstOrDefault(m => m.Id == id && m.MsgId == 1 && (m.To == me || m.From == me));
            if (mail == null)
            {
                return new object[] { 0 };
            }
            mails.Remove(mail);
            if (action == 1 && mail.To == me)
            {
                me.Friends.Add(mail.From.Id);
                mail.From.Friends.Add(me.Id);
            }
            if (action == 2 && mail.To == me)
            {
                me.Blocked.Add(mail.From.Id);
            }
            return new object[] { 1, action };
        }

        private static string MailJson(Player me)
        {
            List<object> list = new List<object>();
            foreach (Mail m in mails)
            {
                if (m.MsgId == 0 && m.To == me)
                {
                    list.Add(new Dictionary<string, object> { { "id", m.Id }, { "msg_id", 0 }, { "title", m.Title }, { "text", m.Text },
                        { "banner", string.Empty }, { "action", 0 }, { "action_data", string.Empty } });
                }
                else if (m.MsgId == 1 && (m.To == me || m.From == me))
                {
                    Player other = m.To == me ? m.From : m.To;
                    list.Add(new Dictionary<string, object> { { "id", m.Id }, { "msg_id", 1 }, { "username", other.Name },
                        { "avatar", other.Avatar }, { "self", m.From == me } });
                }
            }
            return Json(new Dictionary<string, object> { { "mails", list } });
        }

        // The mail held for the player with this uuid (system mail and friendship requests to them).
        public static int MailWaiting(string uuid)
        {
            lock (gate)
            {
                return mails.Count(m => m.To.Uuid == uuid);
            }
        }

        // status 0 online, 1 in a room (GameFriend, FriendToInvate).
        private static string FriendsJson(Player me)
        {
            List<object> online = new List<object>();
            List<object> offline = new List<object>();
            List<object> ignore = new List<object>();
            foreach (Player p in players.Values)
            {
                Dictionary<string, object> item = new Dictionary<string, object> { { "id", p.Id }, { "username", p.Name }, { "avatar", p.Avatar } };
                if (me.Blocked.Contains(p.Id))
                {
                    ignore.Add(item);
                }
                else if (me.Friends.Contains(p.Id) && p.Connections > 0)
                {
                    bool playing = rooms.Values.Any(r => r.Sessions.Any(x => x != null && x.Player == p));
                    item["status"] = playing ? 1 : 0;
                    online.Add(item);
                }
                else if (me.Friends.Contains(p.Id))
                {
                    offline.Add(item);
                }
            }
            return Json(new Dictionary<string, object> { { "friends_online", online }, { "friends_offline", offline }, { "ignore", ignore } });
        }

        private static string Json(object value)
        {
            // The answer travels as one '|'-separated field.
            return JsonSerializer.Serialize(value).Replace("|", "\\u007c");
        }
    }
}
