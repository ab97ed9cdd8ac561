/*
 * Queues requests from game code and sends them one at a time over a single TCP connection to the
 * game server, and runs every caller callback on Unity's main thread. A ClientDispatcher object,
 * created before the first scene loads, drains the queue in Update, but only while no request is
 * in flight. For each request a worker task checks the connection or rebuilds it, then sends the
 * request and waits for one reply. A new connection needs a handshake: the server's first message
 * carries a timestamp, and the client answers with its device identifier. Static flags and two
 * reset events coordinate the worker tasks with the main thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using static MyServerClient.NetworkController;

namespace MyServerClient
{
    /// <summary>
    /// ClientController is a utility class in NetworkController calss
    /// 
    /// it provides public interface including 
    /// public void SendRequest()
    /// </summary>
    public static class ClientController
    {
        #region private data members
        /// <summary>
        /// the socket state connecting to the server
        /// null when connection failed
        /// </summary>
        private static SocketState socketState;
        /// <summary>
        /// whether connecting or not
        /// </summary>
        private static bool startConnect = false;
        /// <summary>
        /// whether ready to send
        /// </summary>
        private static bool connectReady = false;
        /// <summary>
        /// whether get data from client
        /// </summary>
        private static ManualResetEvent checkDone = new ManualResetEvent(false);
        /// <summary>
        /// whether get first response
        /// </summary>
        private static ManualResetEvent connectDone = new ManualResetEvent(false);

        /// <summary>
        /// Set when Update dequeues a request and cleared only after that request's reply or
        /// connection failure is handled. It is read and written only on the main thread, which
        /// keeps at most one request in flight.
        /// </summary>
        private static bool requesting;

        /// <summary>
        /// request data queue
        /// all reqeusts will keep in this queue
        /// </summary>
        private static Queue<Request> RequestLine = new Queue<Request>();

        /// <summary>
        /// the game server's address and port
        /// </summary>
        public static string ServerAddress = "203.0.113.10";
        public static int ServerPort = 11111;
        #endregion

        #region requesting related
        /// <summary>
        /// One queued call: the message plus three outcome callbacks. Any of them may be null,
        /// because each is invoked with ?..
        /// </summary>
        private class Request
        {
            public MySocketRequest request;
            public Action onRequestFail;
            public Action onConnectionFail;
            public Action<MySocketResponse> onRequestSuccess;
        }

        private class SocketReceiver
        {
            private readonly Action<MySocketResponse> successCallback;
            private readonly Action failCallback;
            public SocketReceiver(Action<MySocketResponse> onRequestSuccess, Action onFail)
            {
                successCallback = onRequestSuccess;
                failCallback = onFail;
            }
            public void OnReceive(SocketState ss)
            {
                ClientDispatcher.RunOnMainThread(() =>
                {
                    string s = ss.SB.ToString();
                    ss.SB.Clear();

                    // The try also covers the success callback, so an exception thrown inside it
                    // makes the fail callback run as well.
                    try
                    {
                        var resp = JsonUtility.FromJson<MySocketResponse>(s);
                        Debug.Log($"got response -- code:{resp.RESPONSE_ID}, content:{resp.RESPONSE_CONTENT}");

                        // A reply whose signature does not match is handled like unparsable text
                        // and reaches the fail callback through the throw below.
                        if (NetworkController.Verify(resp))
                        {
                            successCallback?.Invoke(resp);
                        }
                        else
                            throw new Exception();
                    }
                    catch
                    {
                        failCallback?.Invoke();
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// queue a request to be sent to the server
        /// </summary>
        /// <param name="request">socket request</param>
        /// <param name="onRequestFail">if failed at reqeusting or communication</param>
        /// <param name="onRequestSuccess"></param>
        /// <param name="onConnectionFail"></param>
        public static void SendRequest(MySocketRequest request, Action onRequestFail, Action<MySocketResponse> onRequestSuccess, Action onConnectionFail = null)
        {
            // Update dequeues under the same lock. Nothing is sent here; the request waits until
            // Update finds none in flight.
            lock (RequestLine)
            {
                RequestLine.Enqueue(new Request { request = request, onRequestFail = onRequestFail,
                    onRequestSuccess = onRequestSuccess, onConnectionFail = onConnectionFail });
            }
        }

        /// <summary>
        /// Content of the server's handshake message. Together with the device identifier, it
        /// derives the signing key used in NetworkController.
        /// </summary>
        public static string TimeStamp { get; private set; }

        public static float TimeSinceStartUp { get; private set; }

        /// <summary>
        /// Unity calls this once before the first scene loads, so the dispatcher's Update runs from
        /// the first scene on. No connection is opened here; the first dequeued request triggers
        /// one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        internal static void ConnectToServerBeforeSceneLoad()
        {
            if (ClientDispatcher.instance == null)
            {
                ClientDispatcher.instance = new GameObject("ClientDispatcher", typeof(ClientDispatcher)).GetComponent<ClientDispatcher>();
            }

            Application.quitting += new Action(() => socketState?.DisconnectSocket());
        }

        /// <summary>
        /// Runs on a worker task and must end with checkDone set. That happens here at once when
        /// the stored socket still polls as connected, or later in ConnectToServer. While an
        /// attempt is already in progress, startConnect makes a second call do nothing, and its
        /// caller waits on that attempt's checkDone.
        /// </summary>
        private static void CheckConnection()
        {
            if (!startConnect)
            {
                // Cleared first, so any failed attempt below leaves it false, which SendRequest
                // reads as a connection failure.
                connectReady = false;

                startConnect = true;
                if (socketState != null)
                {
                    // IsConnected also catches a peer that has closed the connection; a dead
                    // socket is disposed before a new one is opened.
                    if (socketState.TheSocket.IsConnected())
                    {
                        connectReady = true;
                        startConnect = false;
                        checkDone.Set();
                        return;
                    }
                    else
                        socketState.DisconnectSocket();
                }

                ClientDispatcher.RunOnMainThread(() => ClientDispatcher.instance.StartCoroutine(ConnectToServer()));
            }
        }

        private static IEnumerator ConnectToServer()
        {
            // Dropping the key makes the next signature derive a new one from the TimeStamp that
            // this handshake will deliver.
            MD5Key = null;

            Ping pg = new Ping(ServerAddress);

            yield return new WaitUntil(() => pg.isDone);

            Debug.Log($"Server ping: {pg.time}");

            // A negative ping time is taken as an unreachable server, and no TCP connect is
            // attempted.
            if (pg.time < 0)
            {
                startConnect = false;
                checkDone.Set();
                yield break;
            }

            Task.Run(() =>
            {
                connectDone.Reset();
                var s = NetworkController.ConnectToServer(ConnectToServerCallback, ServerAddress, ServerPort);
                if (s == null)
                {
                    Debug.LogError(1);
                    startConnect = false;
                    checkDone.Set();
                    return;
                }

                // Returns after 5 s even if the handshake never completes, as when the connect
                // fails and no callback fires.
                connectDone.WaitOne(5000);
                if (!connectReady)
                {
                    s.DisconnectSocket();
                }
                startConnect = false;
                checkDone.Set();
            });
        }

        private static void ConnectToServerCallback(SocketState ss)
        {
            Debug.Log("Get First Callback");
            ss.CallBackFunction = FirstConnectCallback;
            NetworkController.StartReceive(ss);
        }

        /// <summary>
        /// Handles the server's opening message. Only RESPONSE_ID int.MaxValue continues the
        /// handshake. Any other message, or text that fails to parse, sets connectDone with
        /// connectReady still false, so the attempt counts as failed.
        /// </summary>
        private static void FirstConnectCallback(SocketState ss)
        {
            ClientDispatcher.RunOnMainThread(() =>
            {
                var s = ss.SB.ToString();
                ss.SB.Clear();

                Debug.Log($"Server msg: {s}");

                try
                {
                    var incomingData = JsonUtility.FromJson<MySocketResponse>(s);
                    if (incomingData.RESPONSE_ID == int.MaxValue)
                    {
                        // Must be stored before the Send below, because SignAndConvert derives the
                        // new signing key from it after ConnectToServer cleared the old one.
                        TimeStamp = incomingData.RESPONSE_CONTENT;
                        TimeSinceStartUp = Time.realtimeSinceStartup;
                        // Only a verified reply to the identifier message marks the connection
                        // ready and makes this socket the shared socketState. A failed or
                        // unverified reply just wakes the waiting task.
                        var sr = new SocketReceiver((MySocketResponse socketResponse) =>
                        {
                            socketState = ss;
                            connectReady = true;
                            connectDone.Set();
                        }, () => connectDone.Set());

                        ss.CallBackFunction = sr.OnReceive;
                        NetworkController.Send(ss,
                            new MySocketRequest { REQUEST_CONTENT = SystemInfo.deviceUniqueIdentifier });

                        NetworkController.StartReceive(ss);
                    }
                    else
                        connectDone.Set();
                }
                catch(Exception)
                {
                    connectDone.Set();
                }
            });
        }


        /// <summary>
        /// Handles one dequeued request off the main thread. It makes sure a connection is ready,
        /// waiting up to 5 s, then points the socket's callback at this request's receiver and
        /// sends. requesting is released on the main thread, either after onConnectionFail or after
        /// the reply is handled.
        /// </summary>
        private static void SendRequest(Request req)
        {
            Task.Run(() =>
            {
                // checkDone is shared by every attempt, so it is reset before CheckConnection can
                // set it.
                checkDone.Reset();
                Task.Run(CheckConnection);
                checkDone.WaitOne(5000);

                // Read after the wait: a connection that is still pending when the 5 s run out
                // counts as a failure.
                if (!connectReady)
                {
                    ClientDispatcher.RunOnMainThread(() =>
                    {
                        requesting = false;
                        req.onConnectionFail?.Invoke();
                    });
                    return;
                }

                var sr = new SocketReceiver(req.onRequestSuccess, req.onRequestFail);

                socketState.CallBackFunction = ss =>
                {
                    sr.OnReceive(ss);
                    // Freed after the reply is read on the main thread, so the next request's reply
                    // can't join this one in the socket's buffer.
                    ClientDispatcher.RunOnMainThread(() => requesting = false);
                };
                NetworkController.Send(socketState, req.request);
                NetworkController.StartReceive(socketState);
            });
        }

        /// <summary>
        /// Only created in generated DLL
        /// will create singleton at game start
        /// and it will destroy when application destroy
        /// 
        /// </summary>
        [DisallowMultipleComponent]
        internal sealed class ClientDispatcher : MonoBehaviour
        {
            internal static ClientController.ClientDispatcher instance;

            private void Awake()
            {
                DontDestroyOnLoad(this);
            }

            private void OnDestroy()
            {
                postTasks.Clear();
                executing.Clear();

                instance = null;
            }

            /// <summary>
            /// Work posted from any thread. Update moves it to executing under the lock and runs it
            /// outside the lock, so tasks posted while others run wait for the next frame.
            /// </summary>
            private static readonly List<Action> postTasks = new List<Action>();
            private static readonly List<Action> executing = new List<Action>();
            public static void RunOnMainThread(Action task)
            {
                lock (postTasks)
                {
                    postTasks.Add(task);
                }
            }

            private void Update()
            {
                lock (postTasks)
                {
                    if (postTasks.Count > 0)
                    {
                        for (int i = 0; i < postTasks.Count; i++)
                        {
                            executing.Add(postTasks[i]);
                        }
                        postTasks.Clear();
                    }
                }

                // An exception in one task is only logged and does not stop the other tasks of
                // this frame.
                for (int i = 0; i < executing.Count; i++)
                {
                    Action target = executing[i];

                    try
                    {
                        target();
                    } 
                    catch(Exception e)
                    {
                        Debug.LogError(e.Message, this);
                    }
                }

                executing.Clear();

                // Starts at most one request per frame, and only after the previous one has
                // released requesting.
                lock (RequestLine)
                {
                    if (RequestLine.Count > 0
                    && !requesting)
                    {
                        requesting = true;
                        SendRequest(RequestLine.Dequeue());
                    }
                }
            }
        }
    }
}
