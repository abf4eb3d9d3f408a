// Stand-in for the game's servers: the CDN the update flow downloads from (RemoteVersion.xml, the map
// file, resources, packages) and the hosts that take posted reports. A small HTTP/1.1 server on
// 127.0.0.1: GET and HEAD answer with the files of one folder (URL path = path under the folder), 404
// when there is none; POST and PUT are kept (method, path, headers, body) and answered 200 with "{}".
// Port 0 picks a free port. It listens on the loopback address only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CdnServer
{
    public sealed class LoopbackCdn : IDisposable
    {
        readonly TcpListener m_listener;
        readonly string m_root;
        readonly Thread m_thread;
        volatile bool m_stopped;
        readonly List<Request> m_requests = new List<Request>();

        public sealed class Request
        {
            public string method;
            public string path;
            public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] body = new byte[0];
        }

        public int port { get; private set; }

        /// <summary>
        /// http://127.0.0.1:port (no trailing slash)
        /// </summary>
        public string url { get { return "http://127.0.0.1:" + port; } }

        /// <summary>
        /// The requests so far, in order.
        /// </summary>
        public Request[] requests { get { lock (m_requests) return m_requests.ToArray(); } }

        public LoopbackCdn(string folder, int port = 0)
        {
            m_root = Path.GetFullPath(folder);
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            this.port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            m_thread = new Thread(Accept) { IsBackground = true, Name = "CdnServer " + this.port };
            m_thread.Start();
        }

        void Accept()
        {
            while (!m_stopped)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    Request request = ReadRequest(stream);
                    if (request == null) return;
                    lock (m_requests) m_requests.Add(request);

                    bool head = request.method == "HEAD";
                    string file = Path.GetFullPath(Path.Combine(m_root, request.path.TrimStart('/')));
                    bool inside = file.StartsWith(m_root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
                    if (request.method == "POST" || request.method == "PUT")
                        Write(stream, "200 OK", Encoding.UTF8.GetBytes("{}"), false);
                    else if (request.method != "GET" && !head)
                        Write(stream, "405 Method Not Allowed", new byte[0], false);
                    else if (!inside || !File.Exists(file))
                        Write(stream, "404 Not Found", Encoding.UTF8.GetBytes("not found"), head);
                    else
                        Write(stream, "200 OK", File.ReadAllBytes(file), head);
                    // a graceful close: the client reads the whole answer before the socket goes
                    client.Client.Shutdown(SocketShutdown.Send);
                    client.ReceiveTimeout = 2000;
                    var rest = new byte[256];
                    while (stream.Read(rest, 0, rest.Length) > 0) { }
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        // reads the request line, the headers and a body of Content-Length bytes
        static Request ReadRequest(Stream stream)
        {
            var head = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Append((char)b);
                if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
                if (head.Length > 65536) return null;
            }
            string[] lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0) return null;
            string[] first = lines[0].Split(' ');
            var request = new Request { method = first[0], path = first.Length > 1 ? Uri.UnescapeDataString(first[1].Split('?')[0]) : "/" };
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0) request.headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            string length;
            if (request.headers.TryGetValue("Content-Length", out length))
            {
                var body = new byte[int.Parse(length)];
                int read = 0, n;
                while (read < body.Length && (n = stream.Read(body, read, body.Length - read)) > 0) read += n;
                request.body = body;
            }
            return request;
        }

        static void Write(Stream stream, string status, byte[] body, bool headOnly)
        {
            string head = "HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] h = Encoding.ASCII.GetBytes(head);
            stream.Write(h, 0, h.Length);
            if (!headOnly) stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        public void Dispose()
        {
            m_stopped = true;
            m_listener.Stop();
        }
    }
}
