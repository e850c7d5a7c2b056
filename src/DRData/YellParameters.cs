/*
 * Reads the sender and receiver stamina recovery values from the settings dictionary and formats
 * them for debugging.
 */
using System;

namespace DRData
{
    /// <summary>
    /// Yellパラメータ.
    /// </summary>
    public class YellParameters
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="SettingsDict">Settingsデータ.</param>
        public YellParameters(DRDataDictionary<string, string> SettingsDict)
        {
            // Both parses share one try block. If the sender value is missing or not an integer,
            // the receiver value is never read and both stay 0.
            try
            {
                // 値を展開しておく

                // 送り元の行動力回復値
                SenderStaminaRecoveryValue = int.Parse(SettingsDict.DRGetValue("sender_stamina_recovery_value", logWarning: true));

                // 受け取り側の行動力回復値
                ReceiverStaminaRecoveryValue = int.Parse(SettingsDict.DRGetValue("receiver_stamina_recovery_value", logWarning: true));
			}
			catch(Exception) {
			}
        }

        /// <summary>
        /// 送り元の行動力回復値.
        /// </summary>
        public int SenderStaminaRecoveryValue { get; private set; }

        /// <summary>
        /// 受け取り側の行動力回復値.
        /// </summary>
        public int ReceiverStaminaRecoveryValue { get; private set; }

        /// <summary>
        /// デバッグ用.
        /// </summary>
        /// <returns>インスタンスのパラメータをstringで返す</returns>
        public string ParametersToString()
        {
            // Example output: "SenderStaminaRecoveryValue=[10],ReceiverStaminaRecoveryValue=[5]".
            return string.Format("SenderStaminaRecoveryValue=[{0}],ReceiverStaminaRecoveryValue=[{1}]",
                                 SenderStaminaRecoveryValue,
                                 ReceiverStaminaRecoveryValue);
        }
    }
}
