/*
 * Init must run before any field is read, because until then every field is null or zero.
 */
using System;
using System.Linq;

/// <summary>
/// アプリの設定値。通信先のサーバは 127.0.0.1 で、ポートは環境変数 GAME_SERVER_PORT（無ければ 8080）。
/// </summary>
public class Preferences
{
	/// <summary>
	/// サーバのポートを指定する環境変数
	/// </summary>
	public const string SERVER_PORT_VARIABLE = "GAME_SERVER_PORT";

	public string GAME_NAME;
	public string VERSION;
	public string BUNDLE_IDENTIFIER;
	public string APP_KEY;

	// APIサーバ・リソースサーバ・マスターサーバ（先頭を使う。デバッグのサーバ選択は EURL の番号で引く）
	public string[] SERVER;
	public string[] RESOURCESERVER;
	public string[] MASTERSERVER;

	// 事前ダウンロードするディレクトリ
	public string[] PREDOWNLOADDIRECTORY;
	public string[] TUTORIAL_PREDOWNLOADDIRECTORY;

	// この値が端末の値より大きければマスター・リソースを消去する
	public int PREFERENCES_MASTER_CLEAR_REVISION;
	public int PREFERENCES_RESOURCE_CLEAR_REVISION;

	public void Init()
	{
		GAME_NAME = "Game";
		VERSION = "1.0.0";
		BUNDLE_IDENTIFIER = "com.example.game";
		APP_KEY = string.Empty;

		string port = Environment.GetEnvironmentVariable(SERVER_PORT_VARIABLE);
		// An unset or empty variable falls back to port 8080, and a value such as 9000 replaces
		// the port as given.
		string host = "http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "8080" : port) + "/";
		// 接続先の選択（DRWWWConstant.EURL）ごとに一つ、どれも同じ通信先
		int count = Enum.GetValues(typeof(DRWWWConstant.EURL)).Length;
		// Each array has one entry per EURL value, so indexing by any EURL member stays in range.
		SERVER = Enumerable.Repeat(host, count).ToArray();
		RESOURCESERVER = Enumerable.Repeat(host, count).ToArray();
		MASTERSERVER = Enumerable.Repeat(host, count).ToArray();

		PREDOWNLOADDIRECTORY = new string[] { DRResourceConstant.Const.ZIP_STR };
		TUTORIAL_PREDOWNLOADDIRECTORY = new string[] { DRResourceConstant.Const.TUTORIAL_ZIP_STR };

		PREFERENCES_MASTER_CLEAR_REVISION = 0;
		PREFERENCES_RESOURCE_CLEAR_REVISION = 0;
	}
}
