using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using IxriNix;
using UnityEngine.Networking;
using MEC;
using System.Security.Cryptography;
using System.Text;

#if UNITY_STANDALONE || UNITY_WIN
#endif
using Ixbera.Plugins.WebRequest;



/// <summary>
/// 后台统一API 
/// 打点
/// 线上报错
/// </summary>
public class IxberaPlatformTool
{
    public const string LOG_TAG = "[IxberaPlatformTool]";
    const int APP_ID = 100;    // 从运营平台获得的分配给游戏的游戏ID
    const string SECRET_KEY = "YOUR_SECRET_KEY";    // 从运营平台获得的分配给游戏的SecretKey
    const string RSA_PUBLIC_KEY_XML = "<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>t83ODyKEk1H43392Q2t+SwLULu3HqhgXlmqV117qWHz2eYnVGVV9iF59T0C59PndoZNTSLXArEfxV444PGOPIlhIwS5iTP3lbHrd6M8J8koHF4LuRp95eaniYOA+9A3mhHvjszNJ63CVukbbTQy1QnAL3IgYgXh3SsZMnCn4t5U=</Modulus></RSAKeyValue>";    // 从运营平台获得的社区公钥
    const string URL_LOGCOLLECTION = "https://logcollection.gamebackend.example/v1/";

    static int PLATFORM = 1;
    static string _TID = null;
    public const int PID = 2;       // 易付通
    public const int GSSID = 0;     // 游戏服ID

    private static string _deviceID = null;
    public static string DeviceID
    {
        get
        {
            if (_deviceID != null) return _deviceID;
            return SystemInfo.deviceUniqueIdentifier;
        }
        set
        {
            _deviceID = value;
        }
    }
    private static string _imei = null;
    public static string IMEI
    {
        get
        {
            if (_imei != null) return _imei;
            return DeviceID;
        }
        set
        {
            _imei = value;
        }
    }
    private static string _device = null;
    public static string Device
    {
        get
        {
            if (_device != null) return _device;
            return "Unknown";
        }
        set
        {
            _device = value;
        }
    }
    private static string _package = null;
    public static string Package
    {
        get
        {
            if (_package != null) return _package;
            return string.Format("{0}_{1}", ChanelDifine.CurChanelType, ChanelDifine.CurSubChannelId);
        }
        set
        {
            _package = value;
        }
    }
    public static string AppVersion = "0.0.0";

    public static void LogError(string error)
    {
        Debug.LogError(LOG_TAG + "[ERROR]" + error);
    }

    static string EncryptRSA(string content)
    {
        if (string.IsNullOrEmpty(content)) return string.Empty;

        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        rsa.FromXmlString(RSA_PUBLIC_KEY_XML);

        byte[] contentBytes = System.Text.Encoding.UTF8.GetBytes(content);
        int bufferSize = (rsa.KeySize / 8) - 11;
        if (contentBytes.Length <= bufferSize)
        {
            byte[] cryptograph = rsa.Encrypt(contentBytes, false);
            return Convert.ToBase64String(cryptograph);
        }
        using (MemoryStream plaiStream = new MemoryStream(contentBytes))
        using (MemoryStream crypStream = new MemoryStream())
        {
            byte[] buffer = new byte[bufferSize];
            int bytesRead = plaiStream.Read(buffer, 0, bufferSize);
            while (bytesRead > 0)
            {
                byte[] temp = new byte[bytesRead];
                Array.Copy(buffer, 0, temp, 0, bytesRead);
                var cryptograph = rsa.Encrypt(temp, false);
                crypStream.Write(cryptograph, 0, cryptograph.Length);

                bytesRead = plaiStream.Read(buffer, 0, bufferSize);
            }

            return Convert.ToBase64String(crypStream.ToArray(), Base64FormattingOptions.None);
        }
    }

    static string EncryptSHA1Or256(string content, bool sha1)
    {
        if (string.IsNullOrEmpty(content)) return string.Empty;

        byte[] contentBytes = System.Text.Encoding.UTF8.GetBytes(content);
        byte[] buffer = sha1 ? new SHA1CryptoServiceProvider().ComputeHash(contentBytes) :
            new SHA256CryptoServiceProvider().ComputeHash(contentBytes);

        StringBuilder hashsb = new StringBuilder();
        for (int i = 0; i < buffer.Length; i++)
        {
            hashsb.Append(buffer[i].ToString("X2"));
        }

        return hashsb.ToString().ToLower();
    }



