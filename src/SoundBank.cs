/*
 * Plain record for a sound bank: its name, ID, load type and file paths, all set through the
 * constructor.
 */
using UnityEngine;

public class SoundBank {
    public const int InvalidBankID = -1;
    public enum Type : byte {
        Bundle,         // StreamingAssetsに箱で突っ込むバンク
        AssetBundle,    // 今はStreamingAssetsから読み込んでるけどFile.Exist確認してAssetBundleのキャッシュチェック
        /// <summary>
        /// Num has value 2, the count of the load types listed before it.
        /// </summary>
        Num,
    }
    public string m_Name;           // バンク名
    public int m_ID;                // Cueインデックステーブルのため
    public Type m_Type;             // ロードするタイプ
    public string[] m_Files;        // バンク内の全ファイルパス

    public SoundBank( string name, int id, Type type, string[] files ) {
        m_Name = name;
        m_ID = id;
        m_Type = type;
        m_Files = files;
    }
}
