// Stand-in for the game server that MyServerClient talks to: a TCP server on a
// port of this machine speaking the client's protocol. Each message is the JSON of a request or response
// followed by "<EOF>". On connect it sends its timestamp (RESPONSE_ID int.MaxValue); the first request
// carries the device id, and from then on every request must be signed as the client signs it
// (HMAC-SHA256 of the JSON with SIGN empty, key = MD5 hex of device id + timestamp) and every reply is
// signed the same way. A request it cannot verify gets an unsigned reply. REQUEST_ID 8 names a value
// of the data file (a JSON object read at each request): RESPONSE_ID 1 with that value, 0 when unknown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    // The client's messages, fields in its order (its JSON is signed, so the order matters).
    internal struct MySocketRequest { public int REQUEST_ID; public string REQUEST_CONTENT; public string NOISE; public string SIGN; }
    internal struct MessageRequestFormat { public int REQUEST_ID; public string REQUEST_CONTENT; }
    internal struct MySocketResponse { public int RESPONSE_ID; public string RESPONSE_CONTENT; public string NOISE; public string SIGN; }

    public sealed class GameServer : IDisposable
    {
        const string EOF = "<EOF>";
        readonly TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();
        public string DataFile { get; }
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>Listens on 127.0.0.1 at <paramref name="port"/> (0: a free one, see Port).</summary>
        public GameServer(int port, string dataFile)
        {
            DataFile = dataFile;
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
                lock (clients) clients.Add(client);
                _ = Task.Run(() => Serve(client));
            }
        }

        async Task Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var timeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            string key = null;
            try
            {
                await Write(stream, JsonConvert.SerializeObject(new MySocketResponse { RESPONSE_ID = int.MaxValue, RESPONSE_CONTENT = timeStamp, NOISE = "", SIGN = "" }));
                var buffer = new byte[1024];
                var text = new StringBuilder();
                int n;
                while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    text.Append(Encoding.UTF8.GetString(buffer, 0, n));
                    int end;
                    while ((end = text.ToString().IndexOf(EOF)) >= 0)
                    {
                        var json = text.ToString(0, end);
                        text.Remove(0, end + EOF.Length);
                        var req = JsonConvert.DeserializeObject<MySocketRequest>(json);
                        // The first request names the device, whose id with the timestamp makes the key.
                        var reqKey = key ?? ComputeMD5(req.REQUEST_CONTENT + timeStamp);
                        var signed = req.SIGN;
                        req.SIGN = string.Empty;
                        if (signed != ComputeHMACSHA256(JsonConvert.SerializeObject(req), reqKey))
                        {
                            await Write(stream, JsonConvert.SerializeObject(new MySocketResponse { RESPONSE_ID = 0, RESPONSE_CONTENT = "", NOISE = "", SIGN = "" }));
                            continue;
                        }
                        var resp = key == null ? new MySocketResponse { RESPONSE_ID = 1, RESPONSE_CONTENT = "" } : Answer(req);
                        key = reqKey;
                        resp.NOISE = Guid.NewGuid().ToString("N");
                        resp.SIGN = string.Empty;
                        resp.SIGN = ComputeHMACSHA256(JsonConvert.SerializeObject(resp), key);
                        await Write(stream, JsonConvert.SerializeObject(resp));
                    }
                }
            }
            catch (Exception) { }
            client.Close();
        }

        MySocketResponse Answer(MySocketRequest req)
        {
            if (req.REQUEST_ID == 8)
            {
                try
                {
                    var name = JsonConvert.DeserializeObject<MessageRequestFormat>(req.REQUEST_CONTENT).REQUEST_CONTENT;
                    var value = JObject.Parse(File.ReadAllText(DataFile))[name];
                    if (value != null)
                        return new MySocketResponse { RESPONSE_ID = 1, RESPONSE_CONTENT = value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None) };
                }
                catch (JsonException) { }
            }
            return new MySocketResponse { RESPONSE_ID = 0, RESPONSE_CONTENT = "" };
        }

        static Task Write(NetworkStream stream, string json)
        {
            var data = Encoding.UTF8.GetBytes(json + EOF);
            return stream.WriteAsync(data, 0, data.Length);
        }

        static string ComputeMD5(string data) => BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes(data))).Replace("-", "");

        static string ComputeHMACSHA256(string data, string key) =>
            BitConverter.ToString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(data))).Replace("-", "");

        /// <summary>Stops listening and closes every connection.</summary>
        public void Dispose()
        {
            listener.Stop();
            lock (clients) foreach (var c in clients) c.Close();
        }
    }
}
