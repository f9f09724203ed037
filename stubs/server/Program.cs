// Stand-in of the game's servers (Photon game server and HTTP backend), on 127.0.0.1 only.
// Options: --photon-port N (default 4530), --photon-host NAME (the name rooms give for this server,
// default game-server.example), --info-port N and --feedback-port N (the HTTP backend; defaults are
// MainSettings.INFO_PORT and FEEDBACK_PORT), --salt TEXT (leaderboard signature salt; default the
// client's, AFJsonRpc.salt), --seed N (the online games' shuffle: the same deal for each room's
// first game, the next for its second; random when not given).
using System;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int photonPort = 4530;
            string photonHost = "game-server.example";
            int infoPort = 10490;
            int feedbackPort = 10280;
            string salt = "SALT_PLACEHOLDER";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--photon-port": photonPort = int.Parse(args[i + 1]); break;
                    case "--photon-host": photonHost = args[i + 1]; break;
                    case "--info-port": infoPort = int.Parse(args[i + 1]); break;
                    case "--feedback-port": feedbackPort = int.Parse(args[i + 1]); break;
                    case "--salt": salt = args[i + 1]; break;
                    case "--seed": PhotonGameServer.Seed = int.Parse(args[i + 1]); break;
                }
            }

            PhotonGameServer.Start(photonPort, photonHost);
            Console.WriteLine("photon server listening on 127.0.0.1:" + photonPort);

            HttpBackend.Start(infoPort, feedbackPort, salt);
            Console.WriteLine("http backend listening on 127.0.0.1:" + infoPort + " and :" + feedbackPort);

            Console.WriteLine("ready");
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
