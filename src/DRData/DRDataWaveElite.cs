/*
 * Wave class built for EWaveType.Elite; it adds nothing to DRDataWaveBasic.
 */
namespace DRData {
using DRData;
using Mono.Data.Sqlite;

public class DRDataWaveElite : DRDataWaveBasic {
  #region properites
  #endregion
  #region constructor

  public DRDataWaveElite(long id) : base(id) {
  }

  #endregion
}
}
