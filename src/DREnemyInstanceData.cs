/// <summary>
/// エネミーインスタンスごとのデータ
/// </summary>
public class DREnemyInstanceData
{
	private int		hp;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DREnemyInstanceData(int hp)
	{
		// This is only the starting value. Hp has no clamp here.
		this.Hp = hp;
	}


	/// <summary>
	/// 現エネミーHP
	/// </summary>
	public int Hp
	{
		get{ return this.hp; }
		set{ this.hp = value; }
	}

	/// <summary>
	/// スキル発動までのターン
	/// </summary>
	public int SkillTurnCounter { get; set; }

}
