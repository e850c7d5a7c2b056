/*
 * Stores the session id in DRPlayerPrefs under "ssid", encrypted with Crypto.key and a constant
 * IV, and reads it back; GetSessionID returns an empty string when nothing has been saved.
 */
namespace WebApi
{
	public abstract class HttpSession
	{
		private static readonly string SAVE_SSID_KEY = "ssid";

		static public void SaveSessionID(string ssid) {
			DRPlayerPrefs.SetString(SAVE_SSID_KEY, Crypto.Encryptor(ssid, Crypto.key, Crypto.constIV));
			DRPlayerPrefs.Save();
		}

		static public string GetSessionID() {
			string ssid = string.Empty;
			if (DRPlayerPrefs.HasKey(SAVE_SSID_KEY)) {
				string ssidEncrypted = DRPlayerPrefs.GetString(SAVE_SSID_KEY);
				// Decryptor gets the Base64 form of the IV while Encryptor took the raw one, the
				// same pairing Build uses for request bodies.
				ssid = Crypto.Decryptor(ssidEncrypted, Crypto.key, Crypto.GetBase64(Crypto.constIV));
			}
			return ssid;
		}
	}
}
