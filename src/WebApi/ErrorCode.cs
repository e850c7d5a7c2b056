namespace WebApi
{
	/// <summary>
	/// Error codes that the server sends as a string in "code"; HttpResponse.Parse reads them by name.
	/// </summary>
	public enum ErrorCode
	{
		// 取り扱っていないエラー
		UNTRAPPED,
		// サーバアプリケーションエラー
		SAE,
		SAE_TO,
		// 共通エラー：メンテナンス、アプリバージョン
		CAE_SM,
		CAE_IAV,
		// アプリケーションエラー
		AE_R_MNF,
		AE_R_MI,
		AE_R_MFI,
		AE_ISE,
		AE_IUA,
		AE_IS,
		AE_DF,
		AE_UI_III,
		AE_C,
		AE_B,
		AE_F,
		AE_NF_OOP,
		AE_NF_E,
		AE_RNF,
		AE_U,
		AE_NF_B,
		AE_OL,
		AE_UF_FPAU,
		AE_OOR,
		AE_Q_NC,
		AE_I,
		AE_UF_US,
		AE_UF_UR,
		AE_MM,
		AE_ADT,
		AE_NE,
		AE_IE_B,
		AE_LS,
		AE_SC,
		AE_S,
	}
}
