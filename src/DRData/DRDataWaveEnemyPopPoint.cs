/*
 * Holds one pop point: an enemy unit ID, a move type, horizontal and vertical speeds and an X/Y
 * point, all passed to the constructor, with the enemy unit itself fetched from the unit manager
 * when Enemy is first read.
 */
namespace DRData {
using DRData;
using Mono.Data.Sqlite;

public class DRDataWaveEnemyPopPoint : ADRDatabaseInitializedData {
  #region properites
  private DRDataEnemyUnit _enemy;

  private long _enemyID;
  #endregion

  #region constructor
  public DRDataWaveEnemyPopPoint(long id, long enemyID, int moveType, float speedX, float speedY, float pointX, float pointY)
  : base(id) {
    _enemyID = enemyID;
    MoveType = moveType;
    SpeedX = speedX;
    SpeedY = speedY;
    PointX = pointX;
    PointY = pointY;
  }
  #endregion

  #region method

  #region getters and setters
  public DRDataEnemyUnit Enemy {
    get {
      // The lookup repeats on every read for as long as it yields null.
      if(_enemy == null) {
        LinkDataReferences();
      }
      return _enemy;
    }
  }
  public int MoveType { get; private set; }

  public float SpeedX { get; private set; }

  public float SpeedY { get; private set; }

  public float PointX { get; private set; }

  public float PointY { get; private set; }

  #endregion

  #region Implementation of ADRDatabaseInitializedData

  public override void InitializeFromDB() {
  }

  public override void LinkDataReferences() {
    base.LinkDataReferences();
    _enemy = DRDataManager.Instance.UnitManager.GetEnemyUnit(_enemyID);
  }

  #endregion
  #endregion
}
}