    public static string EncryptSHA1(string content)
    {
        return EncryptSHA1Or256(content, true);
    }

    public static string EncryptSHA256(string content)
    {
        return EncryptSHA1Or256(content, false);
    }

    private static string SignHeaders(Dictionary<string, string> headers, string data)
    {

        List<string> tmpList = new List<string>();
        foreach (var key in headers.Keys)
        {
            if (!string.IsNullOrEmpty(headers[key]))
            {
                int pos = -1;
                for (int i = 0; i < tmpList.Count; i++)
                {
                    var tmpStrs = tmpList[i];
                    var tmpStrs2 = key;
                    if (tmpStrs.Length > tmpStrs2.Length)
                    {
                        tmpStrs = tmpStrs.Substring(0, tmpStrs2.Length);
                    }
                    else if (tmpStrs.Length < tmpStrs2.Length)
                    {
                        tmpStrs2 = tmpStrs2.Substring(0, tmpStrs.Length);
                    }
                    if (tmpStrs2.CompareTo(tmpStrs) < 0)
                    {
                        pos = i;
                        break;
                    }
                }
                if (pos >= 0)
                {
                    tmpList.Insert(pos, key);
                }
                else
                {
                    tmpList.Add(key);
                }
            }
        }

        string content = "";
        for (int i = 0; i < tmpList.Count; i++)
        {
            var key = tmpList[i];
            string val = headers[key];
            content += key + val;
        }
        content = SECRET_KEY + content + data;
        return EncryptSHA256(content);
    }

    private static IEnumerator<float> HttpPostJsonWithHeadersReqDataPost(string reqUrl, string reqData,
        Action<string> callback = null)
    {

        var request = UnityWebRequest.Put(reqUrl, reqData);
        request.method = "POST";
        request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        request.SendWebRequest();

        yield return Timing.HoldUntilDone(request);
        while (!request.isDone) yield return 0;
        if (callback != null)
        {
            callback(request.downloadHandler.text);
        }

    }

    private static IEnumerator<float> HttpPostJsonWithHeadersReqDataGET(string reqUrl, string reqData,
        Action<string> callback = null)
    {
        Debug.Log(reqUrl+reqData);

        var request = UnityWebRequest.Get(reqUrl + reqData);
        request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        request.SendWebRequest();

        yield return Timing.HoldUntilDone(request);
        while (!request.isDone) yield return 0;
        if (callback != null)
        {
            callback(request.downloadHandler.text);
        }

    }

    private static IEnumerator<float> HttpPostJsonWithHeadersReqData(string reqUrl, Dictionary<string, string> reqHeaders,
        string reqData, bool useStream = false, Action<string> callback = null)
    {
        UnityWebRequest request = null;
        try
        {
            try
            {
                if (useStream)
                {
                    request = UnityWebRequest.Put(reqUrl, reqData);
                }
                else
                {
                    request = UnityWebRequest.Post(reqUrl, reqData);
                }
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
                if (reqHeaders != null)
                {
                    foreach (var key in reqHeaders.Keys)
                    {
                        request.SetRequestHeader(key, reqHeaders[key]);
                    }
                }
                request.SendWebRequest();
            }
            catch (Exception e)
            {
                LogError("WebRequstKit HttpPostJsonWithHeadersReqData Exception:" + e.Message + "\n" + e.StackTrace);
                if (callback != null)
                {
                    callback(e.Message);
                }
                throw e;
            }
            yield return Timing.HoldUntilDone(request);
            while (!request.isDone) yield return 0;
            if (string.IsNullOrEmpty(request.error))
            {
                if (callback != null)
                {
                    var ret = Encoding.UTF8.GetString(request.downloadHandler.data);
                    callback(ret);
                }
            }
            else
            {
                LogError("WebRequstKit HttpPostJsonWithHeadersReqData Error:" + request.error + "::" + request.responseCode + "::" + request.url);
                if (callback != null)
                {
                    callback(request.error);
                }
            }
        }
        finally
        {
            if (request != null)
            {
                request.Dispose();
            }
        }
    }

