/*
 * Connects the game to a native desktop SDK and to two reporting endpoints. The constructor finds
 * this process's window. Init then calls UserAuthentic, which hands that window to
 * GameEngine_Init_f, keeps the native interface pointer on success, and unpacks the launcher's
 * parameter string into command-line args. RegOpenidAccount runs next and reads those args.
 * ReqLogin, Pay and the report builders then rely on the same args, mostly uid. StatisticalData
 * turns game events into JSON POSTs, and ExitGame releases the native interface. The client IP
 * used in reports is fetched in the background and cached in ip.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using BRALETEC;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RoundPlatform : PCPlatformBase
{

    /// <summary>
    /// Target for the CreateRole and LoginGame posts; the registration reports go to URL_SDK__jh
    /// instead.
    /// </summary>
    private string URL_SDK { get => _URL_SDK_360; }
    private const string _URL_SDK_360 = "http://dd.mgame.360.cn/t/gameinfo/log";

    /// <summary>
    /// Filled by the constructor's window search and passed to GameEngine_Init_f. It stays
    /// IntPtr.Zero if this process had no top-level window when the object was built.
    /// </summary>
    private IntPtr windowHandle = IntPtr.Zero;
    /// <summary>
    /// Only GameEngine_Init_f uses this field. CreateRole reads a "gkey" launcher arg instead, and
    /// LoginGame and RoleInfoChange pass a literal.
    /// </summary>
    private string gkey = string.Empty;

    private const string regAccount = "/Report/regAccount";
    private const string regChar = "/Report/regChar";
    private const string login = "/Report/login";
    private const string URL_SDK__jh = "https://sdk.talsatix.com";
    private const string gameId = "YOUR_GAME_ID";

    public RoundPlatform()
    {
        gkey = "YOUR_GAME_KEY";
        int targetProcessId = Process.GetCurrentProcess().Id;
        // Walks all top-level windows and compares each window's owning process id with ours.
        // Returning false below ends the walk, so only the first matching window is kept.
        BRALETECHelper_360.EnumWindows((hWnd, lParam) =>
        {
            BRALETECHelper_360.GetWindowThreadProcessId(hWnd, out int windowProcessId);
            if (windowProcessId == targetProcessId)
            {
                // Get the window title
                StringBuilder windowTitle = new StringBuilder(256);
                // The title is read into a 256-character buffer and used only for logging.
                BRALETECHelper_360.GetWindowText(hWnd, windowTitle, 256);

                Debug.Log("Window Handle: " + hWnd.ToString());
                Debug.Log("Window Title: " + windowTitle);

                windowHandle = hWnd;
                // Return false to stop enumerating windows
                return false;
            }
            return true;
        }, 0);
    }

    public override void Init()
    {
        // UserAuthentic must come first: it fills the uid arg that RegOpenidAccount sends as the
        // account.
        UserAuthentic();
        RegOpenidAccount();
    }

    void RegOpenidAccount()
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject.AddField("gameid", gameId);
        jsonObject.AddField("channel", "Joint");
        jsonObject.AddField("pf", "360");
        jsonObject.AddField("account", GetCommandLineArgs("uid"));
        // os is sent as the number 3, not as a string.
        jsonObject.AddField("os", 3);
        jsonObject.AddField("via", "scene=360");
        // The reply is only logged; a failed registration does not affect login.
        IxberaPlatformTool.RequestPost(URL_SDK__jh + regAccount, jsonObject.ToString(), (st) =>
        {
            Debug.Log(st);
        });
    }
    public void CreateRole_jh(string roleInfo)
    {
        // roleInfo is the JSON text passed to StatisticalData as args[0]; it must contain
        // serverno, server_name, role_id and role_name.
        JSONObject sdata = new JSONObject(roleInfo);

        JSONObject jsonObject = new JSONObject();
        jsonObject.AddField("gameid", gameId);
        jsonObject.AddField("channel", "Joint");
        jsonObject.AddField("account", GetCommandLineArgs("uid"));
        jsonObject.AddField("pf", "360");
        jsonObject.AddField("via", "scene=360");
        // GetField(...).ToString() gives the field's JSON text, so a string value keeps its quotes
        // and Replace strips them. For example, "s12" in quotes becomes s12, while a number like
        // 12 passes through unchanged.
        jsonObject.AddField("zoneid", sdata.GetField("serverno").ToString().Replace("\"", ""));
        jsonObject.AddField("zonename", sdata.GetField("server_name").ToString().Replace("\"", ""));
        jsonObject.AddField("roleid", sdata.GetField("role_id").ToString().Replace("\"", ""));
        jsonObject.AddField("rolename", sdata.GetField("role_name").ToString().Replace("\"", ""));
        IxberaPlatformTool.RequestPost(URL_SDK__jh + regChar, jsonObject.ToString());
    }


    public void LoginRole_jh(string roleInfo)
    {
        JSONObject sdata = new JSONObject(roleInfo);

        JSONObject jsonObject = new JSONObject();
        jsonObject.AddField("gameid", gameId);
        jsonObject.AddField("channel", "Joint");
        jsonObject.AddField("pf", "360");
        jsonObject.AddField("via", "360");
        jsonObject.AddField("account", GetCommandLineArgs("uid"));
        // Only the account identity is reported here; no role field from roleInfo goes into the
        // request.
        IxberaPlatformTool.RequestPost(URL_SDK__jh + login, jsonObject.ToString());
    }
    public override void ReqLogin()
    {
        Debug.Log("开始登陆");
        // When no args were collected, for example because SDK init failed, ReqLogin raises no
        // callback at all, neither success nor failure.
        if (CommandLineArgs.Count > 0)
        {
            JSONObject result = new JSONObject();
            result.AddField("userid", GetCommandLineArgs("uid"));
            result.AddField("username", "");
            result.AddField("token", "");
            result.AddField("code", 200);
            result.AddField("gToken", GetCommandLineArgs("gToken"));
            // pUid, cUid and isAntiAddiction are read with the indexer; they normally come from
            // the decoded exts block in UserAuthentic.
            result.AddField("pUid", CommandLineArgs["pUid"]);
            result.AddField("cUid", CommandLineArgs["cUid"]);
            result.AddField("isAntiAddiction", CommandLineArgs["isAntiAddiction"]);
            // The callback string is "LoginCallback_Success_" followed directly by the JSON text
            // of result.
            ResultCallback(string.Format("LoginCallback_Success_{0}", result));
        }
    }

    public override void Pay(string agrs)
    {
        JSONObject jsonObject = new JSONObject(agrs);
        var dict = jsonObject.ToDictionary();

        // orderExt arrives as an escaped JSON string. Removing backslashes turns text like
        // {\"payurl\":...} into parseable JSON, which is then read into a second dictionary.
        var orderExt = dict["orderExt"].Replace("\\", "");
        var orderExtDict = new JSONObject(orderExt).ToDictionary();
        // payurl is only written to the log; the payment window does not receive it.
        string payurl = orderExtDict["payurl"].Replace("\\", "");
        string exts_cp = orderExtDict["exts_cp"].Replace("\\", "");
        Debug.Log("uid:" + GetCommandLineArgs("uid") +
         ",\nprice:" + dict["price"] + ",\nroleId:" + dict["roleId"] +
         ",\nproductCode:" + dict["productCode"] + ",\npayurl:" + payurl +
         " \nexts_cp:" + exts_cp);
        // m_pNativeObject comes from UserAuthentic and is still IntPtr.Zero if init failed. skey
        // must be one of the launcher params parsed there.
        BRALETECHelper_360.BShowMiniPayWnd_f(m_pNativeObject, GetCommandLineArgs("uid"), GetCommandLineArgs("skey"), dict["price"], dict["roleId"], "1", exts_cp, "YOUR_360_PAY_KEY");

    }

    /// <summary>
    /// Each create or enter event goes to both the 360 log endpoint and the sdk.talsatix.com
    /// report. Level-ups go only to the 360 player endpoint. Other event types are ignored.
    /// </summary>
    public override void StatisticalData(PlatformInterface.StatisticalType statisticalType, params string[] args)
    {
        switch (statisticalType)
        {
            case PlatformInterface.StatisticalType.DATA_CREATE_ROLE:
                // The same role JSON feeds both the URL_SDK report and the registration report.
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
        }
    }

    public override void CreateRole(string roleInfo)
    {
        JSONObject sdata = new JSONObject(roleInfo);
        JSONObject v = new JSONObject();
        v.AddField("push_type", "log");
        v.AddField("interface", "create_role");
        // Unlike LoginGame and RoleInfoChange, gkey here comes from the launcher args.
        v.AddField("gkey", GetCommandLineArgs("gkey"));
        v.AddField("uid", GetCommandLineArgs("uid"));
        v.AddField("server_id", sdata.GetField("serverno").ToString().Replace("\"", ""));
        v.AddField("oldsid", sdata.GetField("createSeverId").ToString().Replace("\"", ""));
        v.AddField("time", sdata.GetField("role_creat_time").ToString().Replace("\"", ""));
        v.AddField("roleid", sdata.GetField("role_id").ToString().Replace("\"", ""));
        v.AddField("rolename", sdata.GetField("role_name").ToString().Replace("\"", ""));
        // GetIp may still return an empty string if the background lookup has not finished.
        v.AddField("ip", GetIp());
        v.AddField("prof", "");
        IxberaPlatformTool.RequestPost(URL_SDK, v.ToString());
    }

    void LoginGame(string info)
    {
        JSONObject sdata = new JSONObject(info);
        JSONObject v = new JSONObject();
        v.AddField("push_type", "log");
        v.AddField("interface", "login");
        v.AddField("gkey", "YOUR_GAME_KEY");
        // The uid for this report is taken from the pUid arg, while the other reports use uid.
        v.AddField("uid", GetCommandLineArgs("pUid"));
        v.AddField("server_id", sdata.GetField("serverno").ToString().Replace("\"", ""));
        v.AddField("oldsid", sdata.GetField("createSeverId").ToString().Replace("\"", ""));
        v.AddField("roleid", sdata.GetField("role_id").ToString().Replace("\"", ""));
        v.AddField("time", sdata.GetField("role_creat_time").ToString().Replace("\"", ""));
        v.AddField("level", sdata.GetField("role_level").ToString().Replace("\"", ""));
        v.AddField("ip", GetIp());
        v.AddField("map_id", sdata.GetField("mapId").ToString().Replace("\"", ""));
        IxberaPlatformTool.RequestPost(URL_SDK, v.ToString());
    }


    void RoleInfoChange(string info)
    {
        JSONObject sdata = new JSONObject(info);
        JSONObject v = new JSONObject();
        v.AddField("qid", GetCommandLineArgs("uid"));
        v.AddField("server_id", sdata.GetField("serverno").ToString().Replace("\"", ""));
        v.AddField("playid", sdata.GetField("role_id").ToString().Replace("\"", ""));
        v.AddField("gkey", "YOUR_GAME_KEY");
        v.AddField("level", sdata.GetField("role_level").ToString().Replace("\"", ""));
        v.AddField("name", sdata.GetField("role_name").ToString().Replace("\"", ""));
        v.AddField("toptype", "fightvalue");
        v.AddField("topvalue", sdata.GetField("roleCombat").ToString().Replace("\"", ""));
        // A roleSex of "0" maps to "w"; any other value, including an empty one, maps to "m".
        v.AddField("gender", sdata.GetField("roleSex").ToString().Replace("\"", "") == "0" ? "w" : "m");
        v.AddField("head", "");
        v.AddField("marry", "");
        v.AddField("job", sdata.GetField("roleOccName").ToString().Replace("\"", ""));
        v.AddField("rank", sdata.GetField("rank").ToString().Replace("\"", ""));
        v.AddField("sign", "");
        // Level-up data goes to a fixed player endpoint, not to URL_SDK.
        IxberaPlatformTool.RequestPost("http://game.api.1360.com/player", v.ToString());
    }

    public override void ExitGame()
    {
        // Releases the native interface obtained in UserAuthentic; m_pNativeObject keeps its old
        // value afterwards.
        BRALETECHelper_360.GameEngine_Release_f(m_pNativeObject);
    }

    /// <summary>
    /// True only when GameEngine_Init_f succeeded and a non-zero interface pointer was returned.
    /// </summary>
    private bool m_bInit = false;
    public override void UserAuthentic()
    {
        if (BRALETECHelper_360.GameEngine_Init_f(gkey, 2, windowHandle))
        {
            // The pointer is kept for later Pay and ExitGame calls.
            m_pNativeObject = BRALETECHelper_360.GameEngine_GetInterface_f();

            if (m_pNativeObject != IntPtr.Zero)
                m_bInit = true;
        }

        if (m_bInit)
        {
            StringBuilder sb = null;
            // The first call, with a null builder and size 0, is used only for its return value.
            // That value sets the buffer capacity for the second call, which fills the builder.
            int neededLength = BRALETECHelper_360.IGetGameParam_f(m_pNativeObject, sb, 0);
            sb = new StringBuilder(neededLength);
            BRALETECHelper_360.IGetGameParam_f(m_pNativeObject, sb, neededLength);


            Debug.LogError($"{sb}");
            // The parameter string is a sequence of key=value pairs joined by '&'. For example,
            // "uid=7&skey=k&exts=<base64>" stores uid and skey directly and expands exts.
            var v = sb.ToString().Split('&');
            foreach (string st in v)
            {
                var s1 = st.Split('=');
                if (s1[0] == "exts")
                {
                    // Regex.Replace removes only the literal "exts=", so any '=' padding at the
                    // end of the Base64 text survives. s1 cannot be used here because Split('=')
                    // would cut that padding off.
                    string finalStr = Regex.Replace(st, "exts=", "");
                    if (finalStr != null)
                    {
                        // The decoded text looks like "{pUid=3, cUid=4}". Braces and spaces are
                        // dropped and the rest is split on commas, giving "pUid=3" and "cUid=4".
                        var s2 = Base64Decrypt(finalStr).Replace("{", "").Replace("}", "").Replace(" ", "").Split(',');
                        foreach (string st1 in s2)
                        {
                            var s3 = st1.Split('=');
                            // Only the part between the first and second '=' is kept. A piece with
                            // no '=' makes s3[1] throw IndexOutOfRangeException.
                            CommandLineArgs.AddField(s3[0], s3[1].ToString());
                        }
                    }
                }
                else
                    SetCommandLineArgs(s1[0], s1[1]);
            }
        }
        Debug.Log(" 360 sdk 初始化" + (m_bInit ? "成功" : "失败"));
    }

    public string Base64Decrypt(string str)
    {
        // FormatException is thrown for text that is not valid Base64; the bytes are read as
        // UTF-8.
        var bytes = Convert.FromBase64String(str);
        return Encoding.UTF8.GetString(bytes);
    }

    private IntPtr m_pNativeObject = IntPtr.Zero;
    string ip = string.Empty;
    /// <summary>
    /// Returns the cached address once known. Otherwise it starts a download whose callback fills
    /// ip later and returns ip as it is right now, which may still be empty.
    /// </summary>
    string GetIp()
    {
        if (string.IsNullOrEmpty(ip))
        {
            Common.Root.coro.RunCoroutine(Ixbera.Plugins.WebRequest.WebRequestKit.DownloadText("https://icanhazip.com/", (st) =>
            {
                ip = st;
            }));
            Debug.Log(ip);
        }
        return ip;
    }
}
