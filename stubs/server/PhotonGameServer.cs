// Stand-in of the Photon game server: one TCP port on 127.0.0.1 serving the master and the game
// rooms. It answers authorisation (230), ping (249), create room (227) and join room (226), and the
// op-200 string commands (PhotonCommands.cs) and the online game (PhotonGame.cs). Players, rooms,
// seats, games, mail and friends live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

namespace StandInServer
{
    internal class Player
    {
        public int Id;
        public string Uuid;
        public string Name = string.Empty;
        public string Avatar = string.Empty;
        public int Connections;
        public bool Welcomed;
        public readonly HashSet<int> Friends = new HashSet<int>();
        public readonly HashSet<int> Blocked = new HashSet<int>();
    }

    internal class Room
    {
        public string Id;
        public int Bet;
        public string GameType;
        public int Cards;
        public string Throw;
        public string Pass;
        public bool FriendGame;
        public bool Closed;
        public Player[] Seats;
        public Session[] Sessions;
        public bool[] Ready;
        public Game Game;
        public int Games;
        public DateTime EmptySince = DateTime.MaxValue;

        public int Count
        {
            get { return Seats.Count(p => p != null); }
        }
    }

    internal class Session
    {
        private readonly Stream stream;
        public Player Player;
        public Room Room;

        public Session(Stream stream)
        {
            this.stream = stream;
        }

        public void Send(Message message)
        {
            lock (this)
            {
                try
                {
                    Protocol.Write(stream, message);
                }
                catch (Exception)
                {
                    // The reading side notices the closed connection.
                }
            }
        }
    }

    internal static partial class PhotonGameServer
    {
        // Photon's return codes that CustomServer/Client maps.
        private const short GameDoesNotExist = 32758;
        private const short GameFull = 32765;
        private const short GameClosed = 32764;
        private const short GameIdAlreadyExists = 32766;
        private const short NotAllowed = -3;
        private const string Application = "Game";

        private static readonly object gate = new object();
        private static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        private static string address;

