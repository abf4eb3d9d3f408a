/*
 * Static globals for the channel type, sub-channel id, platform type and a quit flag, plus a fixed
 * game id.
 */
using UnityEngine;
using Google.Protobuf;
//渠道定义
public class ChanelDifine
{
    //全局游戏平台
    public static ChanelType CurChanelType = ChanelType.Default;
    //全局子渠道ID
    public static int CurSubChannelId = 0;
    public static int GameId { get { return 18006; } }

    public static bool isQuitGame = false;

    //全局游戏平台类型
    public static PlatformType CurPlatformType = PlatformType.None;
}
