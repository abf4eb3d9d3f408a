using System;
using UnityEngine;

/// <summary>
/// 处理PC端乱七八糟东西的基类
/// </summary>
public class PCPlatformBase
{
    protected string address;           // sdk通信地址

    /// <summary>
    /// Holds the launch arguments parsed by a subclass. It starts empty, never null.
    /// </summary>
    protected JSONObject CommandLineArgs;

    public Action<string> OnSdkCallBack;    //sdk解析数据成功

    public PCPlatformBase()
    {
        CommandLineArgs = new JSONObject();
    }

    public virtual void Init()
    {
    }

    /// <summary>
    /// 登陆
    /// </summary>
    public virtual void ReqLogin()
    {

    }

    /// <summary>
    /// 创建角色
    /// </summary>
    /// <param name="roleInfo"></param>
    public virtual void CreateRole(string roleInfo)
    {

    }

    /// <summary>
    /// 回调数据处理函数
    /// </summary>
    /// <param name="result"></param>
    protected virtual void ResultCallback(string result)
    {
        // A null OnSdkCallBack drops the result silently. Subscribe before ReqLogin, which reports
        // synchronously.
        if (OnSdkCallBack != null)
        {
            OnSdkCallBack(result);
        }
    }

    public virtual void GetUserInfo()
    {

    }

    /// <summary>
    /// 返回登陆关键词
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public virtual string GetCommandLineArgs(string key)
    {
        if (CommandLineArgs != null && CommandLineArgs.HasField(key))
        {
            // JSON string values keep their quotes on ToString, so quotes are removed. Numeric
            // fields such as Port come back as digits.
            return CommandLineArgs.GetField(key).ToString().Replace("\"", "");
        }
        // A missing key returns null. Callers that add it to JSON send a null field.
        return null;
    }

    /// <summary>
    /// 设置关键词
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public virtual void SetCommandLineArgs(string key, string value)
    {
        // The value is stored as a JSON string, so GetCommandLineArgs returns it unquoted.
        CommandLineArgs.AddField(key, value);
    }

    /// <summary>
    /// 返回WebSocketsdk地址
    /// </summary>
    /// <returns></returns>
    public virtual string GetAddress()
    {
        // This stays null unless a subclass assigns address, for example in its own GetAddress.
        return address;
    }

    /// <summary>
    /// 数据统计
    /// </summary>
    /// <param name="args"></param>
    public virtual void StatisticalData(PlatformInterface.StatisticalType statisticalType, params string[] args)
    {

    }

    /// <summary>
    /// 测试充值  json{“openid”:”xxx”， “openkey”：
	///“xxx”，“pfkey”:“xxx”，“url_params”：“xxx”，“pf”：“xxx”}
    /// </summary>
    /// <param name="json"></param>
    public virtual void Pay(string json)
    {

    }

    /// <summary>
    /// 续费 截图充值61FF
    /// </summary>
    public virtual void Pay_VIP()
    {

    }

    public virtual void ExitGame()
    {

    }

    /// <summary>
    /// 自定义消息通道 ：客户端可以自主定义Msg，与SDK处理交互
    /// </summary>
    /// <param name="json"></param>
    public virtual void Custom_Msg(string json)
    {

    }

    //用户认证
    public virtual void UserAuthentic()
    {

    }
}
