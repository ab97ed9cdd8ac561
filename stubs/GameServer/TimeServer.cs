// Stand-in for the two network-time sources TimeHandler reads (its TimeUrl and BackupTimeUrl): a small
// HTTP endpoint on this machine. Every answer carries the current time in its Date header; a path naming
// "time5a" answers in that source's form, two characters then the milliseconds since 1970.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServerStandIn
{
    public sealed class TimeServer : IDisposable
    {
        readonly TcpListener listener;
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
        public string PageUrl => $"http://127.0.0.1:{Port}/";
        public string Time5aUrl => $"http://127.0.0.1:{Port}/cgi-bin/gts/time5a.pr?a=1";

        /// <summary>Listens on 127.0.0.1 at <paramref name="port"/> (0: a free one, see Port).</summary>
        public TimeServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(AcceptLoop);
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        static async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var target = (await reader.ReadLineAsync() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                    var now = DateTimeOffset.UtcNow;
                    var body = target.Length > 1 && target[1].Contains("time5a")
                        ? "0=" + now.ToUnixTimeMilliseconds()
                        : "<html><body>" + now.ToString("r") + "</body></html>";
                    var head = "HTTP/1.1 200 OK\r\nDate: " + now.ToString("r") + "\r\nContent-Type: text/html\r\n" +
                        "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    var data = Encoding.ASCII.GetBytes(head + body);
                    await stream.WriteAsync(data, 0, data.Length);
                }
                catch (Exception) { }
            }
        }

        public void Dispose() => listener.Stop();
    }
}
