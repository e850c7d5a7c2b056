/*
 * Player data observer; its update message name, OnModifiedPlayerData, matches the handler used by
 * the player setters.
 */
using UnityEngine;

public class DRPlayerObserver : DRObserverBase<DRData.DRDataPlayer>
{
    #region プロパティ
    /// <summary>データ更新通知メソッド名</summary>
    override protected string ModifiedMessageMethod { get { return "OnModifiedPlayerData"; } }
    #endregion // プロパティ
}
