/// <summary>
/// 戦闘シーンのＵＩ管理クラス
/// </summary>
public class DRBattleUIManager : DREnemyShotBase
{
    /// <summary>
    /// Both overrides only call through to DREnemyShotBase and add no behaviour of their own.
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }
}
