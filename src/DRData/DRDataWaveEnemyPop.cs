/*
 * Holds an enemy pop entry keyed by its pop point set ID, with a loop flag given at construction,
 * and fetches its point sets from the quest manager the first time PointSets is read.
 */
namespace DRData {
using System.Collections.Generic;
using DRData;
using Mono.Data.Sqlite;

public class DRDataWaveEnemyPop : ADRDatabaseInitializedData {
  #region properites
  private List<DRDataWaveEnemyPopPointSet> _pointSets;
  #endregion

  #region constructor
  public DRDataWaveEnemyPop(long popPointSetID, bool isLoop)
  : base(popPointSetID) {
    IsLoop = isLoop;
  }
  #endregion

  #region method

  #region getters and setters
  public List<DRDataWaveEnemyPopPointSet> PointSets {
    get {
      if(_pointSets == null) {
        LinkDataReferences();
      }
      return _pointSets;
    }
  }

  public bool IsLoop { get; private set; }

  #endregion

  #region Implementation of ADRDatabaseInitializedData

  /// <summary>
  /// Empty because every field comes from the constructor arguments.
  /// </summary>
  public override void InitializeFromDB() {
  }

  public override void LinkDataReferences() {
    base.LinkDataReferences();
    _pointSets = DRDataManager.Instance.QuestManager.GetWaveEnemyPopPointSets(this.ID);
  }

  #endregion
  #endregion
}
}
