namespace DRData {
using System.Collections.Generic;
using System.Linq;
using DRData;
using Mono.Data.Sqlite;

public class DRDataBattleFormation : ADRDatabaseInitializedData {
  #region properites
  
  private const int _battlePositionNum = 140; //フィールド上の（ただの雑魚専用の）ポジションの数 ※これ以外はサポート扱い

  private List<long> _waveEnemyIDList;

  private List<int> _indexList;          // 敵の召還場所（マップ上の格子）
  private List<long> _unitIDList;         // 敵データのID
  private List<int> _unitLevelList;      // 敵のレベル
  private List<long?> _dropSetIDList; // 撃破時に穴かる報酬
  private List<bool> _dropsUnitList;        //  EDropUnitType[]報酬が仲間か否か
  private List<bool> _spawnsSupportList;    // サポートとして利用する（一定のマス目は表示しない）
  private List<bool> _triggersFeverList;    // 撃破時のフィーバーパラメータを増やす
  private List<bool> _triggersHelperWaveList;    // 補充WAVEを発動させる
  private List<bool> _triggersFillUpEnemyList;    // 補充を発動させる
  private List<bool> _isBossList;    // ボスキャラ
  private List<DREnemyBattleInfo.EDropItemType> _dropsItemList;
  private List<long> _dropsItemIDList;

  #endregion
  #region constructor
  ///
  /// <summary>
  /// <params name="id">Identifier.</params>
  /// </summary>
  ///
  public DRDataBattleFormation(long id) : base(id) {
    //データベース項目の初期化
    this.InitializeFromDB();
    //参照先のオブジェクトをマネージャから取り出します
    LinkDataReferences();
  }

  #endregion

  #region method
  #region getters and setters
  public DREnemyBattleInfo[] EnemyPositionBattleInfoArray { get; private set; }
  public List<DREnemyBattleInfo> SupportBattleInfoList { get; private set; }
  public DRDataDictionary<long, DREnemyBattleInfo> EnemyBattleInfoDict { get; private set; }

  #endregion

  #region Implementation of ADRDatabaseInitializedData

  public override void InitializeFromDB() {
    DRDatabaseManager dbManager = DRDatabaseManager.Instance;
    //クエストパラメータ情報の初期化データ
    EnemyPositionBattleInfoArray = new DREnemyBattleInfo[_battlePositionNum];
    SupportBattleInfoList = new List<DREnemyBattleInfo>();
    EnemyBattleInfoDict = new DRDataDictionary<long, DREnemyBattleInfo>();
    _indexList = new List<int>();
    _waveEnemyIDList = new List<long>();
    _unitIDList = new List<long>();
    _unitLevelList = new List<int>();
    _dropSetIDList = new List<long?>();
    _dropsUnitList = new List<bool>();
    _spawnsSupportList = new List<bool>();
    _triggersFeverList = new List<bool>();
    _triggersHelperWaveList = new List<bool>();
    _triggersFillUpEnemyList = new List<bool>();
    _isBossList = new List<bool>();
    _dropsItemList = new List<DREnemyBattleInfo.EDropItemType>();
    _dropsItemIDList = new List<long>();

    try {
      CommandStatementBuilder.Length = 0;
      CommandStatementBuilder.Append("SELECT id , enemy_grid , enemy_id , level , drop_set_id , drop_unit , reinforcement , ");
      CommandStatementBuilder.Append("fever , reinforcement_when_discreate , fill_reinforcement , boss ");
      CommandStatementBuilder.Append("FROM wave_enemies WHERE wave_id=");
      CommandStatementBuilder.Append(this.ID);

      SqliteDataReader reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString());
      if(reader.HasRows) {
        while(reader.Read()) {
          int entryIndex = 0;
          _waveEnemyIDList.Add(reader.GetInt64(entryIndex));
          entryIndex++;

          _indexList.Add(reader.GetInt32(entryIndex));
          entryIndex++;

          _unitIDList.Add(reader.GetInt64(entryIndex));
          entryIndex++;

          _unitLevelList.Add(reader.GetInt32(entryIndex));
          entryIndex++;

          _dropSetIDList.Add(reader.IsDBNull(entryIndex) ? (long?) null : reader.GetInt64(entryIndex));
          entryIndex++;

          _dropsUnitList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(entryIndex)));
          entryIndex++;

          _spawnsSupportList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(entryIndex)));
          entryIndex++;