    private static Dictionary<string, string> MakePostHeaders(string data)
    {
        Dictionary<string, string> postHeaders = new Dictionary<string, string>();
        postHeaders.Add("appid", APP_ID.ToString());		    // 游戏ID
        postHeaders.Add("version", AppVersion);				// 游戏版本号
        postHeaders.Add("package", Package);				// 游戏安装包托管平台包名
        postHeaders.Add("channel", ((int)ChanelDifine.CurChanelType).ToString());  // 所在运营平台渠道
        postHeaders.Add("platform", PLATFORM.ToString());		// 所在运营平台渠道	
        postHeaders.Add("device", Device);				    // 设备型号 
        postHeaders.Add("deviceid", DeviceID);				// 设备id   
        postHeaders.Add("imei", IMEI);					    // 设备码
        postHeaders.Add("timestamps", GetTimestampsInSeconds().ToString());
        postHeaders.Add("sign", SignHeaders(postHeaders, data));
        return postHeaders;
    }

    public static int GetTimestampsInSeconds()
    {
        DateTime nowTime = DateTime.Now;
        nowTime = nowTime.ToUniversalTime();
        return (int)((nowTime.Ticks - 621355968000000000L) / 10000000L);
    }

    public static void Request(string url, string reqJson, bool useStream = false, Action<string> callback = null)
    {
        try
        {
            JSONObject jsonObject = new JSONObject();
            string data = EncryptRSA(reqJson);
            jsonObject.AddField("data", data);
            string reqData = jsonObject.ToString();
            Common.Root.coro.RunCoroutine(HttpPostJsonWithHeadersReqData(url, MakePostHeaders(reqData), reqData, useStream, callback));
        }
        catch (Exception e) {
            LogError("request Exception:" + e.Message + "\n" + e.StackTrace);
        }
    }

    public static void RequestPost(string url, string reqJson, Action<string> callback = null)
    {
        Common.Root.coro.RunCoroutine(HttpPostJsonWithHeadersReqDataPost(url, reqJson, callback));
    }

    public static void RequestGet(string url, string reqJson, Action<string> callback = null)
    {
        Common.Root.coro.RunCoroutine(HttpPostJsonWithHeadersReqDataGET(url, reqJson, callback));
    }

    private static string GetTID()
    {
        if (_TID == null)
        {
            _TID = System.Guid.NewGuid().ToString();
        }
        return _TID;
    }

    static void requestLogCollection(string ltype, string stype, string guid = "", string userid = "", string charid = "",
        string role = "", string info = "", string errInfo = "")
    {
        try
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("tid", GetTID());
            jsonObject.AddField("uuid", System.Guid.NewGuid().ToString());
            jsonObject.AddField("pid", PID);
            jsonObject.AddField("gssid", GSSID);
            jsonObject.AddField("guid", guid);
            jsonObject.AddField("userid", userid);
            jsonObject.AddField("charid", charid);
            jsonObject.AddField("role", role);
            jsonObject.AddField("token", "");
            jsonObject.AddField("ctime", IxberaPlatformTool.GetTimestampsInSeconds().ToString());
            jsonObject.AddField("ltype", ltype);
            jsonObject.AddField("stype", stype);
            jsonObject.AddField("info", info != null ? info : "");
            jsonObject.AddField("errInfo", errInfo != null ? errInfo : "");
            string reqData = jsonObject.ToString();
            IxberaPlatformTool.Request(URL_LOGCOLLECTION, reqData);
        }
        catch (Exception e)
        {
            LogError("requestLogCollection Exception: " + e.Message + "\n" + e.StackTrace);
        }
    }

    const string LTYPE_DEFAULT = "LTYPE_DEFAULT";       // 日志类型
    const string STYPE_DEFAULT = "STYPE_DEFAULT";       // 日志子类型

    /// <summary>
    /// 线上运营报错（部分需前端监测自行上报的）
    /// </summary>
    /// <param name="ltype"></param>
    /// <param name="stype"></param>
    public static void LogUpdateEvent(string ltype, string stype,
        string guid = "", string userid = "", string charid = "",
        string role = "", string info = "", string errInfo = "")
    {
        if (string.IsNullOrEmpty(ltype))
        {
            ltype = LTYPE_DEFAULT;
        }

        if (string.IsNullOrEmpty(stype))
        {
            stype = STYPE_DEFAULT;
        }

        requestLogCollection(ltype, stype, guid, userid, charid, role, info, errInfo);
    }

    /// <summary>
    /// 收到平台结果回调
    /// </summary>
    public interface IPlatformCallback
    {
        void OnResult(string result);
        void OnError(int errorCode, string showErrorMsg);
    }
}
