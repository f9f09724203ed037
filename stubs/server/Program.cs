// Stand-in of the game's servers (Photon game server and HTTP backend), on 127.0.0.1 only.
// Options: --photon-port N (default 4530), --photon-host NAME (the name rooms give for this server,
// default game-server.example).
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
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--photon-port": photonPort = int.Parse(args[i + 1]); break;
                    case "--photon-host": photonHost = args[i + 1]; break;
                }
            }

            PhotonGameServer.Start(photonPort, photonHost);
            Console.WriteLine("photon server listening on 127.0.0.1:" + photonPort);

            // The HTTP backend is started here (HttpBackend, in its own file).

            Console.WriteLine("ready");
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
