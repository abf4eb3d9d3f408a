/*
 * Static gateway from game code to platform and SDK services. Login, exit, pay and statistics go
 * to one PCPlatformBase instance, chosen from the channel type on first use. The Android handles
 * are cached the same way. The device, permission, notch and call members return fixed values, and
 * the network helpers resolve the local address and wrap a literal IP string.
 */
using Common;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class PlatformInterface {
	private static PCPlatformBase _pcPlatform;

	/// <summary>
	/// Built on first read and cached. The channel is checked only then, so a later channel change
	/// keeps the same instance. Three channel types map to their own subclasses, and any other gets
	/// the base class.
	/// </summary>
	public static PCPlatformBase PCPlatform {
		get {
			if (_pcPlatform == null) {
				if (ChanelDifine.CurChanelType == ChanelType.PC_QQGame) {
					_pcPlatform = new RENMEVANPlatform();
				}
				else if (ChanelDifine.CurChanelType == ChanelType.PC_360) {
					_pcPlatform = new RoundPlatform();
				}
				else if (ChanelDifine.CurChanelType == ChanelType.PC_SteamFlash) {
					_pcPlatform = new SteamFlashPlatform();
				}
				else {
					_pcPlatform = new PCPlatformBase();
				}
			}
			return _pcPlatform;
		}
	}

	/// <summary>
	/// Like the other iOS members below, this returns a fixed value and calls nothing.
	/// </summary>
	public static string IOSSDKGetDeviceID_Interface() {
		return "";
	}
	public static string IOSSDKGetDeviceName_Interface() {
		return "";
	}
	public static string IOSSDKGetBundleID_Interface() {
		return "";
	}
	public static void IOSSDKInit_Interface() {
	}
	public static void IOSSDKTryFinishTransactions_Interface() {
	}
	public static bool IOSSDKPayInAppPurchasePrepare_Interface(string appStoreItemId, string platformOrderId) {
		return false;
	}
	public static bool IOSSDKPayInAppPurchaseFinish_Interface(string transactionIdentifier, bool success) {
		return false;
	}
	public static float GetIOSNotchHeight_Interface() {
		return 0;
	}
	/// <summary>
	/// 请求接口操作类型
	/// </summary>
	public enum RequestOptType {
		/// <summary>
		/// Values are sent by name through CallFunc, so renaming a member changes the text passed
		/// on.
		/// </summary>
		ReqPrivateAgree = 0,    //申请隐私协议权限（可在Init前手动调用）
		ReqLogin = 1,           //请求登陆
		ReqLogout = 2,          //请求登出
		ReqSwitchLogin = 3,     //请求切换账号
		ReqExit = 4,            //请求退出程序
		ReqPay = 5,             //请求支付
		ReqReportOrderComplete = 6,//请求上报订单信息
		ReqShowAccountCenter = 7,// 请求调出游戏中心
		ReqUpdateCID = 8,// 同步用户自己的cid值
	}
	/// <summary>
	/// Passed unchanged to the PC platform's StatisticalData.
	/// </summary>
	public enum StatisticalType {
		DATA_USER_REGISTER = 0,// 角色注册
		DATA_LOGIN = 1,// 角色登陆
		DATA_CREATE_ROLE = 2,// 创建角色
		DATA_ENTER_GAME = 3,// 进入游戏
		DATA_ROLE_LEVELUP = 4,// 角色升级
		DATA_TUTORIAL = 5,// 教程
		DATA_SERVER_ROLE_INFO = 6, //上传服务器/角色信息
		DATA_RECHARGE = 7, //支付
		DATA_RES_TRANS_START = 8,// 游戏开始资源同步
		DATA_RES_TRANS_FINISHED = 9,// 游戏开始资源同步结束
		DATA_RES_DOWNLOAD_START = 10,// 游戏开始下载
		DATA_RES_DOWNLOAD_FINISHED = 11,// 游戏下载结束
		DATA_EXIT_GAME = 12, // 游戏退出
		CUSTOM_EVENT = 13, // 游戏自定义事件
	}


	/********************************Android*************************************************/
	private const string UnityJavaClass = "com.unity3d.player.UnityPlayer";

	private static AndroidJavaClass _javaClass;
	private static AndroidJavaObject _javaObject;

	/// <summary>
	/// Created on first use and then reused for every later read.
	/// </summary>
	private static AndroidJavaClass javaClass {
		get {
			if (_javaClass == null) _javaClass = new AndroidJavaClass(UnityJavaClass);
			return _javaClass;
		}
	}

	private static AndroidJavaObject javaObject {
		get {
			// Reads the static currentActivity field of the Unity player class once and caches it,
			// so it depends on Unity's Android Java bridge.
			if (_javaObject == null) _javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
			return _javaObject;
		}
	}
	/********************************调用底层方法*************************************************/
	public static void CallMethod(string funName) {

	}

	public static void CallMethod(string funName, params object[] args) {

	}

	/// <summary>
	/// Returns default(T), for example 0 for int or null for string.
	/// </summary>
	public static T CallMethod<T>(string funName) {
		return default(T);
	}

	public static T CallMethod<T>(string funName, params object[] args)  {
		return default(T);
	}

	public static void CallStaticMethod(string funName) {

	}

	public static void CallStaticMethod(string funName, params object[] args) {

	}

	public static T CallStaticMethod<T>(string actionName) {
		return default(T);
	}

	public static T CallStaticMethod<T>(string actionName, params object[] args) {
		return default(T);
	}

	/******************************* sdk相关业务逻辑************************************************/
	public static void CallFunc(RequestOptType funcType, params string[] args) {
		// The enum goes as its name, so ReqPay is sent as "ReqPay". The string array becomes a
		// single element after it, because two arguments are passed to the params parameter.
		CallMethod("UnityToSDK", funcType.ToString(), args);
	}

	/// <summary>
	/// 统计账号信息
	/// </summary>
	public static void StatisticalData(StatisticalType statisticalType, params string[] args) {
		// Forwards the type and arguments to the cached PC platform.
		PCPlatform.StatisticalData(statisticalType, args);
	}

	/// <summary>
	/// 设置用户隐私协议状态，可以在init之前主动调用并保存在本地，缺失仍需要SDK自动设置
	/// </summary>
	public static void UserAgreementPrivate(bool agree) {
	}

	/// <summary>
	/// 通知渠道SDK开始登录
	/// </summary>
	public static void SDKLogin(string channel = "default") {
		// Forwards to the PC platform's login request.
		PCPlatform.ReqLogin();
	}

	public static void SDKLogout() {
	}

	public static void SDKUpdateCID(string cid="") {
	}

	public static bool SDKHasExitPanel() {
		return false;
	}
	public static void SDKExit() {
		// Forwards to the PC platform's exit call.
		PCPlatform.ExitGame();
	}
    #region 计费相关接口
    /// <summary>
    /// 调用计费功能(充值)
    /// </summary>
    public static void SDKPay(string json) {
		// Passes the JSON text unchanged to the PC platform.
		PCPlatform.Pay(json);
	}

	/// <summary>
	/// 上传订单信息到渠道SDK
	/// </summary>
	public static void SDKReportOrderComplete(string json) {
	}

	#endregion
	/// <summary>
	/// 判断目标所有权限是否都已经授权
	/// </summary>
	/// <param name="permissions"></param>
	public static bool CheckPermissions(string[] permissions) {
		// Reports every permission as granted, whatever array is passed.
		return true;
	}
	/// <summary>
	/// 向权限管理器请求权限授权
	/// </summary>
	public static void RequestPermissions(string[] permissions) {
	}

	/// <summary>
	/// 是否存在刘海屏
	/// </summary>
	public static bool HasNotch() {
		return false;
	}

	public static int GetNotchHeight() {
		return 0;
	}
	/// <summary>
	/// 保存图片到MediaStore
	/// </summary>
	/// <param name="file">文件路径</param>
	/// <param name="saveName">保存到相册的名称</param>
	/// <param name="succTips">保存成功后弹出对话框提示，若为空，则不提示</param>
	/// <param name="failedTips">保存失败后弹出对话框提示，若为空，则不提示</param>
	public static void SaveImageToMediaStore(string file, string saveName, string succTips, string failedTips) {
	}

	public static string GetIpAddress() {
		// Resolves this machine's host name through DNS and returns the first address, which may
		// be IPv4 or IPv6 depending on the resolver's order.
		IPHostEntry ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());
		return ipHostEntry.AddressList[0].ToString();
	}

	/// <summary>
	/// host must be a literal address, because IPAddress.Parse throws FormatException for a host
	/// name. af is set to InterNetwork whatever family is parsed, so "::1" still reports
	/// InterNetwork. The result always holds one address.
	/// </summary>
	public static IPAddress[] GetAddressList(string host, out AddressFamily af) {
		af = AddressFamily.InterNetwork;
		List<IPAddress> ipAdds = new List<IPAddress> { IPAddress.Parse(host) };
		return ipAdds.ToArray();
	}

	public static void ExitApp() {
	}
}