        public static void Start(int port, string host)
        {
            address = host + ":" + port;
            // The listener binds only the loopback address, so only clients on the same machine
            // can connect, unlike a Photon server, which takes connections from other machines.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread reader = new Thread(() => Serve(client));
                    reader.IsBackground = true;
                    reader.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        private static void Serve(TcpClient client)
        {
            Session session = null;
            try
            {
                client.NoDelay = true;
                session = new Session(client.GetStream());
                Message request;
                while ((request = Protocol.Read(client.GetStream())) != null)
                {
                    lock (gate)
                    {
                        try
                        {
                            Handle(session, request);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("photon: operation " + request.Code + " failed: " + e);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The client went away: reset, or closed before its first frame.
            }
            client.Close();
            if (session == null)
            {
                return;
            }
            lock (gate)
            {
                Closed(session);
            }
        }

        private static void Handle(Session s, Message request)
        {
            Dictionary<byte, object> p = request.Parameters;
            if (request.Code != 230 && s.Player == null)
            {
                Reply(s, request.Code, NotAllowed);
                return;
            }
            switch (request.Code)
            {
                case 230:
                    Authorise(s, (string)p[225]);
                    Reply(s, 230, 0);
                    break;
                case 249:
                    Reply(s, 249, 0);
                    break;
                case 227:
                    CreateRoom(s, (string)p[255], (Hashtable)p[248]);
                    break;
                case 226:
                    JoinRoom(s, (string)p[255], (int)p[254] - 1);
                    break;
                case 200:
                    string[] args = (string[])p[202];
                    Console.WriteLine("photon: " + s.Player.Id + " sends " + p[201] + "|" + string.Join("|", args));
                    Command(s, (short)p[201], args);
                    break;
                default:
                    Reply(s, request.Code, NotAllowed);
                    break;
            }
        }

        private static void Authorise(Session s, string uuid)
        {
            Player player;
            if (!players.TryGetValue(uuid, out player))
            {
                player = new Player();
                player.Id = players.Count + 1;
                player.Uuid = uuid;
                players[uuid] = player;
            }
            if (s.Player == null)
            {
                player.Connections++;
            }
            s.Player = player;
        }

        // parameters: "args" {game type, cards, throw-in}, "bet", "pass", "friend_game", (byte)255 seats.
        private static void CreateRoom(Session s, string id, Hashtable parameters)
        {
            if (rooms.ContainsKey(id))
            {
                Reply(s, 227, GameIdAlreadyExists);
                return;
            }
            string[] game = (string[])parameters["args"];
            int seats = (byte)parameters[(byte)255];
            Room room = new Room();
            room.Id = id;
            room.GameType = game[0];
            room.Cards = int.Parse(game[1]);
            room.Throw = game[2];
            room.Bet = int.Parse((string)parameters["bet"]);
            room.Pass = (string)parameters["pass"];
            room.FriendGame = (string)parameters["friend_game"] == "1";
            room.Seats = new Player[seats];
            room.Sessions = new Session[seats];
            room.Ready = new bool[seats];
            rooms[id] = room;
            Reply(s, 227, 0);
            TakeSeat(s, room, 0);
        }

        // wanted is the seat the client asks for, or -1 for any free one; a player keeps their seat.
        private static void JoinRoom(Session s, string id, int wanted)
        {
            Room room;
            if (!rooms.TryGetValue(id, out room))
            {
                Reply(s, 226, GameDoesNotExist);
                return;
            }
            int seat = Array.IndexOf(room.Seats, s.Player);
            if (seat < 0)
            {
                if (room.Closed)
                {
                    Reply(s, 226, GameClosed);
                    return;
                }
                bool free = wanted >= 0 && wanted < room.Seats.Length && room.Seats[wanted] == null;
                seat = free ? wanted : Array.IndexOf(room.Seats, null);
                if (seat < 0)
                {
                    Reply(s, 226, GameFull);
                    return;
                }
            }
            Reply(s, 226, 0);
            TakeSeat(s, room, seat);
        }

        // Seats the player and tells the room (52); a full room starts the ready check (57).
        private static void TakeSeat(Session s, Room room, int seat)
        {
            bool wasFull = room.Count == room.Seats.Length;
            room.Seats[seat] = s.Player;
            room.Sessions[seat] = s;
            room.EmptySince = DateTime.MaxValue;
            s.Room = room;
            if (room.Game != null)
            {
                // Back in a running game: command 4 gives the table as it stands.
                return;
            }
            string names = string.Join(",", room.Seats.Select(p => p == null ? string.Empty : Clean(p.Name)));
            string avatars = string.Join(",", room.Seats.Select(p => p == null ? string.Empty : p.Avatar.Replace(",", "%2C")));
            ForEachInRoom(room, (r, i) => Notify(r, 52, 1, room.Count, room.Seats.Length, i, names, avatars, seat));
            if (room.Count < room.Seats.Length)
            {
                return;
            }
            if (!wasFull)
            {
                ForEachInRoom(room, (r, i) => Notify(r, 57, 1, i, 0));
                return;
            }
            // Back after a lost connection: the ready check as it stands.
            Notify(s, 57, 1, seat, 0);
            Notify(s, 60, 1, seat, ReadyFlags(room));
        }

        // Leaving on purpose (command 3) frees the seat, opens the room again and tells the others
        // (53); a player who still plays loses a running game, which ends for the others (50).
        private static void Leave(Session s)
        {
            Room room = s.Room;
            if (room == null)
            {
                return;
            }
            int seat = Array.IndexOf(room.Sessions, s);
            if (room.Game != null && !room.Game.Out.Contains(seat))
            {
                room.Sessions[seat] = null;
                GameOver(room, seat, 1);
            }
            room.Closed = room.Game != null;
            room.Seats[seat] = null;
            room.Sessions[seat] = null;
            s.Room = null;
            Array.Clear(room.Ready);
            if (room.Count == 0)
            {
                rooms.Remove(room.Id);
                return;
            }
            ForEachInRoom(room, (r, i) => Notify(r, 53, 1, i, seat, room.Seats.Length, room.Count));
        }

        // A lost connection keeps the seat, so the player can come back (226 with the same uuid).
        private static void Closed(Session s)
        {
            if (s.Player != null)
            {
                s.Player.Connections--;
            }
            Room room = s.Room;
            if (room == null)
            {
                return;
            }
            int seat = Array.IndexOf(room.Sessions, s);
            if (seat >= 0)
            {
                room.Sessions[seat] = null;
            }
            if (room.Sessions.All(r => r == null))
            {
                room.EmptySince = DateTime.UtcNow;
            }
        }

        private static void ForEachInRoom(Room room, Action<Session, int> action)
        {
            for (int i = 0; i < room.Sessions.Length; i++)
            {
                if (room.Sessions[i] != null)
                {
                    action(room.Sessions[i], i);
                }
            }
        }

        private static string ReadyFlags(Room room)
        {
            return string.Concat(room.Ready.Select(r => r ? "1" : "0"));
        }

        // Names go into '|', ',' and ':' separated lists.
        private static string Clean(string text)
        {
            return text.Replace("|", " ").Replace(",", " ").Replace(":", " ");
        }

        private static void Reply(Session s, byte code, short returnCode)
        {
            Message response = new Message();
            response.Kind = MessageKind.Response;
            response.Code = code;
            response.ReturnCode = returnCode;
            response.DebugMessage = returnCode == 0 ? string.Empty : "refused";
            s.Send(response);
        }

        // The answer to the sender's op-200 command: key 201 the command, key 202 the fields.
        private static void Answer(Session s, short command, params object[] fields)
        {
            Send(s, MessageKind.Response, command, fields);
        }

        // A message the server sends on its own (event 200), same keys.
        private static void Notify(Session s, short command, params object[] fields)
        {
            Send(s, MessageKind.Event, command, fields);
        }

        private static void Send(Session s, MessageKind kind, short command, object[] fields)
        {
            Message message = new Message();
            message.Kind = kind;
            message.Code = 200;
            message.Parameters[201] = command;
            message.Parameters[202] = fields.Select(f => f.ToString()).ToArray();
            s.Send(message);
        }
    }
}
