/*
 * Gives the game a platform layer for two launcher types, told apart by
 * ChanelDifine.CurPlatformType being PC_Falsh or not. The constructor copies recognized process
 * arguments into command-line args, tells the BRALETECHelper instance whether any were found, and
 * starts the IP lookup. Init then authenticates with the process window and uid and registers the
 * account. ReqLogin turns the stored args into a login-success callback, and Pay packs an order
 * into one pipe-separated string for the SDK. StatisticalData sends role, login, level-up, logout
 * and custom events; all of these except the registration POSTs become query strings appended to
 * URL_SDK.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Ixbera.Plugins.WebRequest;
using BRALETEC;
using UnityEngine;

/// <summary>
/// Adapter for the Steam and Flash launchers. Login data comes from process arguments, payments go
/// through the BRALETECHelper SDK, and events are reported as GET queries to URL_SDK and as POSTs
/// to sdk.talsatix.com.
/// </summary>
public class SteamFlashPlatform : PCPlatformBase
{
    /// <summary>
    /// Created at the end of the constructor; Pay, ExitGame and UserAuthentic all depend on it.
    /// </summary>
    BRALETECHelper sdk;
    private string URL_SDK { get => _URL_SDK; }
    private const string _URL_SDK= "http://203.0.113.10:2121";
    /// <summary>
    /// Cached client address; GetIp fills it through a background download.
    /// </summary>
    string ip = string.Empty;

    private const string regAccount = "/Report/regAccount";
    private const string regChar = "/Report/regChar";
    private const string login = "/Report/login";
    private const string URL_SDK__jh = "https://sdk.talsatix.com";
    private const string gameId = "YOUR_GAME_ID";

    public SteamFlashPlatform()
    {

        // Becomes 1 as soon as any recognized argument is seen, and is then passed to
        // sdk.SYIsparameter.
        int isparameter = 0;
        String[] diff = System.Environment.GetCommandLineArgs();
        // At least one argument after the executable path is required; otherwise nothing is parsed
        // and isparameter stays 0.
        if (diff != null && diff.Length > 1)
        {
            for (int i = 0; i < diff.Length; i++)
            {
                // The uid and sid branches match only on their "key:" prefix. The other branches
                // use Contains, so one argument can still hit more than one of them.
                if (diff[i].Contains("auth_key"))
                {
                    isparameter = 1;
                    // Every occurrence of "auth_key:" is removed, so "auth_key:abc" is stored as
                    // abc. An argument that merely contains auth_key is stored whole.
                    SetCommandLineArgs("auth_key", Regex.Replace(diff[i], "auth_key:", ""));
                }
                if (diff[i].StartsWith("uid:"))
                {
                    isparameter = 1;
                    SetCommandLineArgs("uid", Regex.Replace(diff[i], "uid:", ""));
                }
                if (diff[i].StartsWith("sid:"))
                {
                    isparameter = 1;
                    SetCommandLineArgs("sid", Regex.Replace(diff[i], "sid:", ""));
                }
                if (diff[i].Contains("extraInfo"))
                {
                    isparameter = 1;
                    // "extraInfo:" is removed and only the text before the first comma is decoded.
                    // For example, "extraInfo:<b64>,x" decodes <b64>, and the decoded "{pUid=3,
                    // cUid=4}" becomes the fields pUid=3 and cUid=4.
                    var s1 = Regex.Replace(diff[i], "extraInfo:", "").Split(',');
                    var s2 = Base64Decrypt(s1[0]).Replace("{", "").Replace("}", "").Replace(" ", "").Split(',');

                    foreach (string st1 in s2)
                    {
                        var s3 = st1.Split('=');
                        // Only the value up to a second '=' is kept. A piece without '=' throws
                        // IndexOutOfRangeException.
                        CommandLineArgs.AddField(s3[0], s3[1].ToString());
                    }
                }
            }
        }
        Debug.Log(Environment.CommandLine);
        sdk = new BRALETECHelper();
        sdk.SYIsparameter(isparameter);
        // Starting the lookup here gives ip a chance to be filled before the first report reads
        // it.
        GetIp();
    }

    public override void Init()
    {
        // UserAuthentic comes after base.Init and before registration; it needs the uid parsed in
        // the constructor.
        base.Init();

        UserAuthentic();

        RegOpenidAccount();
    }

    void RegOpenidAccount()
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.AddField("gameid", gameId);
        jsonObject.AddField("channel", "Joint");
        // PC_Falsh gives "flash" and "scene=flash"; every other platform type is reported as
        // steam.
        jsonObject.AddField("pf", ChanelDifine.CurPlatformType == PlatformType.PC_Falsh ? "flash": "steam");
        jsonObject.AddField("account", GetCommandLineArgs("uid"));
        jsonObject.AddField("os", 3);
        jsonObject.AddField("via", ChanelDifine.CurPlatformType == PlatformType.PC_Falsh ? "scene=flash" : "scene=steam");
        Debug.Log(jsonObject);
        IxberaPlatformTool.RequestPost(URL_SDK__jh + regAccount, jsonObject.ToString());
    }

    public void CreateRole_jh(string roleInfo)
    {
        JSONObject sdata = new JSONObject(roleInfo);

        JSONObject jsonObject = new JSONObject();
        jsonObject.AddField("gameid", gameId);
        jsonObject.AddField("channel", "Joint");
        jsonObject.AddField("account", GetCommandLineArgs("uid"));
        jsonObject.AddField("pf", ChanelDifine.CurPlatformType == PlatformType.PC_Falsh ? "flash": "steam" );
        jsonObject.AddField("via", ChanelDifine.CurPlatformType == PlatformType.PC_Falsh ? "scene=flash" : "scene=steam");
        jsonObject.AddField("zoneid", sdata.GetField("serverno").ToString().Replace("\"", ""));
        jsonObject.AddField("zonename", sdata.GetField("server_name").ToString().Replace("\"", ""));
        jsonObject.AddField("roleid", sdata.GetField("role_id").ToString().Replace("\"", ""));
        jsonObject.AddField("rolename", sdata.GetField("role_name").ToString().Replace("\"", ""));
        IxberaPlatformTool.RequestPost(URL_SDK__jh + regChar, jsonObject.ToString());
    }

    public void LoginRole_jh(string roleInfo)
    {
        JSONObject sdata = new JSONObject(roleInfo);
        // pf_channel is reused for via, so via is sent without the "scene=" prefix that
        // registration uses.
        var pf_channel = ChanelDifine.CurPlatformType == PlatformType.PC_Falsh ? "flash" : "steam";
        JSONObject jsonObject = new JSONObject();
        jsonObject.AddField("gameid", gameId);
        jsonObject.AddField("channel", "Joint");
        jsonObject.AddField("pf",pf_channel);
        jsonObject.AddField("via", pf_channel);
        jsonObject.AddField("account", GetCommandLineArgs("uid"));
        IxberaPlatformTool.RequestPost(URL_SDK__jh + login, jsonObject.ToString());
    }
    public override void ReqLogin()
    {
        Debug.Log("开始登陆");
        // When no arguments were recognized, ReqLogin raises no callback.
        if (CommandLineArgs.Count > 0)
        {
            JSONObject result = new JSONObject();
            result.AddField("userid", GetCommandLineArgs("uid"));
            result.AddField("username", "");
            // Both token and gToken carry the same auth_key value.
            result.AddField("token", GetCommandLineArgs("auth_key"));
            result.AddField("code", 200);
            result.AddField("gToken", GetCommandLineArgs("auth_key"));
            // These three fields are expected from the decoded extraInfo block.
            result.AddField("pUid", CommandLineArgs["pUid"]);
            result.AddField("cUid", CommandLineArgs["cUid"]);
            result.AddField("isAntiAddiction", CommandLineArgs["isAntiAddiction"]);
            ResultCallback(string.Format("LoginCallback_Success_{0}", result));
        }
    }

    public override void Pay(string agrs)
    {
        JSONObject jsonObject = new JSONObject(agrs);
        var dict = jsonObject.ToDictionary();
        // Backslashes are stripped so the escaped JSON in orderExt is passed on as plain JSON
        // text.
        var orderExt = dict["orderExt"].Replace("\\", "");
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // The payload is serverId|uid|productCode|price|orderExt. For example, server 5, uid 77,
        // product p1 and price 6 give "5|77|p1|6|{...}".
        builder.Append(dict["serverId"] + "|");
        builder.Append(GetCommandLineArgs("uid") + "|");
        builder.Append(dict["productCode"] + "|");
        builder.Append(dict["price"] + "|");
        builder.Append(orderExt);
        sdk.SyPay(builder.ToString().Replace("\"", "\""));
    }

    public override void StatisticalData(PlatformInterface.StatisticalType statisticalType, params string[] args)
    {
        switch (statisticalType)
        {
            case PlatformInterface.StatisticalType.DATA_CREATE_ROLE:
                CreateRole(args[0]);
                CreateRole_jh(args[0]);
                break;
            case PlatformInterface.StatisticalType.DATA_ENTER_GAME:
                LoginGame(args[0]);
                LoginRole_jh(args[0]);
                break;
            case PlatformInterface.StatisticalType.DATA_ROLE_LEVELUP:
                RoleInfoChange(args[0]);

                break;
            case PlatformInterface.StatisticalType.DATA_EXIT_GAME:
                // args[0] is role JSON with the same fields LoginGame reads.
                ExitGamePoint(args[0]);

                break;
            case PlatformInterface.StatisticalType.CUSTOM_EVENT:
                // args[0] is either a ready-made JSON event or a value ChatPoint ignores.
                ChatPoint(args[0]);

                break;
        }
    }

    public override void CreateRole(string roleInfo)
    {
        JSONObject sdata = new JSONObject(roleInfo);
        JSONObject v = new JSONObject();
        v.AddField("push_type", "log");
        v.AddField("interface", "create_role");
        v.AddField("gkey", "YOUR_GAME_KEY");
        v.AddField("uid", GetCommandLineArgs("uid"));
        // Quotes that ToString adds to string values are removed, so "s12" in quotes is sent as
        // s12.
        v.AddField("server_id", sdata.GetField("serverno").ToString().Replace("\"", ""));
        v.AddField("oldsid", sdata.GetField("createSeverId").ToString().Replace("\"", ""));
        v.AddField("time", sdata.GetField("role_creat_time").ToString().Replace("\"", ""));
        v.AddField("roleid", sdata.GetField("role_id").ToString().Replace("\"", ""));
        v.AddField("rolename", sdata.GetField("role_name").ToString().Replace("\"", ""));
        v.AddField("ip", GetIp());
        v.AddField("prof", "");
        // Each field becomes key=value, joined by '&' in dictionary enumeration order, for example
        // push_type=log&interface=create_role&.... An empty value such as prof yields "prof=".
        Dictionary<string, string> data = v.ToDictionary();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (KeyValuePair<string, string> d in data)
        {
            if (sb.Length > 0)
            {
                sb.Append("&");
            }
            sb.Append(d.Key);
            sb.Append("=");
            sb.Append(d.Value);
        }
        // Values are appended without URL escaping; only ChatPoint escapes its content field.
        IxberaPlatformTool.RequestGet(URL_SDK + "?", sb.ToString().Replace("\"", "\""));
    }

    void RoleInfoChange(string info)
    {
        JSONObject sdata = new JSONObject(info);
        // If role_level cannot be parsed, lev stays 0 and nothing is sent.
        int.TryParse(sdata.GetField("role_level").ToString().Replace("\"", ""), out int lev);
        // Only levels 1, 2 and 30 are reported. For example, role_level "30" in quotes becomes 30
        // and is sent, while 29 is skipped.
        if (lev == 1 || lev == 2 || lev == 30)
        {
            JSONObject v = new JSONObject();
            v.AddField("push_type", "player");
            v.AddField("gkey", "YOUR_GAME_KEY");
            v.AddField("uid", GetCommandLineArgs("uid"));
            v.AddField("server_id", sdata.GetField("serverno").ToString().Replace("\"", ""));
            v.AddField("oldsid", sdata.GetField("createSeverId").ToString().Replace("\"", ""));
            v.AddField("playid", sdata.GetField("role_id").ToString().Replace("\"", ""));
            v.AddField("level", sdata.GetField("role_level").ToString().Replace("\"", ""));
            v.AddField("name", sdata.GetField("role_name").ToString().Replace("\"", ""));
            v.AddField("toptype", "fightvalue");
            v.AddField("topvalue", sdata.GetField("roleCombat").ToString().Replace("\"", ""));
            // roleSex "0" maps to "w"; anything else maps to "m".
            v.AddField("gender", sdata.GetField("roleSex").ToString().Replace("\"", "") == "0" ? "w" : "m");
            v.AddField("head", "");
            v.AddField("marry", "");
            v.AddField("job", sdata.GetField("roleOccName").ToString().Replace("\"", ""));
            v.AddField("map_id", sdata.GetField("mapId").ToString().Replace("\"", ""));
            v.AddField("rank", sdata.GetField("rank").ToString().Replace("\"", ""));
            // Flattened into the same query format as CreateRole.
            Dictionary<string, string> data = v.ToDictionary();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (KeyValuePair<string, string> d in data)
            {
                if (sb.Length > 0)
                {
                    sb.Append("&");
                }
                sb.Append(d.Key);
                sb.Append("=");
                sb.Append(d.Value);
            }
            IxberaPlatformTool.RequestGet(URL_SDK + "?", sb.ToString().Replace("\"", "\""));
        }
    }
    void LoginGame(string info)
    {
        JSONObject sdata = new JSONObject(info);
        JSONObject v = new JSONObject();
        v.AddField("push_type", "log");
        v.AddField("interface", "login");
        v.AddField("gkey", "YOUR_GAME_KEY");
        // uid comes from the uid arg parsed in the constructor.
        v.AddField("uid", GetCommandLineArgs("uid"));
        v.AddField("server_id", sdata.GetField("serverno").ToString().Replace("\"", ""));
        v.AddField("oldsid", sdata.GetField("createSeverId").ToString().Replace("\"", ""));
        v.AddField("roleid", sdata.GetField("role_id").ToString().Replace("\"", ""));
        v.AddField("time", sdata.GetField("role_creat_time").ToString().Replace("\"", ""));
        v.AddField("level", sdata.GetField("role_level").ToString().Replace("\"", ""));
        v.AddField("ip", GetIp());
        v.AddField("map_id", sdata.GetField("mapId").ToString().Replace("\"", ""));
        Dictionary<string, string> data = v.ToDictionary();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (KeyValuePair<string, string> d in data)
        {
            if (sb.Length > 0)
            {
                sb.Append("&");
            }
            sb.Append(d.Key);
            sb.Append("=");
            sb.Append(d.Value);
        }
        IxberaPlatformTool.RequestGet(URL_SDK + "?", sb.ToString().Replace("\"", "\""));
    }

    void ChatPoint(string args)
    {
        // An args value of exactly "8" is dropped before any JSON parsing.
        if (args == "8") return;
        JSONObject jsonData = new JSONObject(args);
        // Events without a push_type field send nothing.
        if (jsonData.HasField("push_type"))
        {
            Dictionary<string, string> data = jsonData.ToDictionary();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (KeyValuePair<string, string> d in data)
            {
                if (sb.Length > 0)
                {
                    sb.Append("&");
                }
                sb.Append(d.Key);
                sb.Append("=");
                // Only content is cleaned and escaped, so spaces, '&' or '=' typed in chat cannot
                // split the query. For example, "<t=0>hi & bye</t>" becomes hi%20%26%20bye.
                if (d.Key == "content")
                {
                    string value = d.Value;
                    value = value.Replace("<t=0>", "");
                    value = value.Replace("</t>", "");
                    sb.Append(Uri.EscapeDataString(value));
                }
                else
                {

                    sb.Append(d.Value);
                }
            }
            // Other fields are sent raw, as in the other GET reports.
            IxberaPlatformTool.RequestGet(URL_SDK + "?", sb.ToString().Replace("\"", "\""));
        }
    }

    void ExitGamePoint(string args)
    {
        JSONObject sdata = new JSONObject(args);
        JSONObject v = new JSONObject();
        v.AddField("push_type", "log");
        // Same fields as LoginGame; only interface differs, set to logout.
        v.AddField("interface", "logout");
        v.AddField("gkey", "YOUR_GAME_KEY");
        v.AddField("uid", GetCommandLineArgs("uid"));
        v.AddField("server_id", sdata.GetField("serverno").ToString().Replace("\"", ""));
        v.AddField("oldsid", sdata.GetField("createSeverId").ToString().Replace("\"", ""));
        v.AddField("roleid", sdata.GetField("role_id").ToString().Replace("\"", ""));
        v.AddField("time", sdata.GetField("role_creat_time").ToString().Replace("\"", ""));
        v.AddField("level", sdata.GetField("role_level").ToString().Replace("\"", ""));
        v.AddField("ip", GetIp());
        v.AddField("map_id", sdata.GetField("mapId").ToString().Replace("\"", ""));
        Dictionary<string, string> data = v.ToDictionary();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (KeyValuePair<string, string> d in data)
        {
            if (sb.Length > 0)
            {
                sb.Append("&");
            }
            sb.Append(d.Key);
            sb.Append("=");
            sb.Append(d.Value);
        }
        IxberaPlatformTool.RequestGet(URL_SDK + "?", sb.ToString().Replace("\"", "\""));
    }

    public override void ExitGame()
    {
        // Shutdown is delegated entirely to the SDK helper.
        sdk.SycallbackGame();
    }


    public override void UserAuthentic()
    {
        // The window handle and the uid from the constructor's argument parsing are handed to the
        // SDK together.
        IntPtr pHandle = Win32API.GetProcessWnd();
        sdk.SyUserAuthentic(pHandle, GetCommandLineArgs("uid"));
    }

    public string Base64Decrypt(string str)
    {
        // FormatException is thrown for text that is not valid Base64; the bytes are read as
        // UTF-8.
        var bytes = Convert.FromBase64String(str);
        return Encoding.UTF8.GetString(bytes);
    }

    string GetIp()
    {
        // The first calls may return an empty string until the download callback sets ip; after
        // that, the cached value is returned.
        if (string.IsNullOrEmpty(ip))
        {
            Common.Root.coro.RunCoroutine(WebRequestKit.DownloadText("https://icanhazip.com/", (st) =>
            {
                ip = st;
            }));
            Debug.Log(ip);
        }
        return ip;
    }
}
