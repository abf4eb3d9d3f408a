/*
 * Runs GET downloads as MEC coroutines. Each builds a UnityWebRequest with the
 * WebRequestCertificate check and a buffer handler, then waits on Timing.HoldUntilDone. It then
 * passes UTF-8 text or raw bytes to the callback, or null on error. DownloadText retries up to
 * retryCount times and disposes each attempt's request in finally before starting the next.
 */
using System.Net;
using System.Collections;
using System.Collections.Generic;
using Ixbera.Plugins.WebRequest;
using MEC;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Ixbera.Plugins.WebRequest {
    public class WebRequestKit {

        /// <summary>
        /// The callback fires once per attempt. Example with retryCount 3, two failures, then a
        /// success: callback(null), retryCallback(2), callback(null), retryCallback(1), then
        /// callback(text). If retryCount is 0 or less, the loop never runs and no callback fires.
        /// </summary>
        public static IEnumerator<float> DownloadText(string url, Action<string> callBack, int retryCount=1, Action<int> retryCallback=null){
            UnityWebRequest request=null;
            while(retryCount>0){
                try{
                    request = UnityWebRequest.Get(url);
                    request.certificateHandler =new WebRequestCertificate();
                    request.downloadHandler = new DownloadHandlerBuffer();
                    request.SendWebRequest();
                    yield return Timing.HoldUntilDone(request);
                    // Yields frame by frame until the request reports done, in case it is not
                    // finished after the hold.
                    while (!request.isDone){
                        yield return 0;
                    }
                    if (string.IsNullOrEmpty(request.error))
                    {
                        string result = System.Text.Encoding.UTF8.GetString(request.downloadHandler.data);
                        callBack?.Invoke(result);
                        // Leaves the retry loop on success; the finally block still disposes the
                        // request.
                        break;
                    }
                    else
                    {
                        Debug.LogError("下载异常:" + request.error+"::"+request.responseCode+"::"+request.url);
                        callBack?.Invoke(null);
                        retryCount--;
                        if(retryCallback!=null){
                            retryCallback(retryCount);
                        }
                    }

                }finally{
                    // Runs on every pass of the loop, so each retry starts with a fresh request
                    // object.
                    request.Dispose();
                }
            }
        }

        public static IEnumerator<float> DownloadBytes(string url, Action<byte[]> callBack){
            UnityWebRequest request=null;
            try{
                request = UnityWebRequest.Get(url);
                request.certificateHandler =new WebRequestCertificate();
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SendWebRequest();
                yield return Timing.HoldUntilDone(request);
                while (!request.isDone){
                    yield return 0;
                }
                if (string.IsNullOrEmpty(request.error))
                {
                    callBack?.Invoke(request.downloadHandler.data);
                }
                else
                {
                    Debug.LogError("下载异常:" + request.error+"::"+request.responseCode+"::"+request.url);
                    callBack?.Invoke(null);
                }

            }finally{
                request.Dispose();
            }
        }

        /// <summary>
        //URl转码
        /// </summary>
        /// <param name="srcText"></param>
        /// <returns></returns>
        public static string URLEncoding(string srcText) {
            // Percent-encodes characters that are not URL-safe using their UTF-8 bytes, so
            // non-ASCII text becomes multi-byte escapes.
            return UnityWebRequest.EscapeURL(srcText,Encoding.UTF8);
        }
    }
}
