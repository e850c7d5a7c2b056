/*
 * Reads two clear-revision numbers from the settings dictionary into integer properties and
 * formats them for debugging.
 */
using System;

namespace DRData
{
    /// <summary>
    /// 最新のバージョン.
    /// </summary>
    public class RevisionParameters
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="SettingsDict">Settingsデータ.</param>
        public RevisionParameters(DRDataDictionary<string, string> SettingsDict)
        {
            // Both reads share one try block. If resource_clear_revision is missing or not an
            // integer, master_clear_revision is never read and both stay 0.
            try
            {
                // 値を展開しておく

                // ResourceのリビジョンがIn1と異なるかどうかの判定を行うための番号.
				// クリアすれば解消できる場合に用いる.
				// 目的としてはアセットを共有しない配信に対する対策ということ.
                ResourceClearRevision = int.Parse(SettingsDict.DRGetValue("resource_clear_revision", logWarning: true));

                // マスターデータのリビジョンがIn1と異なるかどうかの判定を行うための番号.
                // クリアすれば解消できる場合に用いる.
                // 目的としてはアセットを共有しない配信に対する対策ということ.
                MasterClearRevision = int.Parse(SettingsDict.DRGetValue("master_clear_revision", logWarning: true));
            }
			catch(Exception) {
			}
        }

        /// <summary>
        /// Resourceの強制クリアリビジョン.
        /// </summary>
        public int ResourceClearRevision { get; private set; }

        /// <summary>
        /// マスターデータの強制クリアリビジョン.
        /// </summary>
        public int MasterClearRevision { get; private set; }

        /// <summary>
        /// デバッグ用.
        /// </summary>
        /// <returns>インスタンスのパラメータをstringで返す</returns>
        public string ParametersToString()
        {
            // Example output: "ResourceClearRevision=[3],MasterClearRevision=[5]".
            return string.Format("ResourceClearRevision=[{0}],MasterClearRevision=[{1}]",
                                 ResourceClearRevision,
                                 MasterClearRevision);
        }
    }
}
