/*
 * Reads launcher arguments into CommandLineArgs when the object is built, then works from those
 * values. It builds a local WebSocket address, reports account, role and point data to a partner
 * HTTP service through IxberaPlatformTool.RequestPost, and sends payment commands through
 * UnityWebSocketClient. The constructor hooks ResultCallback onto the WebSocket singleton, so its
 * replies reach OnSdkCallBack. Init registers the account, and ReqLogin builds a success reply
 * straight from the arguments without any network call.
 */
using System;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;

public class RENMEVANPlatform : PCPlatformBase
{
    const string regAccount = "/Report/regAccount";
    const string regChar = "/Report/regChar";
    const string getUerInfo = "/Sns/getUserInfo";
    const string point = "/Report/point";

    // 惠州
    const string gameId = "YOUR_GAME_ID";
    const string gameKey = "YOUR_GAME_KEY";

    // 广州
    const string appid = "YOUR_APP_ID";
    const string appKey = "YOUR_APP_KEY";

    //LANNORIX
    const string LANNORIXGameId = "YOUR_LANNORIX_GAME_ID";

    const string URL_SDK = "https://sdk.partnerplatform.example";

    public RENMEVANPlatform()
    {
        string[] commands = Environment.GetCommandLineArgs();
        // Element 0 holds the executable path, so the scan runs only when at least one real
        // argument was passed.
        if (commands != null && commands.Length > 1)
        {
            for (int i = 0; i < commands.Length; i++)
            {
                // Like the other launcher arguments this one is "name=value"; every non-digit is
                // stripped. For example, "-port=8080" gives 8080.
                if (commands[i].Contains("port="))
                {
                    string temp = Regex.Replace(commands[i], "[^0-9]+", "");
                    // An argument holding "port=" but no digits leaves an empty string, and
                    // int.Parse then throws out of the constructor.
                    CommandLineArgs.AddField("Port", int.Parse(temp));
                }
                if (commands[i].Contains("id="))
                {
                    CommandLineArgs.AddField("Openid", Regex.Replace(commands[i], "id=", ""));
                }
                // "pfkey=" also contains "key=", so it is excluded here. The HasField guard keeps
                // only the first argument that matches.
                if (commands[i].Contains("key=") && !commands[i].Contains("pfkey=") && !CommandLineArgs.HasField("Key"))
                {
                    CommandLineArgs.AddField("Key", Regex.Replace(commands[i], "key=", ""));
                }
                if (commands[i].Contains("pfkey="))
                {
                    CommandLineArgs.AddField("Pfkey", Regex.Replace(commands[i], "pfkey=", ""));
                }
            }
        }
        Debug.Log("获取到启动参数:" + CommandLineArgs.ToString());
        //服务器回调函数赋值
        UnityWebSocketClient.Instance.ResultSdkCallBack = ResultCallback;

    }

    public override void Init()
    {
        RegOpenidAccount();
    }

    /// <summary>
    /// 返回WebSocketsdk地址
    /// </summary>
    /// <returns></returns>
    public override string GetAddress()
    {
        if (CommandLineArgs.IsNull) return null;
        if (string.IsNullOrEmpty(address))
        {
            address = "ws://localhost:" + GetCommandLineArgs("Port") + "/websocket/" + GetCommandLineArgs("Openid");
        }

        return address;
    }

    /// <summary>
    /// 回调数据处理函数
    /// </summary>
    /// <param name="result"></param>
    protected override void ResultCallback(string result)
    {
        if (OnSdkCallBack != null)
        {
            OnSdkCallBack(result);
        }
    }

    /// <summary>
    /// 广州不支持接口
    /// </summary>
    void RegOpenidAccount()
    {
        JSONObject info = new JSONObject();
        info.AddField("gameid", gameId);
        info.AddField("channel", "QQOpen");
        info.AddField("pf", "qqgame");
        info.AddField("account", GetCommandLineArgs("Openid"));
        info.AddField("session_key", GetCommandLineArgs("Key"));
        info.AddField("pfkey", GetCommandLineArgs("Pfkey"));
        info.AddField("os", 3);
        info.AddField("via", "qqgame");
        // The reply is only logged and nothing waits on it. The coroutine runs on
        // Common.Root.coro.
        IxberaPlatformTool.RequestPost(URL_SDK + regAccount, info.ToString(), (st) =>
        {
            Debug.Log(st);
        });
    }

    //登陆
    public override void ReqLogin()
    {
        if (!string.IsNullOrEmpty(GetCommandLineArgs("Openid")))
        {
            JSONObject obj = new JSONObject();
            obj.AddField("userid", GetCommandLineArgs("Openid"));
            obj.AddField("username", "");
            obj.AddField("token", GetCommandLineArgs("Key"));
            // The reply has the form "LoginCallback_Success_" followed by the JSON text of obj. It
            // goes through ResultCallback, the same path that WebSocket replies take. When Openid
            // is empty, nothing is reported at all.
            ResultCallback(string.Format("{0}_{1}_{2}", "LoginCallback", "Success", obj));
        }
    }

