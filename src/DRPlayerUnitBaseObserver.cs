/*
 * Unit base data observer; its update message name, OnModifiedPlayerUnitBaseData, matches the
 * handler used by the unit base setters.
 */
using UnityEngine;

public class DRPlayerUnitBaseObserver : DRObserverBase<DRData.DRDataPlayerUnitBase>
{
    #region プロパティ
    /// <summary>データ更新通知メソッド名</summary>
    override protected string ModifiedMessageMethod { get { return "OnModifiedPlayerUnitBaseData"; } }
    #endregion // プロパティ
}
