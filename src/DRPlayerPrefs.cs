using UnityEngine;

/// <summary>
/// プレイヤーとのデータやり取りを保持するスクリプトのクラス
/// </summary>
public class DRPlayerPrefs
{
	public static void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// パスワード化をして今回のデータをプレイヤー側から消す
	/// </summary>
	/// <param name="key">暗号化されていないキー</param>
	public static void DeleteKey( string key )
	{
		//キーを暗号化する
		DRUtility.Data.Encrypt( ref key );

		//暗号化したキーを持つデータを消す
		PlayerPrefs.DeleteKey( key );
	}

	/// <summary>
	/// そのキーを持つのがあるかどうかをチェックする
	/// </summary>
	/// <param name="key">暗号化されていないキー</param>
	public static bool HasKey( string key )
	{
		//キーを暗号化する
		DRUtility.Data.Encrypt( ref key );

		return PlayerPrefs.HasKey( key );
	}

	/// <summary>
	/// floatの形で今のデータの値を取る
	/// </summary>
	/// <param name="key">暗号化されていないキー</param>
	public static float GetFloat( string key )
	{
		// Reads go through GetString, so the stored value is decrypted before parsing.
		string valueString = GetString( key );

		float value = 0f;
		// A failed parse returns 0 after logging a warning.
		bool parsed = float.TryParse( valueString, out value );
		if ( !parsed )
		{
			Debug.LogWarning( string.Format( "could not parse float for key=[{0}], valueString=[{1}]", key, valueString ) );
		}

		return value;
	}
	
	/// <summary>
	/// intの形で今のデータの値を取る
	/// </summary>
	/// <param name="key">暗号化されていないキー</param>
	public static int GetInt( string key )
	{
		string valueString = GetString( key );

		int value = 0;
		// A missing key becomes an empty string, fails to parse and returns 0.
		bool parsed = int.TryParse( valueString, out value );
		if ( !parsed )
		{
			Debug.LogWarning( string.Format( "could not parse float for key=[{0}], valueString=[{1}]", key, valueString ) );
		}

		return value;
	}

	/// <summary>
	/// stringの形で今のデータの値を取る
	/// </summary>
	/// <param name="key">暗号化されていないキー</param>
	public static string GetString( string key )
	{
		//キーを暗号化して値を取り出し、復号する
		DRUtility.Data.Encrypt( ref key );
		// The key is encrypted before lookup, so a key written directly through PlayerPrefs will
		// not be found here.
		string value = PlayerPrefs.GetString( key );
		DRUtility.Data.Decrypt( ref value );

		return value;
	}

	/// <summary>
	/// floatの形で価値を暗号化して今のキーでプレイヤーに保存する
	/// </summary>
	/// <param name="key">暗号化されていないキー</param>
	/// <param name="value">保存の価値なり</param>
	public static void SetFloat( string key, float value )
	{
		// "R" round-trip formatting lets the float parse back to the same value.
		string valueString = value.ToString( "R" );
		
		//暗号化をして保存する
		DRUtility.Data.Encrypt( ref key );
		DRUtility.Data.Encrypt( ref valueString );

		// Every type is saved as an encrypted string, so values can only be read back through this
		// class.
		PlayerPrefs.SetString( key, valueString );
	}

	/// <summary>
	/// intの形で価値を暗号化して今のキーでプレイヤーに保存する
	/// </summary>
	/// <param name="key">暗号化されていないキー</param>
	/// <param name="value">保存の価値なり</param>
	public static void SetInt( string key, int value )
	{
		string valueString = value.ToString();
		
		//暗号化をして保存する
		DRUtility.Data.Encrypt( ref key );
		DRUtility.Data.Encrypt( ref valueString );
		
		PlayerPrefs.SetString( key, valueString );
	}

	/// <summary>
	/// stringの形で価値を暗号化して今のキーでプレイヤーに保存する
	/// </summary>
	/// <param name="key">暗号化されていないキー</param>
	/// <param name="value">保存の価値なり</param>
	public static void SetString( string key, string value )
	{
		//暗号化をして保存する
		DRUtility.Data.Encrypt( ref key );
		DRUtility.Data.Encrypt( ref value );

		PlayerPrefs.SetString( key, value );
	}
}