    //到角色界面上报
    public override void CreateRole(string roleInfo)
    {
        // roleInfo must be JSON with serverno, server_name, role_id and role_name. Each value is
        // serialized and then has its quote characters stripped, so both string and numeric fields
        // end up as plain text.
        JSONObject rolejb = new JSONObject(roleInfo);
        JSONObject info = new JSONObject();
        info.AddField("gameid", gameId);
        info.AddField("channel", "QQOpen");
        info.AddField("account", GetCommandLineArgs("Openid"));
        info.AddField("pf", "qqgame");
        info.AddField("via", "qqgame");
        info.AddField("zoneid", rolejb.GetField("serverno").ToString().Replace("\"", ""));//角色所在区服ID
        info.AddField("zonename", rolejb.GetField("server_name").ToString().Replace("\"", ""));//角色所在区服名称
        info.AddField("roleid", rolejb.GetField("role_id").ToString().Replace("\"", ""));
        info.AddField("rolename", rolejb.GetField("role_name").ToString().Replace("\"", ""));
        IxberaPlatformTool.RequestPost(URL_SDK + regChar, info.ToString());
    }

    public override void GetUserInfo()
    {
    }

    //运营数据统计
    public override void StatisticalData(PlatformInterface.StatisticalType statisticalType, params string[] args)
    {
        switch (statisticalType)
        {
            case PlatformInterface.StatisticalType.DATA_CREATE_ROLE:                             // 创建角色
                // args[0] is the role JSON that CreateRole parses.
                CreateRole(args[0]);                                                            // 到角色界面上报
                break;
            case PlatformInterface.StatisticalType.CUSTOM_EVENT:
                // CUSTOM_EVENT needs three arguments: a numeric point id, a point type and a
                // numeric count. Fewer arguments, or values that are not numbers, throw here.
                SendPoint(int.Parse(args[0]), args[1], int.Parse(args[2]));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 点数据上报
    /// </summary>
    /// <param name="pointid"></param>
    /// <param name="pointtype"></param>
    /// <param name="pointnum"></param>
    void SendPoint(int pointid, string pointtype, int pointnum)
    {
        JSONObject info = new JSONObject();
        info.AddField("gameid", gameId);
        info.AddField("channel", "QQOpen");
        info.AddField("account", GetCommandLineArgs("Openid"));
        info.AddField("pf", "qqgame");
        info.AddField("pointid", pointid);
        info.AddField("pointtype", pointtype);
        info.AddField("pointnum", pointnum);
        IxberaPlatformTool.RequestPost(URL_SDK + point, info.ToString(), (st) =>
        {
            SimpleJSON.JSONNode json = SimpleJSON.JSONNode.Parse(st);
            // Only a parsed reply whose "ret" field is 0 counts as success. A reply that fails to
            // parse, or any other code, is written to the error log.
            if (json == null || json["ret"].AsInt != 0)
            {
                LogFile.Instance.LogError("打点上报出现异常，json：{0}", st);
            }
        });
    }

    //充值
    public override void Pay(string agrs)
    {
        JSONObject infojso = new JSONObject(agrs);
        Dictionary<string, string> map = infojso.ToDictionary();
        // orderExt holds JSON with escaped quotes inside the outer JSON. Removing the backslashes
        // turns it back into text that parses. If the key is absent, the dictionary lookup throws.
        JSONObject Oinfojso = new JSONObject(map["orderExt"].Replace("\\", ""));
        JSONObject infoPayJS = new JSONObject();
        infoPayJS.AddField("action", "buy");
        infoPayJS.AddField("appid", 1109981688);
        infoPayJS.AddField("goodstokenurl", Oinfojso.GetField("goodstokenurl"));
        infoPayJS.AddField("openid", GetCommandLineArgs("Openid"));
        infoPayJS.AddField("openkey", GetCommandLineArgs("Key"));
        // pay_sandbox may arrive as a quoted string or as a bare number. Stripping the quotes lets
        // Convert.ToInt32 read either form.
        int sandbox = Convert.ToInt32(Oinfojso.GetField("pay_sandbox").ToString().Replace("\"", ""));
        infoPayJS.AddField("sandbox", sandbox);
        // The payload is URL-encoded because it is placed inside the quoted "param" value of a
        // command string built by hand. Raw JSON quotes would end that value too early.
        string info = URLEncode(infoPayJS.ToString());
        UnityWebSocketClient.Instance.SendAsync("{ \"cmd\":\"pay\", \"param\":\"" + info + "\"}");
    }

    //续费 -- 充值
    public override void Pay_VIP()
    {
        JSONObject infojso = new JSONObject();
        infojso.AddField("action", "buy");
        infojso.AddField("appid", 1109981688);
        infojso.AddField("openid", GetCommandLineArgs("Openid"));
        infojso.AddField("openkey", GetCommandLineArgs("Pfkey"));
        string info = URLEncode(infojso.ToString());
        UnityWebSocketClient.Instance.SendAsync("{ \"cmd\":\"buy_vip\", \"param\":\"" + info + "\"}");
    }

    public override void Custom_Msg(string json)
    {
        JSONObject infojso = new JSONObject(json);
        // The caller's JSON is sent unchanged except for the added "cmd" field, which marks it as
        // an open_web command for the SDK.
        infojso.AddField("cmd", "open_web");
        UnityWebSocketClient.Instance.SendAsync(infojso.ToString());
    }

    /// <summary>
    /// URL编码
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    string URLEncode(string url)
    {
        // Uri.EscapeDataString encodes every reserved character, including quotes, braces and
        // colons.
        return Uri.EscapeDataString(url);
    }
}
