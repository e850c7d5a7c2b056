/// <summary>
/// プレイヤーのシークレット(所属グループ)の種類
/// </summary>
public enum ETradeItemSecretCertificateType
{
	A = 1,
	B,
	C,
	D,
	E,
}
