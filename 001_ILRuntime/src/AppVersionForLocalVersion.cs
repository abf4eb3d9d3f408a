using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 本地版本的版本号, 只有发包或者大更新时才换, 平时不变, 客户端检查修改用
/// </summary>
public class AppVersionForLocalVersion
{
    /// <summary>
    /// Changed only for a new package or a major update; the client compares against it to detect
    /// changes.
    /// </summary>
    public const string APP_VERSION = "1.3.0";
}
