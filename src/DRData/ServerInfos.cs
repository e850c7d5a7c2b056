using System;

namespace DRData
{
    /// <summary>
    /// サーバー情報データクラス.
    /// </summary>
    public class ServerInfos
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="SettingsDict">Settingsデータ.</param>
        public ServerInfos(DRDataDictionary<string, string> SettingsDict)
        {
            // The URL and time reads share one try block, so the first missing key or parse
            // failure leaves every later one at its default. For example a bad date_change_time
            // leaves both DateTime values at DateTime.MinValue. MasterDataEncrypt is read on its own.
            try
            {
                // 値を展開しておく

                // iOSアプリ更新URL
                AppUrliOS = SettingsDict.DRGetValue("app_url_ios", logWarning: true);
                // Androidアプリ更新URL
                AppUrlAndroid = SettingsDict.DRGetValue("app_url_android", logWarning: true);
                
                // 日替わり時刻
                DateChangeTime = int.Parse(SettingsDict.DRGetValue("date_change_time", logWarning: true));
                
                // 最終カレンダー同期日
                LastSyncTime = DateTime.Parse(SettingsDict.DRGetValue("last_sync_time", logWarning: true));
                
                // アセット更新タイミング
                AssetUpdateTime = DateTime.Parse(SettingsDict.DRGetValue("asset_update_time", logWarning: true));
            }
            catch (Exception)
            {
            }

            // 基本は暗号化されているのでデフォルトはtrue
            MasterDataEncrypt = true;
            try
            {
                // マスターデータ暗号化設定(trueがデフォルト値)
                if (SettingsDict.ContainsKey("master_data_encrypt"))
                {
                    // Any nonzero integer means encrypted, so "0" is the only value that turns
                    // encryption off. A non-numeric value throws and lands in the empty catch with
                    // the property still true, because it was set just above.
                    MasterDataEncrypt = (int.Parse(SettingsDict.DRGetValue("master_data_encrypt", logWarning: true)) != 0);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// iOSアプリ更新URL
        /// </summary>
        public string AppUrliOS { get; private set; }

        /// <summary>
        /// Androidアプリ更新URL
        /// </summary>
        public string AppUrlAndroid { get; private set; }

        /// <summary>
        /// 日替わり時刻
        /// </summary>
        public int DateChangeTime { get; private set; }

        /// <summary>
        /// 最終カレンダー同期日
        /// </summary>
        public DateTime LastSyncTime { get; private set; }
        
        /// <summary>
        /// アセット更新タイミング.
        /// </summary>
        public DateTime AssetUpdateTime { get; private set; }

        /// <summary>
        /// マスターデータの暗号化対応状態
        /// </summary>
        /// <remarks>
        /// trueならログイン時に、Updateが必要ならサーバから取得した差分マスターを復号化してデシリアライズを行う
        /// falseなら暗号化無しのデータとして取り扱う
        /// </remarks>
        public bool MasterDataEncrypt { get; private set; }

        /// <summary>
        /// デバッグ用.
        /// </summary>
        /// <returns>インスタンスのパラメータをstringで返す</returns>
        public string ParametersToString()
        {
            // Only the two URLs are printed; the time and encryption values are not part of this
            // debug string.
            return string.Format("AppUrliOS=[{0}],AppUrlAndroid=[{1}]", AppUrliOS, AppUrlAndroid);
        }
    }
}
