/*
 * Wave class that DRDataWave.CreateInstance builds for EWaveType.BonusSweep; it adds nothing to
 * DRDataWaveSpecial.
 */
namespace DRData {
using DRData;
using Mono.Data.Sqlite;

public class DRDataWaveBonusSweep : DRDataWaveSpecial {
  #region properites
  #endregion
  #region constructor

  public DRDataWaveBonusSweep(long id) : base(id) {
  }

  #endregion
}
}
