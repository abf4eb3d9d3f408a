/// <summary>
/// 渠道类型
/// </summary>
public enum ChanelType
{
	/// <summary>
	/// Channel codes are set explicitly and grouped in blocks (200 to 218, 300 to 301, 400 to 403,
	/// 600 to 611, 1000 to 1002), so reordering or inserting members never changes an existing
	/// code.
	/// </summary>
	IxberaPC = 200,
	Aligames = 202,
	YingYongBaoQQ = 203,
	YingYongBaoWX = 204,
	Huawei = 205,
	OPPO = 206,
	VIVO = 207,
	Xiaomi = 208,
	X7SY = 209,
	MoMoYu = 210,
	TapTap = 211,
	IxberaOfficial = 212,
	HYKB = 213,
	PuTao = 214,
	IOS = 215,
	IxberaYYHCPS = 216,
	IxberaYLYCPS = 217,
	IxberaZiAn = 218,
	Quick = 300,
	QuickOfficial = 301,
	IxberaTW_ZiAn = 400,
	IxberaTW_Release = 401,
	IxberaTW_ZiAn_iOS = 402,
	IxberaTW_Release_iOS = 403,
	PC_QQGame = 600,
	PC_360 = 610,
	PC_SteamFlash = 611,
	ShenHe = 1000,
	YunCe = 1001,
	YunCe_iOS = 1002,
}

/// <summary>
/// Values jump from 2 to 10, so 3 to 9 name no member; casting such an int still compiles but
/// matches no case.
/// </summary>
public enum DoTweenType
{
	None = 0,
	OpenPanel = 1,
	PageBtnShow = 2,
	ScaleZeroToOne = 10,
	AlphaZeroToOne = 11,
}

/// <summary>
/// 平台类型
/// </summary>
public enum PlatformType
{
	/// <summary>
	/// These numbers are separate from ChanelType's, so the same name has a different value in each
	/// (Aligames is 202 there and 3 here). Converting between the two enums therefore needs an
	/// explicit mapping, not a cast. Value 2 is skipped.
	/// </summary>
	PC = 0,
	Naked = 1,
	Aligames = 3,
	YingYongBaoQQ = 4,
	YingYongBaoWX = 5,
	Huawei = 6,
	OPPO = 7,
	VIVO = 8,
	XiaoMi = 9,
	X7SY = 10,
	MoMoYu = 11,
	QuickOfficial = 12,
	Quick = 13,
	IxberaOfficial = 14,
	TapTap = 15,
	HYKB = 16,
	PuTao = 17,
	IOS = 18,
	IxberaYYHCPS = 19,
	IxberaYLYCPS = 20,
	IxberaTW_ZiAn = 21,
	IxberaTW_Release = 22,
	IxberaTW_ZiAn_iOS = 23,
	IxberaTW_Release_iOS = 24,
	PC_QQGame = 25,
	PC_360 = 26,
	PC_Steam = 27,
	PC_Falsh = 28,
}

public enum UIColorMode
{
	Normal = 0,
	Gray = 1,
}

public enum UISoundType
{
	None = 0,
	ui_close = 1,
	ui_message = 2,
	ui_open = 3,
	ui_openbag = 4,
	ui_add = 5,
	ui_dimix = 6,
	ui_buy = 7,
	ui_sold = 8,
	ui_diput = 9,
	ui_itemselect = 10,
	ui_normal_click1 = 11,
	ui_normal_click2 = 12,
	ui_normal_click3 = 13,
	ui_normal_click4 = 14,
	ui_help = 15,
	ui_no = 16,
	ui_yes = 17,
	ui_changeclass = 18,
	ui_error = 19,
	ui_mission_finish = 20,
	ui_newmountget = 21,
	ui_newmountstar = 22,
	ui_phase_finish = 23,
	card_click = 24,
	ui_FXDrink = 25,
	ui_FXGoldTree = 26,
	ui_FXHammer = 27,
	ui_FXMenuClose = 28,
	ui_FXMenuOpen = 29,
	ui_FXMount = 30,
	ui_FXNormalClick = 31,
	ui_FXNumRoll = 32,
	ui_FXPageDonw = 33,
	ui_FXTimeSound = 34,
	pvp_success = 35,
	pvp_lose = 36,
	other_qianghua = 37,
	other_levelup = 38,
	other_creat = 39,
	other_catchitem = 40,
	other_bianshenback = 41,
	other_bianshen = 42,
	mission_ok = 43,
	card_page = 44,
	card_cancel = 45,
	Ui_drill_lotus = 46,
	Ui_result_cross = 47,
	Ui_reward = 48,
	/// <summary>
	/// Count equals the number of members before it (0 to 48), so it can size an array indexed by
	/// sound type. A new sound has to go before it, and Count has to be raised with it.
	/// </summary>
	Count = 49,
}

public enum WaterQuality
{
	/// <summary>
	/// Members are listed from high to low, but a larger number still means higher quality, so
	/// comparisons such as quality &gt;= Medium work as expected.
	/// </summary>
	High = 2,
	Medium = 1,
	Low = 0,
}
