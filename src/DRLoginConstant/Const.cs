namespace DRLoginConstant
{
	/// <summary>
	/// ログイン(タイトル)まわりの定数
	/// </summary>
	public static class Const
	{
		/// <summary>空き容量がこれ(MB)を下回ったら注意を出す</summary>
		public const int ATTENTION_FREESPACE = 200;

		/// <summary>空き容量の注意のメッセージ</summary>
		public const string LOCALIZE_ATTENTION_FREESPACE = "Title_Attention_FreeSpace";
		/// <summary>閉じるボタン</summary>
		public const string LOCALIZE_BUTTON_CLOSE = "Common_Close";
	}
}
