// Stand-in for UnityEngine.Networking.UnityWebRequest (the engine's UnityWebRequest module).
// It reaches three kinds of address and nothing else:
//   - a plain file path or a file:// URL: read from disk when the request is sent;
//   - http(s) to a loopback host (127.0.0.0/8, localhost, [::1]): sent with System.Net.Http on a
//     worker task; redirects are followed by hand, and only to loopback hosts;
//   - any other host or scheme: the request fails at once with a network error (ConnectionError),
//     so no traffic leaves the machine.
// The response is handed to the DownloadHandler on the thread that polls the request (isDone,
// error, responseCode...), as the engine does on its main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sends a request once: SendWebRequest calls Start, which either finishes at once from a file
    /// read or a refusal, or runs SendHttp on a worker task. The state properties call Poll, which
    /// moves a completed task's Response into the fields through Finish. Finish passes the body to
    /// the DownloadHandler and completes the async operation. Finish runs under a lock and acts
    /// only the first time, so a late worker result after Abort, a refusal or a finished file read
    /// is dropped.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        sealed class Response
        {
            public long code;
            public byte[] body;
            public string error;
            public Result result;
            public Dictionary<string, string> headers;
        }

        readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_responseHeaders;
        Task<Response> m_task;
        CancellationTokenSource m_cancel;
        UnityWebRequestAsyncOperation m_operation;
        bool m_sent, m_done, m_finishing, m_disposed;
        string m_error;
        long m_responseCode;
        Result m_result = Result.InProgress;
        ulong m_downloadedBytes;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public int redirectLimit { get; set; } = 32;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        // ---- factories ----
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }
        // the string body is sent url-encoded as a form (application/x-www-form-urlencoded)
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(EscapeURL(postData));
            var req = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), body == null ? null : new UploadHandlerRaw(body));
            if (req.uploadHandler != null) req.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return req;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var req = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            byte[] body = formData?.data;
            if (body != null && body.Length > 0)
            {
                req.uploadHandler = new UploadHandlerRaw(body);
                if (formData.headers.TryGetValue("Content-Type", out string type)) req.uploadHandler.contentType = type;
            }
            return req;
        }

        // ---- headers ----
        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            // Unlike Unity, which throws InvalidOperationException here once the request has been
            // sent, this method makes no such check. A late header is stored but never sent,
            // because Start copies the headers when the request goes out.
            m_requestHeaders[name] = value;
        }

        // ---- state ----
        public bool isDone { get { Poll(); return m_done; } }
        public string error { get { Poll(); return m_error; } }
        public long responseCode { get { Poll(); return m_responseCode; } }
        public Result result { get { Poll(); return m_result; } }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public float downloadProgress
        {
            get
            {
                Poll();
                if (m_done) return 1f;
                return m_sent ? (downloadHandler?.progress ?? 0f) : -1f;
            }
        }

        // ---- sending ----
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (m_sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin request");
            m_sent = true;
            m_operation = new UnityWebRequestAsyncOperation(this);
            Start();
            return m_operation;
        }

        public void Abort()
        {
            if (!m_sent || m_done || m_finishing) return;
            m_cancel?.Cancel();
            Finish(new Response { error = "Request aborted", result = Result.ConnectionError });
        }

        public void Dispose()
        {
            if (m_disposed) return;
            m_disposed = true;
            if (m_sent && !m_done) m_cancel?.Cancel();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeCertificateHandlerOnDispose) certificateHandler?.Dispose();
        }

        void Start()
        {
            string target = url ?? "";
            int schemeEnd = target.IndexOf("://", StringComparison.Ordinal);
            string scheme = schemeEnd > 0 ? target.Substring(0, schemeEnd).ToLowerInvariant() : null;
            if (scheme == null || scheme == "file")
            {
                string path = scheme == null ? target : new Uri(target).LocalPath;
                Finish(ReadFile(path));
                return;
            }
            if ((scheme == "http" || scheme == "https") && Uri.TryCreate(target, UriKind.Absolute, out Uri address))
            {
                if (!address.IsLoopback)
                {
                    Finish(new Response { error = "Cannot connect to destination host (only loopback hosts are reachable here)", result = Result.ConnectionError });
                    return;
                }
                m_cancel = new CancellationTokenSource();
                if (timeout > 0) m_cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                byte[] body = uploadHandler?.data;
                string contentType = uploadHandler?.contentType;
                var headers = new Dictionary<string, string>(m_requestHeaders, StringComparer.OrdinalIgnoreCase);
                m_task = Task.Run(() => SendHttp(address, method ?? kHttpVerbGET, body, contentType, headers, certificateHandler, redirectLimit, m_cancel.Token));
                return;
            }
            Finish(new Response { error = "Unsupported Protocol", result = Result.ConnectionError });
        }

        Response ReadFile(string path)
        {
            try
            {
                byte[] bytes = File.ReadAllBytes(path);
                return new Response { code = 200, body = method == kHttpVerbHEAD ? null : bytes, result = Result.Success };
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return new Response { error = "Cannot connect to destination host", result = Result.ConnectionError };
            }
        }

        static async Task<Response> SendHttp(Uri address, string verb, byte[] body, string contentType, Dictionary<string, string> headers,
            CertificateHandler certificates, int redirectsLeft, CancellationToken cancel)
        {
            var handler = new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false };
            if (certificates != null)
                handler.ServerCertificateCustomValidationCallback = (msg, cert, chain, errors) => certificates.Validate(cert.GetRawCertData());
            try
            {
                using (var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
                {
                    while (true)
                    {
                        using (var message = new HttpRequestMessage(new HttpMethod(verb), address))
                        {
                            if (body != null)
                            {
                                message.Content = new ByteArrayContent(body);
                                if (contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                            }
                            foreach (var kv in headers)
                            {
                                if (message.Headers.TryAddWithoutValidation(kv.Key, kv.Value)) continue;
                                if (message.Content != null)
                                {
                                    message.Content.Headers.Remove(kv.Key);
                                    message.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                                }
                            }
                            using (HttpResponseMessage reply = await client.SendAsync(message, cancel).ConfigureAwait(false))
                            {
                                int code = (int)reply.StatusCode;
                                Uri location = reply.Headers.Location;
                                if (code >= 300 && code < 400 && location != null)
                                {
                                    if (redirectsLeft-- <= 0)
                                        return new Response { code = code, error = "Redirect limit exceeded", result = Result.ConnectionError };
                                    address = location.IsAbsoluteUri ? location : new Uri(address, location);
                                    if (!address.IsLoopback || (address.Scheme != "http" && address.Scheme != "https"))
                                        return new Response { code = code, error = "Cannot connect to destination host (only loopback hosts are reachable here)", result = Result.ConnectionError };
                                    if (code == 303 || ((code == 301 || code == 302) && verb == kHttpVerbPOST)) { verb = kHttpVerbGET; body = null; }
                                    continue;
                                }
                                var response = new Response { code = code, headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) };
                                foreach (var h in reply.Headers) response.headers[h.Key] = string.Join(", ", h.Value);
                                foreach (var h in reply.Content.Headers) response.headers[h.Key] = string.Join(", ", h.Value);
                                response.body = verb == kHttpVerbHEAD ? null : await reply.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
                                if (code >= 400)
                                {
                                    response.error = "HTTP/1.1 " + code + " " + reply.ReasonPhrase;
                                    response.result = Result.ProtocolError;
                                }
                                else response.result = Result.Success;
                                return response;
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return new Response { error = "Request timeout", result = Result.ConnectionError };
            }
            catch (HttpRequestException e)
            {
                return new Response { error = "Cannot connect to destination host: " + e.Message, result = Result.ConnectionError };
            }
        }

        // hands a finished worker task's response over on the polling thread
        void Poll()
        {
            // The worker's result reaches the request only when isDone, error, responseCode,
            // result or downloadProgress is read, directly or through
            // UnityWebRequestAsyncOperation.OnFrame and progress. Until then the DownloadHandler
            // holds nothing, whereas Unity feeds it data on its main thread without being asked.
            if (m_done || m_task == null || !m_task.IsCompleted) return;
            Response response = m_task.IsFaulted
                ? new Response { error = m_task.Exception.GetBaseException().Message, result = Result.ConnectionError }
                : m_task.Result;
            Finish(response);
        }

        void Finish(Response response)
        {
            lock (m_requestHeaders) FinishLocked(response);
        }

        void FinishLocked(Response response)
        {
            if (m_done || m_finishing) return;
            m_finishing = true;
            m_responseCode = response.code;
            m_responseHeaders = response.headers;
            m_error = response.error;
            m_result = response.result;
            if (uploadHandler != null) uploadHandler.progress = 1f;
            if (response.body != null) m_downloadedBytes = (ulong)response.body.Length;
            if (downloadHandler != null && response.result != Result.ConnectionError)
            {
                bool accepted;
                try { accepted = downloadHandler.Deliver(response.body); }
                catch (Exception e) { accepted = false; downloadHandler.m_error = e.Message; }
                if ((!accepted || downloadHandler.error != null) && m_error == null)
                {
                    m_error = downloadHandler.error ?? "Download handler refused the data";
                    m_result = Result.DataProcessingError;
                }
            }
            m_done = true;
            m_operation?.Done();
        }

        // ---- escaping (form encoding: space as '+', other reserved bytes as %XX) ----
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return "";
            var sb = new StringBuilder();
            foreach (byte b in (e ?? Encoding.UTF8).GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!*()".IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }

    // finishes when its request is done: at once for files and refused hosts, else on the frame
    // that sees the worker task complete
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public override float progress { get { return isDone ? 1f : Mathf.Max(0f, webRequest.downloadProgress); } }
        internal void Done() { Finish(); }
        protected internal override void OnFrame() { if (webRequest.isDone) Finish(); }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        }
    }
}
