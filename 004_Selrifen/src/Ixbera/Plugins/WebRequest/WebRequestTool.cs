/*
 * Synchronous HttpWebRequest helpers plus a Unity coroutine download. CreateRequest builds a GET
 * request with no proxy, HTTP/1.0, no keep-alive, no redirects and 10-second timeouts.
 * GetResponseToByte sends that request and reads the whole body into a byte array, returning null
 * on a WebException. DownloadFile polls a UnityWebRequest and hands the bytes to the callback only
 * when no HTTP or network error was reported.
 */
using System.IO;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using Ixbera.Plugins.WebRequest;
using System;
using UnityEngine.Networking;

namespace Ixbera.Plugins.WebRequest {

    public class WebRequestTool
    {
        //统一验证所有HTTPS的网址
        public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts a certificate only when SSL reports no policy errors at all; any name
            // mismatch or chain problem rejects it.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        //创建请求
        public static HttpWebRequest CreateRequest(string url)
        {
            HttpWebRequest request = null;
            request = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
            //绕过代理服务器代理，WiFi下获取xml失败
            request.Proxy = null;
            //设置Http协议的版本为1.0
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "GET";
            //设置为短连接，否则请求会报错
            request.KeepAlive = false;
            request.AllowAutoRedirect = false;
            request.ServicePoint.Expect100Continue = false;
            // This is a process-wide setting, reapplied on every call, so it also governs
            // connections opened by other code.
            ServicePointManager.DefaultConnectionLimit = 2;

            //设置连接超时时间
            request.Timeout = 10 * 1000;
            request.ReadWriteTimeout = 10 * 1000;
            if (url.StartsWith("https://"))
            {
                // Replaces the process-wide validation callback, so every later HTTPS connection
                // in the process uses CheckValidationResult.
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            }
            else
            {
                request.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:19.0) Gecko/20100101 Firefox/19.0";
            }
            return request;
        }

        //字节流流的方式获取数据
        public static byte[] GetResponseToByte(HttpWebRequest request, long byteSize = 1024)
        {
            try
            {
                byte[] buff = null;
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    int readSize;
                    // byteSize is only the chunk size, not a limit. A 2,500-byte body with the
                    // default 1024 is read in passes of up to 1024 bytes until Read returns 0.
                    byte[] tempByte = new byte[byteSize];
                    MemoryStream tempStream = new MemoryStream();
                    Stream stream = response.GetResponseStream();
                    while ((readSize = stream.Read(tempByte, 0, tempByte.Length)) > 0)
                        tempStream.Write(tempByte, 0, readSize);
                    buff = tempStream.ToArray();
                    tempStream.Close();
                }
                return buff;
            }
            catch (WebException ex)
            {
                // Only WebException is caught, and GetResponse throws it for HTTP error statuses
                // too, so those return null. Other exception types propagate to the caller.
                LogFile.Instance.LogError("Get Response Error,  Msg : {0}", ex.Message);
                return null;
            }
        }

        public static IEnumerator DownloadFile(string url, Action<byte[]> downloadCallback)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.SendWebRequest();
            while (!request.isDone)
            {
                yield return 0;
            }

            // On failure the error is logged and the coroutine ends without calling
            // downloadCallback, so the caller receives nothing.
            if (request.isHttpError || request.isNetworkError)
            {
                LogFile.Instance.LogError("DownloadFile Error,  Msg : {0}", request.error);
                yield break;
            }

            // isDone is already true after the wait loop, so this branch runs whenever no error
            // was reported.
            if (request.isDone)
            {
                byte[] results = request.downloadHandler.data;
                if (downloadCallback != null) downloadCallback(results);
            }
        }
    }
}