          _triggersFeverList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(entryIndex)));
          entryIndex++;

          _triggersHelperWaveList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(entryIndex)));
          entryIndex++;

          _triggersFillUpEnemyList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(entryIndex)));
          entryIndex++;

          _isBossList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(entryIndex)));
          entryIndex++;

          _dropsItemList.Add(DREnemyBattleInfo.EDropItemType.None);
          _dropsItemIDList.Add(0);
        }
      } else {
        #if DEBUG
        DRDebug.Log("No wave_enemies!");
        #endif
      }
      reader.Dispose();
    } catch(System.Exception exception) {
      #if DEBUG
      DRDebug.LogError("AD.DRDataBattleParameters.InitializeFromDB : " + exception.Message + " : " + exception.StackTrace);
      #endif
    }
  }

  public override void LinkDataReferences() {
    SupportBattleInfoList.Clear();
    EnemyBattleInfoDict.Clear();
    DRDataManager dataManager = DRDataManager.Instance;

    for(int listIndex = 0; listIndex < _indexList.Count; listIndex++) {
      long id = _waveEnemyIDList[listIndex];
      int index = _indexList[listIndex];
      DRDataEnemyUnit enemy = dataManager.UnitManager.GetEnemyUnit(_unitIDList[listIndex]);
      int level = _unitLevelList[listIndex];
      DRDataDropSet dropSet = !_dropSetIDList[listIndex].HasValue ? null : dataManager.UnitManager.GetDropSet(_dropSetIDList[listIndex].Value);
      bool spawnsSupport = _spawnsSupportList[listIndex];
      bool triggersFever = _triggersFeverList[listIndex];
      bool triggersHelperWave = _triggersHelperWaveList[listIndex];
      bool triggersFillUpEnemy = _triggersFillUpEnemyList[listIndex];
      bool isBoss = _isBossList[listIndex];
      DREnemyBattleInfo.EDropItemType dropsItem = _dropsItemList[listIndex];
      long dropsItemID = _dropsItemIDList[listIndex];
      DREnemyBattleInfo.EDropUnitType dropsUnit = _dropsUnitList[listIndex] ? DREnemyBattleInfo.EDropUnitType.Normal : DREnemyBattleInfo.EDropUnitType.None;

      int currentLevel = GetCurrentLevel(level);
      int hp, attack, defense;
      hp = attack = defense = 0;

      DREnemyBattleInfo enemyBattleInfo = new DREnemyBattleInfo(id, enemy, currentLevel, hp, attack, defense, dropSet, dropsUnit, spawnsSupport, triggersFever, triggersHelperWave,
        triggersFillUpEnemy, isBoss, index, dropsItem, dropsItemID);

      if(index < _battlePositionNum) {
        //フィールド上のポジション番号ならEnemyPositionBattleInfoArrayへ、それ以外はサポートへ
        EnemyPositionBattleInfoArray[index] = enemyBattleInfo;
      } else {
        SupportBattleInfoList.Add(enemyBattleInfo);
      }
      EnemyBattleInfoDict.Add(id, enemyBattleInfo);
    }
    SupportBattleInfoList = SupportBattleInfoList.OrderBy(x => x.StartingIndex).ToList();
  }

  #endregion
  #region public method

  /// <summary>
  /// ウェーブの敵テンプレートからレベルアップ時に再計算する
  /// </summary>
  public void UpdateEnemiesParameters() {
    DRDataManager dataManager = DRDataManager.Instance;

    for(int i = 0; i < _indexList.Count; i++) {
      long id = _waveEnemyIDList[i];
      int level = _unitLevelList[i];
      DRDataEnemyUnit enemy = dataManager.UnitManager.GetEnemyUnit(_unitIDList[i]);
      int currentLevel = GetCurrentLevel(level);

      int hp, attack, defense;
      hp = attack = defense = 0;
      enemy.GetParametersForLevel(currentLevel, out hp, out attack, out defense);

      EnemyBattleInfoDict[id].UpdateEnemyParameters(currentLevel, hp, attack, defense);
    }
  }

  #endregion

  #region private method

  /// <summary>
  /// バトル中のレベルを取得する
  /// </summary>
  /// <returns></returns>
  /// <param name="defaultLevel">Default level.</param>
  private int GetCurrentLevel(int defaultLevel) {
    int level = defaultLevel;

    DRDataQuest nowQuest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
    //現在あるクエストの指定に関して増減値があればそれを加える
    if(nowQuest != null && nowQuest.IsEnemyLevelUp) {
      level += nowQuest.AddLevel;
    }
    return level;
  }

  #endregion
  #endregion
}
}
