namespace DRData
{
/// <summary>
/// Per-enemy battle values. Level and the stats can be replaced through UpdateEnemyParameters. The
/// drop fields have public setters.
/// </summary>
public class DREnemyBattleInfo
{
	public DREnemyBattleInfo(long waveEnemyID, DRDataEnemyUnit enemyUnit, int level, int hp, int attack, int defense,
                             DRDataDropSet dropSet, EDropUnitType dropUnitType, bool spawnsSupport, bool triggersFever, 
                             bool triggersHelperWave, bool triggersFillUpEnemy, bool isBoss, int startingIndex,
                             EDropItemType dropItemValue, long dropItemID)
	{
		WaveEnemyID = waveEnemyID;
		EnemyUnit = enemyUnit;
		Level = level;
		HP = hp;
		Attack = attack;
		Defense = defense;
		DropSet = dropSet;
		DropUnitType = dropUnitType;
        SpawnsSupport = spawnsSupport;
        TriggersFever = triggersFever;
        TriggersHelperWave = triggersHelperWave;
        TriggersFillUpEnemy = triggersFillUpEnemy;
		IsBoss = isBoss;
		StartingIndex = startingIndex;
        // DropRate is not set by the constructor and starts at 0.
        dropItem = dropItemValue;
        this.dropItemID = dropItemID;
	}

    /// <summary>
    /// ドロップアイテム種別.
    /// </summary>
    public enum EDropItemType
    {
        /// <summary>
        /// The enum values follow declaration order from 0, so reordering them changes any stored
        /// integer values.
        /// </summary>
        None, // なし
        Equipment, // 装備品
        Item, // アイテム
    }

	/// <summary>
	/// ドロップユニット種別.
	/// </summary>
	public enum EDropUnitType
	{
		None, // なし.
		Normal, // 通常.
		Doped, // ドーピングあり.
	}
	
	/// <summary>
	/// ウェーブの敵ID.
	/// </summary>
	public long WaveEnemyID {
		get;
		private set;
	}
	
	/// <summary>
	/// 敵ユニットデータ.
	/// </summary>
	public DRDataEnemyUnit EnemyUnit {
		get;
		private set;
	}
	
	/// <summary>
	/// 敵レベル.
	/// </summary>
	public int Level {
		get;
		private set;
	}
	
	/// <summary>
	/// HP.
	/// </summary>
	public int HP {
		get;
		private set;
	}
	
	/// <summary>
	/// 攻撃力.
	/// </summary>
	public int Attack {
		get;
		private set;
	}
	
	/// <summary>
	/// 防御力.
	/// </summary>
	public int Defense {
		get;
		private set;
	}
	
	/// <summary>
	/// ドロップ設定.
	/// </summary>
	public DRDataDropSet DropSet {
        get;
		private set;
	}
	
	/// <summary>
	/// ドロップの種類.
	/// </summary>
	public EDropUnitType DropUnitType {
		get;
        // The setter is public, so the drop type can change after construction.
        set;
	}

    /// <summary>
    /// この敵がサポートを呼ぶかどうか.
    /// </summary>
    public bool SpawnsSupport
    {
        get;
        private set;
    }

    /// <summary>
    /// この敵がフィーバーを発動させるかどうか.
    /// </summary>
    public bool TriggersFever
    {
        get;
        private set;
    }

    /// <summary>
    /// この敵がHelperWaveを発動させるかどうか.
    /// </summary>
    public bool TriggersHelperWave
    {
        get;
        private set;
    }

    /// <summary>
    /// この敵がFillUpを発動させるかどうか.
    /// </summary>
    public bool TriggersFillUpEnemy
    {
        get;
        private set;
    }

	/// <summary>
	/// ボスかどうか.
	/// </summary>
	public bool IsBoss {
		get;
		private set;
	}

	/// <summary>
	/// 開始インデックス.
	/// </summary>
	public int StartingIndex {
		get;
		private set;
	}

    /// <summary>
    /// 倒したときにドロップする種別.
    /// </summary>
    public EDropItemType dropItem { get; set; }

    /// <summary>
    /// ドロップするID.
    /// </summary>
    public long dropItemID {get; set;}

    /// <summary>
    /// ドロップする確率.
    /// </summary>
    public float DropRate { get; set; }

	/// <summary>
	/// 情報を文字列で取得.
	/// </summary>
	/// <returns>The string.</returns>
	public override string ToString ()
	{
		// The "dropItemRate" label prints the drop item type, and DropRate itself is not included
		// in this output.
		return string.Format ("EnemyUnit=[{0}],Level=[{1}],HP=[{2}],Attack=[{3}],Defense=[{4}],DropSet=[{5}],DropUnitType=[{6}],SpawnsSupport=[{7}],TriggersFever=[{8}],TriggersHelperWave=[{9}],TriggersFillUpEnemy=[{10}],IsBoss=[{11}],StartingIndex=[{12}],dropItemRate=[{13}],dropItemID=[{14}]",
			EnemyUnit == null ? string.Empty : EnemyUnit.ID.ToString(),
			Level,
			HP, 
			Attack,
			Defense,
			DropSet == null ? string.Empty : DropSet.ID.ToString(),
			DropUnitType,
            SpawnsSupport,
            TriggersFever,
            TriggersHelperWave,
            TriggersFillUpEnemy,
			IsBoss,
            StartingIndex,
            dropItem,
            dropItemID);
		
	}
	
	/// <summary>
	/// 敵パラメータを更新.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="hp">Hp.</param>
	/// <param name="attack">Attack.</param>
	/// <param name="defense">Defense.</param>
	public void UpdateEnemyParameters(int level, int hp, int attack, int defense)
	{
		// Only these four values change; the drop settings and flags stay as they are.
		Level = level;
		HP = hp;
		Attack = attack;
		Defense = defense;
	}
}
}
