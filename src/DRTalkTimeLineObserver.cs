/*
 * Observer for talk timeline data; its update message name, OnModifiedTalkTimeLine, matches the
 * handler used by the talk timeline setters.
 */
using UnityEngine;
using System;

public class DRTalkTimeLineObserver : DRObserverBase<DRData.DRDataTalkTimeline>
{
    #region プロパティ
    /// <summary>データ更新通知メソッド名</summary>
    override protected string ModifiedMessageMethod { get { return "OnModifiedTalkTimeLine"; } }
    #endregion // プロパティ

    #region デバッグ
    /// <summary>
    /// Serializable set of talk line values that can be edited in the Inspector, each exposed only
    /// through a read-only property. It covers window id, name, line text, tap count, side, window
    /// position, and the blackout and visibility flags.
    /// </summary>
    [Serializable]
    public class DebugTalkTimeLine
    {
        [SerializeField]
        private int windowId;
        [SerializeField]
        private string name;
        [SerializeField]
        private string serif;
        [SerializeField]
        private int tapCount;
        [SerializeField]
        private int sideType;
        [SerializeField]
        private Vector2 windowPosition;
        [SerializeField]
        private bool blackOut;
        [SerializeField]
        private bool visibility;

        public int WindowId { get { return windowId; } }
        public string Name { get { return name; } }
        public string Serif { get { return serif; } }
        public int TapCount { get { return tapCount; } }
        public int SideType { get { return sideType; } }
        public Vector2 WindowPosition { get { return windowPosition; } }
        public bool Blackout { get { return blackOut; } }
        public bool Visibility { get { return visibility; } }
    }
    #endregion // デバッグ
}
