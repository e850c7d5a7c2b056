/*
 * Base for a schedule entry that carries a row number and unit count, which only subclasses can
 * set; its constructor calls the overridable InitializeFromDB, and both hooks here do nothing.
 */
namespace DRData {
using DRData;

public class DRDataScheduleEntry : ADRDatabaseInitializedData {
  #region properites
  #endregion
  #region constructor
  public DRDataScheduleEntry(long id)
  : base(id) {
    InitializeFromDB();
  }
  #endregion
  #region method
  #region getters and setters

  public int RowNumber { get; protected set; }

  public int UnitCount { get; protected set; }

  #endregion
  #region Implementation of ADRDatabaseInitializedData

  public override void InitializeFromDB() {
  }

  public override void LinkDataReferences() {
  }

  #endregion
  #endregion
  #region static method
  #endregion
}
}
