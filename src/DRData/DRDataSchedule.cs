/*
 * Generic base for a schedule whose subclasses keep entry IDs in _entryIDList and build _entryList
 * from them in LinkDataReferences, which runs on the first read of EntryList.
 */
namespace DRData {
using System.Collections.Generic;
using DRData;

public class DRDataSchedule<T> : ADRDatabaseInitializedData {
  #region properites
  protected List<T> _entryList;
  protected List<long> _entryIDList;
  #endregion
  #region constructor
  public DRDataSchedule(long id)
  : base(id) {
    InitializeFromDB();
  }
  #endregion
  #region method
  #region getters and setters

  public List<T> EntryList {
    get {
      // If the override leaves _entryList null, every read links again and returns null.
      if(_entryList == null) {
        LinkDataReferences();
      }
      return _entryList;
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
