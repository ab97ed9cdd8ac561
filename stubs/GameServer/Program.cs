// Starts the game-server stand-in and the network-time stand-in on this machine until stopped:
//   GameServer <port> [data file, default GameServerData.json beside the program] [time port, default port + 1]
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 11111;
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "GameServerData.json");
            int timePort = args.Length > 2 ? int.Parse(args[2]) : port + 1;
            using (var server = new GameServer(port, dataFile))
            using (var time = new TimeServer(timePort))
            {
                Console.WriteLine($"game server on 127.0.0.1:{server.Port} ({dataFile}), time on {time.PageUrl} and {time.Time5aUrl}");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }
    }
}
