/*
 * Holds process-wide channel settings in static fields (game id, current channel and platform,
 * sub-channel id, quit flag) and turns platform values into short lowercase names.
 */
using System;

public static class ChanelDifine
{
    public static int GameId
    {
        set
        {
            gameId = value;
        }
        get
        {
            return gameId;
        }
    }

    public static string GetPlatformNameByType(int type)
    {
        // The cast is unchecked, so an undefined number reaches the default branch, where ToString
        // yields its digits.
        return GetPlatformNameByType((PlatformType)type);
    }

    public static string GetPlatformNameByType(PlatformType type)
    {
        string name = "";
        // PC and Naked share one name, the two YingYongBao values get fixed names, and any other
        // value is its enum name lowercased, e.g. PC_360 gives "pc_360".
        switch (type)
        {
            case PlatformType.PC:
            case PlatformType.Naked:
                name = "pc_or_naked";
                break;
            case PlatformType.YingYongBaoQQ:
                name = "yybqq";
                break;
            case PlatformType.YingYongBaoWX:
                name = "yybwx";
                break;
            default:
                name = type.ToString().ToLower();
                break;
        }
        return name;
    }

    static int gameId = 121;//游戏id
    public static ChanelType CurChanelType = ChanelType.IxberaPC;
    public static PlatformType CurPlatformType = PlatformType.PC_360;
    public static int CurSubChannelId = 0;
    public static bool isQuitGame = false;
}
