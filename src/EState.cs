/// <summary>
/// 敵紹介演出（ウェーブ紹介）の状態。DRIntroductionWaveManager と各紹介コントローラーの
/// ステートリストはこの並びで作る。
/// </summary>
public enum EState
{
	Idle,
	RareEnemy,
	Demo,
	IntroduceEnemy,
	WaitForInput,
}
