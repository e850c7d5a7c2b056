namespace DRData
{
	/// <summary>
	/// オプション設定の値（user_options の value）
	/// </summary>
	public enum EOptionSettingValue
	{
		Off = 0,
		On = 1,
	}
}
