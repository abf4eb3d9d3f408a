using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace Selrifen.Update.Manager
{
    /// <summary>
    /// Fetches one file, trying the same file on each CDN in turn until one answers with the right
    /// bytes. Tick polls it (once a frame on the main thread); Wait blocks until it is done.
    /// </summary>
    public sealed class FileDownload
    {
        public enum Error { None, Network, NotFound, Md5, Write }

        public readonly string[] urls;
        public readonly string dest;        // null: the bytes are kept in memory
        public readonly string md5;         // null: not checked

        public byte[] bytes;
        public Error error = Error.None;
        public string message;              // what the first CDN's failure said

        string m_why;
        public bool done;
        public long received;
        public string url { get { return m_index < urls.Length ? urls[m_index] : null; } }

        UnityWebRequest m_request;
        int m_index;

        public FileDownload(string[] urls, string dest, string md5)
        {
            this.urls = urls ?? new string[0];
            this.dest = dest;
            this.md5 = string.IsNullOrEmpty(md5) ? null : md5.ToLowerInvariant();
        }

        /// <summary>
        /// The URLs of relPath on each CDN (base URLs; empty ones are left out).
        /// </summary>
        public static string[] Urls(string relPath, params string[][] cdnLists)
        {
            var list = new System.Collections.Generic.List<string>();
            foreach (var cdns in cdnLists)
            {
                if (cdns == null) continue;
                foreach (var cdn in cdns)
                {
                    if (string.IsNullOrEmpty(cdn) || string.IsNullOrEmpty(cdn.Trim())) continue;
                    string url = cdn.Trim().TrimEnd('/') + "/" + relPath.TrimStart('/');
                    if (!list.Contains(url)) list.Add(url);
                }
            }
            return list.ToArray();
        }

        public static string Md5Hex(byte[] data)
        {
            return ToHex(MD5.HashData(data));
        }

        public static string Md5File(string path)
        {
            using (var fs = File.OpenRead(path))
                return ToHex(MD5.HashData(fs));
        }

        static string ToHex(byte[] hash)
        {
            var sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// True once done: error is None when a CDN gave the file, else the first CDN's failure.
        /// </summary>
        public bool Tick()
        {
            if (done) return true;
            if (m_request == null)
            {
                if (m_index >= urls.Length)
                {
                    if (error == Error.None) error = Error.Network;
                    done = true;
                    return true;
                }
                m_request = UnityWebRequest.Get(urls[m_index]);
                m_request.SendWebRequest();
            }
            if (!m_request.isDone) return false;

            Error e = Take(m_request);
            m_request.Dispose();
            m_request = null;
            if (e == Error.None)
            {
                error = Error.None;
                done = true;
                return true;
            }
            // the first CDN's failure is the one reported when every CDN fails
            if (m_index == 0)
            {
                error = e;
                message = m_why;
            }
            m_index++;
            return false;
        }

        public void Wait(Func<bool> cancel = null)
        {
            while (!Tick())
            {
                if (cancel != null && cancel())
                {
                    Cancel();
                    return;
                }
                Thread.Sleep(2);
            }
        }

        public void Cancel()
        {
            if (m_request != null)
            {
                m_request.Abort();
                m_request.Dispose();
                m_request = null;
            }
            error = Error.Network;
            done = true;
        }

        Error Take(UnityWebRequest request)
        {
            m_why = request.url + ": " + request.error + " (" + request.responseCode + ")";
            if (!string.IsNullOrEmpty(request.error) || (request.responseCode != 0 && request.responseCode != 200))
                return request.responseCode == 404 ? Error.NotFound : Error.Network;
            byte[] data = request.downloadHandler.data ?? new byte[0];
            string got = md5 != null ? Md5Hex(data) : null;
            if (got != md5)
            {
                m_why = request.url + ": MD5 " + got + " is not " + md5;
                return Error.Md5;
            }
            received = data.Length;
            if (dest == null)
            {
                bytes = data;
                return Error.None;
            }
            try
            {
                string dir = Path.GetDirectoryName(dest);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                // written aside first, so that a broken write never leaves half a file in place
                string tmp = dest + ".tmp";
                File.WriteAllBytes(tmp, data);
                File.Move(tmp, dest, true);
                return Error.None;
            }
            catch (Exception e)
            {
                LogFile.Instance.LogError("write {0} failed: {1}", dest, e.Message);
                return Error.Write;
            }
        }
    }
}
