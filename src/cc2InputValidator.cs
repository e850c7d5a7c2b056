/*
 * Filters text one UTF-16 char at a time, dropping control characters and both halves of any
 * surrogate pair.
 */
using System.Text;

/// <summary>
/// 入力文字列の検証。ラベルのフォントで描けない文字を取り除く
/// </summary>
public static class cc2InputValidator
{
	/// <summary>
	/// ダイナミックフォントで描けない文字（制御文字、サロゲートペアの絵文字など）を取り除く。
	/// bitmapFont はラベルのフォント（ダイナミックフォントのラベルでは null）
	/// </summary>
	public static string RemoveUnprintableDynamicFontCharacter(string text, UIFont bitmapFont)
	{
		// Null or empty input is returned unchanged.
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}

		StringBuilder builder = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (char.IsControl(c) || char.IsSurrogate(c))
			{
				continue;
			}
			builder.Append(c);
		}
		return builder.ToString();
	}
}
