namespace Selrifen.Update
{
	/// <summary>
	/// 网络类型
	/// </summary>
	public enum E_NetWorkState
	{
		/// <summary>
		/// No_Enable is 0, so a default-initialized value means no network.
		/// </summary>
		No_Enable,	// 没有网络
		Net_WiFi,	// WiFi
		Net_4G,		// 非WiFi
		Net_None = No_Enable,
	}
}
