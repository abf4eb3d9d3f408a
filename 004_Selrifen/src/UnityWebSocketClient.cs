/*
 * Keeps one persistent object that opens a WebSocket to the address given by PCPlatform. It logs
 * each connection event and hands every text message, unparsed, to ResultSdkCallBack. Init must
 * run first, because SendAsync only logs a failure unless the socket is open. Closing sends one
 * last text and then closes the socket; OnDestroy does this with "exitGame".
 */
using UnityEngine;
using UnityWebSocket;
using SimpleJSON;
using System;
using static PlatformInterface;

public class UnityWebSocketClient : MonoBehaviour
{
    /// <summary>
    /// Read only by SendAsync's failure log; the connection itself uses PCPlatform.GetAddress.
    /// </summary>
    public string address;
    private IWebSocket socket;
    public System.Action<string> ResultSdkCallBack;

    private static UnityWebSocketClient _instance;
    public static UnityWebSocketClient Instance
    {
        get
        {
            if (_instance == null)
            {
                // A new host object is created whenever _instance is null, including after the old
                // one has been destroyed.
                _instance = new GameObject("[UnityWebSocket]").AddComponent<UnityWebSocketClient>();
            }
            return _instance;
        }
    }

    public void Init()
    {
        PCPlatform.Init();

        string socketAddress = PCPlatform.GetAddress();

        // With no address no socket is created, so later sends and closes do nothing except log.
        if (string.IsNullOrEmpty(socketAddress))
        {
            LogFile.Instance.Log("webSocket  address is null");
            return;
        }
        Debug.Log("------UnityWebSocketClient------------Init----------------");
        socket = new WebSocket(socketAddress);
        socket.OnOpen += Socket_OnOpen;
        socket.OnMessage += Socket_OnMessage;
        socket.OnClose += Socket_OnClose;
        socket.OnError += Socket_OnError;
        LogFile.Instance.Log("Connecting...:{0}", PCPlatform.GetAddress());
        // The connect call returns at once; success is reported later through Socket_OnOpen.
        socket.ConnectAsync();
    }

    public void Init(string openid, string key, string pfkey, int port)
    {
    }

    void Start()
    {
        // Keeps the connection alive across scene loads.
        DontDestroyOnLoad(this);
    }

    private void Socket_OnOpen(object sender, OpenEventArgs e)
    {
        LogFile.Instance.Log("<color=#FFFF00>Connected...:{0}</color>", PCPlatform.GetAddress());
    }

    private void Socket_OnMessage(object sender, MessageEventArgs e)
    {
        // Binary frames are logged as errors and dropped without reaching the callback.
        if (e.IsBinary)
        {
            LogFile.Instance.LogError("收到大厅消息：此处收到消息是二进制，按照官方文档不应该接收到二进制流消息");
            return;
        }

        if (e.IsText)
        {
            LogFile.Instance.Log("收到大厅消息：" + e.Data);

            var jobj = JSON.Parse(e.Data);

            // The cmd field is read only for the log line; the callback gets the raw text.
            var cmd = jobj["cmd"].Value;

            LogFile.Instance.Log("收到大厅消息:cmd类型：{0}", cmd);

            ResultSdkCallBack?.Invoke(e.Data);

        }
    }

    private void Socket_OnClose(object sender, CloseEventArgs e)
    {
        LogFile.Instance.Log("Closed: StatusCode: {0}, Reason: {1}", e.StatusCode, e.Reason);
    }

    private void Socket_OnError(object sender, UnityWebSocket.ErrorEventArgs e)
    {
        LogFile.Instance.LogError("Error: {0}", e.Message);
    }


    public void SendAsync(string text)
    {
        if (!string.IsNullOrEmpty(text) && socket != null && socket.ReadyState == WebSocketState.Open)
        {
            LogFile.Instance.Log("SendAsync message...:{0}", text);
            socket.SendAsync(text);
        }
        else
        {
            LogFile.Instance.Log("SendAsync fail...:{0} Socket state :{1}", address, socket != null ? socket.ReadyState.ToString() : "null");
        }
    }

    public void CloseAsync(string exitGame)
    {
        LogFile.Instance.Log("GameExit :{0} ", exitGame);
        // Any state other than Closed, including Connecting, gets the exit text sent before the
        // close request.
        if (socket != null && socket.ReadyState != WebSocketState.Closed)
        {
            socket.SendAsync(exitGame);
            socket.CloseAsync();
        }
    }

    void OnDestroy()
    {
        CloseAsync("exitGame");
    }
}
