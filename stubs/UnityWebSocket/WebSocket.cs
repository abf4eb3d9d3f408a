// Stand-in for the UnityWebSocket plug-in: IWebSocket, WebSocket and the event arguments. The socket is a
// System.Net.WebSockets.ClientWebSocket. Only loopback hosts (localhost, 127.0.0.0/8, ::1) are
// connected; any other address is refused at once with OnError then OnClose. Events are queued by the
// socket's worker and raised on the engine's main thread, from a manager object's Update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityWebSocket
{
    public class OpenEventArgs : EventArgs
    {
    }

    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(Opcode opcode, byte[] rawData)
        {
            Opcode = opcode;
            RawData = rawData;
        }

        public Opcode Opcode { get; private set; }
        public byte[] RawData { get; private set; }
        public bool IsText { get { return Opcode == Opcode.Text; } }
        public bool IsBinary { get { return Opcode == Opcode.Binary; } }
        public string Data { get { return Encoding.UTF8.GetString(RawData); } }
    }

    public class CloseEventArgs : EventArgs
    {
        public CloseEventArgs(ushort statusCode, string reason)
        {
            StatusCode = statusCode;
            Reason = reason;
        }

        public ushort StatusCode { get; private set; }
        public string Reason { get; private set; }
    }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public interface IWebSocket
    {
        void ConnectAsync();
        void CloseAsync();
        /// <summary>
        /// This stub's interface has only the text overload, whereas the plug-in's IWebSocket also
        /// declares a byte-array SendAsync that sends binary frames.
        /// </summary>
        void SendAsync(string text);
        WebSocketState ReadyState { get; }
        event EventHandler<OpenEventArgs> OnOpen;
        event EventHandler<CloseEventArgs> OnClose;
        event EventHandler<ErrorEventArgs> OnError;
        event EventHandler<MessageEventArgs> OnMessage;
    }

    public class WebSocket : IWebSocket
    {
        const ushort AbnormalClosure = 1006;

        readonly Queue<Action> m_events = new Queue<Action>();
        readonly object m_sendLock = new object();
        ClientWebSocket m_socket;
        Task m_sendChain = Task.CompletedTask;
        volatile WebSocketState m_state = WebSocketState.Closed;

        public WebSocket(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
        public WebSocketState ReadyState { get { return m_state; } }

        public event EventHandler<OpenEventArgs> OnOpen;
        public event EventHandler<CloseEventArgs> OnClose;
        public event EventHandler<ErrorEventArgs> OnError;
        public event EventHandler<MessageEventArgs> OnMessage;

        public void ConnectAsync()
        {
            if (m_state != WebSocketState.Closed)
                return;
            WebSocketManager.Add(this);
            m_state = WebSocketState.Connecting;
            Uri uri;
            if (!Uri.TryCreate(Address, UriKind.Absolute, out uri) || (uri.Scheme != "ws" && uri.Scheme != "wss"))
            {
                Fail("Invalid WebSocket address: " + Address);
                return;
            }
            if (!IsLoopback(uri))
            {
                Fail("Connection refused: " + uri.Host + " is not a loopback host");
                return;
            }
            m_socket = new ClientWebSocket();
            Task.Run(() => Run(m_socket, uri));
        }

        // Sent in call order after the ones before it; dropped unless the socket is open.
        public void SendAsync(string text)
        {
            ClientWebSocket socket = m_socket;
            if (m_state != WebSocketState.Open || socket == null)
                return;
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            lock (m_sendLock)
            {
                m_sendChain = m_sendChain.ContinueWith(_ => Send(socket, data)).Unwrap();
            }
        }

        // Starts the closing handshake after the queued sends; OnClose follows when the server answers.
        public void CloseAsync()
        {
            ClientWebSocket socket = m_socket;
            if (socket == null || (m_state != WebSocketState.Open && m_state != WebSocketState.Connecting))
                return;
            m_state = WebSocketState.Closing;
            lock (m_sendLock)
            {
                m_sendChain = m_sendChain.ContinueWith(async _ =>
                {
                    try
                    {
                        if (socket.State == System.Net.WebSockets.WebSocketState.Open)
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        else
                            socket.Abort();
                    }
                    catch (Exception e)
                    {
                        Post(() => RaiseError(e.Message));
                    }
                }).Unwrap();
            }
        }

        static bool IsLoopback(Uri uri)
        {
            if (string.Equals(uri.Host, "localhost", StringComparison.OrdinalIgnoreCase))
                return true;
            IPAddress ip;
            return IPAddress.TryParse(uri.Host.Trim('[', ']'), out ip) && IPAddress.IsLoopback(ip);
        }

        async Task Send(ClientWebSocket socket, byte[] data)
        {
            try
            {
                if (socket.State == System.Net.WebSockets.WebSocketState.Open)
                    await socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception e)
            {
                Post(() => RaiseError(e.Message));
            }
        }

        // Connects, then receives whole messages until the socket closes.
        async Task Run(ClientWebSocket socket, Uri uri)
        {
            try
            {
                await socket.ConnectAsync(uri, CancellationToken.None);
                if (m_state == WebSocketState.Connecting)
                    m_state = WebSocketState.Open;
                Post(() => { if (OnOpen != null) OnOpen(this, new OpenEventArgs()); });

                byte[] buffer = new byte[8192];
                MemoryStream message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (socket.State == System.Net.WebSockets.WebSocketState.CloseReceived)
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        ushort code = (ushort)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
                        string reason = result.CloseStatusDescription ?? string.Empty;
                        m_state = WebSocketState.Closed;
                        Post(() => RaiseClose(code, reason));
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                        continue;
                    MessageEventArgs args = new MessageEventArgs(result.MessageType == WebSocketMessageType.Text ? Opcode.Text : Opcode.Binary, message.ToArray());
                    message.SetLength(0);
                    Post(() => { if (OnMessage != null) OnMessage(this, args); });
                }
            }
            catch (Exception e)
            {
                string error = e.Message;
                m_state = WebSocketState.Closed;
                Post(() => { RaiseError(error); RaiseClose(AbnormalClosure, error); });
            }
            finally
            {
                socket.Dispose();
            }
        }

        void Fail(string error)
        {
            m_state = WebSocketState.Closed;
            Post(() => { RaiseError(error); RaiseClose(AbnormalClosure, error); });
        }

        void RaiseError(string message)
        {
            if (OnError != null)
                OnError(this, new ErrorEventArgs(message));
        }

        void RaiseClose(ushort code, string reason)
        {
            if (OnClose != null)
                OnClose(this, new CloseEventArgs(code, reason));
        }

        void Post(Action action)
        {
            lock (m_events)
                m_events.Enqueue(action);
        }

        // Raises the queued events on the calling (main) thread; false once the socket is closed and
        // nothing is left to raise.
        internal bool Dispatch()
        {
            while (true)
            {
                Action action;
                lock (m_events)
                {
                    if (m_events.Count == 0)
                        return m_state != WebSocketState.Closed;
                    action = m_events.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    // The object whose Update raises the sockets' events on the main thread (created on the first
    // connect, kept across scene loads).
    internal sealed class WebSocketManager : MonoBehaviour
    {
        static WebSocketManager s_instance;
        readonly List<WebSocket> m_sockets = new List<WebSocket>();

        internal static void Add(WebSocket socket)
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("[WebSocketManager]");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<WebSocketManager>();
            }
            if (!s_instance.m_sockets.Contains(socket))
                s_instance.m_sockets.Add(socket);
        }

        void Update()
        {
            for (int i = m_sockets.Count - 1; i >= 0; i--)
            {
                if (!m_sockets[i].Dispatch())
                    m_sockets.RemoveAt(i);
            }
        }
    }
}
