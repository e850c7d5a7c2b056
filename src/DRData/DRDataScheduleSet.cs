/*
 * Generic base for a set of schedules: subclasses keep schedule IDs in _scheduleIDList and build
 * _scheduleList from them in LinkDataReferences, which ScheduleList runs on demand.
 */
namespace DRData {
using System.Collections.Generic;
using DRData;

public class DRDataScheduleSet<T> : ADRDatabaseInitializedData {
  #region properites
  protected List<T> _scheduleList;
  protected List<long> _scheduleIDList;
  #endregion
  #region constructor
  public DRDataScheduleSet(long id)
  : base(id) {
    // Runs any subclass override before the subclass constructor body has assigned its own fields.
    InitializeFromDB();
  }
  #endregion
  #region method
  #region getters and setters

  public List<T> ScheduleList {
    get {
      if(_scheduleList == null) {
        LinkDataReferences();
      }
      return _scheduleList;
    }
  }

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
