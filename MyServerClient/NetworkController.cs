/*
 * Handles the socket side of the client: connecting to the server, reading framed messages,
 * sending signed ones and closing connections. Each outgoing request gets a fresh nonce and an
 * HMAC-SHA256 signature. The key is an MD5 of the device identifier plus the server's handshake
 * timestamp, and incoming responses are checked the same way. Messages end with the EOF marker.
 * Receiving collects decoded text in the SocketState until the marker appears, then hands it to
 * the state's current callback and stops, so callers restart receiving for each further message.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Runtime.CompilerServices;
using static MyServerClient.ClientController;
using UnityEngine;

namespace MyServerClient
{
    internal static class NetworkController
    {
        /// <summary>
        /// Frame terminator, appended to every sent message and searched for in received text; it
        /// is removed before the callback sees the message.
        /// </summary>
        private const string EOF = "<EOF>";
        #region 

        private static bool Sending;

        /// <summary>
        /// Hex signing key, derived lazily by Verify or SignAndConvert; ClientController sets it to
        /// null before each new connection.
        /// </summary>
        internal static string MD5Key;
        /// <summary>
        /// Starts an asynchronous connect and returns the SocketState at once. callbackFunction
        /// runs from the completion callback, and only if the connect succeeds. Returns null when
        /// the hostname can be neither resolved nor parsed, or when socket setup throws.
        /// </summary>
        internal static SocketState ConnectToServer(Action<SocketState> callbackFunction, string hostname, int DEFAULT_PORT)
        {
            Debug.Log("connecting  to " + hostname);

            try
            {
                IPAddress iPAddress = IPAddress.None;
                try
                {
                    IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(hostname);
                    bool ipv4Found = false;
                    foreach (IPAddress ip in hostEntry.AddressList)
                    {
                        // The first address that isn't IPv6 is used; if there is none, the address
                        // stays IPAddress.None and the connect is still attempted with it.
                        if (ip.AddressFamily != AddressFamily.InterNetworkV6)
                        {
                            ipv4Found = true;
                            iPAddress = ip;
                            break;
                        }
                    }
                    if (!ipv4Found)
                    {
                        Debug.Log("Invalid addres: " + hostname);
                    }
                }
                catch (Exception)
                {
                    Debug.Log("using IP");
                    // When the DNS lookup throws, the hostname is read as an IP literal; if that
                    // also throws, the outer catch returns null.
                    iPAddress = IPAddress.Parse(hostname);
                }

                Socket theSocket = new Socket(iPAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                theSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 4000);
                SocketState state = new SocketState(theSocket);

                state.CallBackFunction = callbackFunction;

                theSocket.BeginConnect(iPAddress, DEFAULT_PORT, ConnectToServerCallback, state);
                return state;
            }
            catch (Exception e)
            {
                Debug.Log("Unable to connect to server. Error occured: " + e);
                return null;
            }
        }

        /// <summary>
        /// On a failed connect the error is only logged, so the caller's callback never runs and
        /// any waiter must rely on its own timeout.
        /// </summary>
        private static void ConnectToServerCallback(IAsyncResult ar)
        {
            SocketState state = (SocketState)ar.AsyncState;
            try
            {
                state.TheSocket.EndConnect(ar);
                state.CallBackFunction?.Invoke(state);
            }
            catch (Exception e)
            {
                Debug.Log("Unable to connect to server. Error occured: " + e);
            }
        }



        /// <summary>
        /// Appends each chunk and keeps receiving until the text so far contains EOF, then calls
        /// the callback once and stops. A disconnected socket, a zero-byte read or an exception
        /// goes through ReportFailure instead.
        /// </summary>
        private static void ReceiveCallback(IAsyncResult ar)
        {
            SocketState state = (SocketState)ar.AsyncState;
            if (!state.TheSocket.Connected)
            {
                ReportFailure(state);
                return;
            }

            try
            {
                int bytesRead = state.TheSocket.EndReceive(ar);
                if (bytesRead > 0)
                {
                    char[] chars = new char[Encoding.UTF8.GetMaxCharCount(bytesRead)];
                    // The Decoder lives on the state, so a multi-byte UTF-8 character split across
                    // two reads is decoded once its last byte arrives.
                    string message = new string(chars, 0, state.Decoder.GetChars(state.MessageBuffer, 0, bytesRead, chars, 0));
                    state.SB.Append(message);

                    if (state.SB.ToString().IndexOf(EOF) > -1)
                    {
                        state.SB.Replace(EOF, string.Empty);
                        state.CallBackFunction?.Invoke(state);
                    }
                    else
                        StartReceive(state);
                }
                else
                    ReportFailure(state);
            }
            catch (Exception e1)
            {
                Debug.LogError(e1.Message);
                state.TheSocket.Close();
                ReportFailure(state);
                return;
            }
        }

        /// <summary>
        /// the connection closed or failed: the callback gets an empty message, which its caller
        /// can't read, so it hears of the failure
        /// </summary>
        private static void ReportFailure(SocketState state)
        {
            state.SB.Clear();
            state.CallBackFunction?.Invoke(state);
        }

        internal static void StartReceive(SocketState state)
        {
            try
            {
                state.TheSocket.BeginReceive(
                    state.MessageBuffer,
                    0,
                    state.MessageBuffer.Length,
                    SocketFlags.None,
                    ReceiveCallback,
                    state);

            }
            catch (Exception e)
            {
                Debug.Log("Unable to get data. Error occured: " + e);
                ReportFailure(state);
            }
        }

        /// <summary>
        /// Signs and serializes the request, frames it with EOF and starts an asynchronous send
        /// without waiting for it to finish. Sending keeps at most one send outstanding: it is set
        /// here, cleared in SendCallback, and cleared at once if BeginSend throws.
        /// </summary>
        internal static void Send(SocketState state, MySocketRequest req)
        {
            SpinWait.SpinUntil(() => !Sending);
            Sending = true;

            string json = SignAndConvert(req);

            json += EOF;

            byte[] data = Encoding.UTF8.GetBytes(json);

            try
            {
                state.TheSocket.BeginSend(data,
                                         0,
                                         data.Length,
                                         SocketFlags.None,
                                         SendCallback,
                                         state);
                Debug.Log($"send request -- code:{req.REQUEST_ID}, content:{req.REQUEST_CONTENT}");
            }
            catch (Exception e)
            {
                Sending = false;
                Debug.Log("Unable to send data. Error occured: " + e);
            }
        }

        private static void SendCallback(IAsyncResult ar)
        {
            SocketState state = (SocketState)ar.AsyncState;
            try
            {
                state.TheSocket.EndSend(ar);
                Debug.Log("Data has been sent.");
            }
            catch (Exception e)
            {
                Debug.Log("Unable to send data. Error occured: " + e);
            }
            Sending = false;
        }
        #endregion


        /// <summary>
        /// Each step has its own try, so a Shutdown or Disconnect that throws, as on an already
        /// closed socket, still lets Dispose run.
        /// </summary>
        internal static void DisconnectSocket(this SocketState st)
        {
            try
            {
                st.TheSocket.Shutdown(SocketShutdown.Both);
            }
            catch { }

            try
            {
                st.TheSocket.Disconnect(false);
            }
            catch { }

            try
            {
                st.TheSocket.Dispose();
            }
            catch { }
        }

        internal static bool IsConnected(this Socket socket)
        {
            try
            {
                // Poll reports readable both when data is waiting and when the peer has closed.
                // For example, after the server closes, Poll returns true and Available is 0, so
                // the result is false. A disposed socket throws and also gives false.
                return !(socket.Poll(1, SelectMode.SelectRead) && socket.Available == 0);
            }
            catch (Exception) { return false; }
        }

        #region verification

        private static string GenerateNonceStr()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Rebuilds the response with SIGN blanked and compares the HMAC-SHA256 of its JSON under
        /// MD5Key with the received SIGN. This mirrors SignAndConvert, so it matches only if the
        /// signer hashed the same JSON form.
        /// </summary>
        internal static bool Verify(MySocketResponse resp)
        {
            MySocketResponse r = new MySocketResponse
            {
                RESPONSE_ID = resp.RESPONSE_ID,
                RESPONSE_CONTENT = resp.RESPONSE_CONTENT,
                NOISE = resp.NOISE,
                SIGN = string.Empty
            };

            if (string.IsNullOrEmpty(MD5Key))
            {
                MD5Key = ComputeMD5(SystemInfo.deviceUniqueIdentifier + ClientController.TimeStamp);
            }
            return resp.SIGN == ComputeHMACSHA256(JsonUtility.ToJson(r), MD5Key);
        }

        /// <summary>
        /// req is a copy of the caller's struct, so filling NOISE and SIGN here leaves the caller's
        /// value unchanged; only the returned JSON carries them.
        /// </summary>
        private static string SignAndConvert(MySocketRequest req)
        {
            req.NOISE = GenerateNonceStr();


            if (string.IsNullOrEmpty(MD5Key))
            {
                MD5Key = ComputeMD5(SystemInfo.deviceUniqueIdentifier + ClientController.TimeStamp);
            }
            req.SIGN = string.Empty;
            // SIGN is blanked before hashing, so the signature covers every other field including
            // the fresh nonce; then the struct is serialized again with the signature in place.
            req.SIGN = ComputeHMACSHA256(JsonUtility.ToJson(req), MD5Key);

            return JsonUtility.ToJson(req);
        }
        /// <summary>
        /// Returns the 16-byte digest as 32 uppercase hex characters; the UTF-8 bytes of that text,
        /// not the raw digest, become the HMAC key. Throws ArgumentNullException on null or empty
        /// input.
        /// </summary>
        private static string ComputeMD5(string data)
        {
            if (String.IsNullOrEmpty(data))
            {
                throw new ArgumentNullException(nameof(data));
            }
            using (MD5 md5 = MD5.Create())
            {
                byte[] hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(data));
                Console.WriteLine(hashBytes.Length);
                return BitConverter.ToString(hashBytes).Replace("-", "");
            }
        }

        private static string ComputeHMACSHA256(string data, string key)
        {
            if (String.IsNullOrEmpty(data))
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            using (HMACSHA256 hmacsha256 = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                return BitConverter.ToString(hmacsha256.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace("-", "");
            }

        }

        #endregion

    }

    /// <summary>
    /// Receive state for one connection. CallBackFunction is swapped per phase, first the handshake
    /// and then each request, and SB holds text until a full message has arrived.
    /// </summary>
    internal class SocketState
    {
        public Socket TheSocket;
        public Action<SocketState> CallBackFunction;
        public byte[] MessageBuffer = new byte[1024];
        public StringBuilder SB = new StringBuilder();
        public Decoder Decoder = Encoding.UTF8.GetDecoder();

        public SocketState(Socket s)
        {
            TheSocket = s;
        }
    }

}
