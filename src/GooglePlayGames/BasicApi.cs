using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
    /// <summary>
    /// Callback used to report progress (normalized).
    /// </summary>
    internal delegate void ReportProgress(string id, double progress,
        Action<bool> callback);
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies where data is read from.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from the cache if available, otherwise from the network.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Read from the network only.
        /// </summary>
        ReadNetworkOnly = 1
    }

    /// <summary>
    /// Specifies a leaderboard collection.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Public collection
        /// </summary>
        Public = 1,

        /// <summary>
        /// Social collection
        /// </summary>
        Social = 2
    }

    /// <summary>
    /// Specifies the time span of a leaderboard.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Daily leaderboard.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Weekly leaderboard.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// All-time leaderboard.
        /// </summary>
        AllTime = 3
    }

    /// <summary>
    /// Specifies a set of scores to view on a leaderboard.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Scores centered around the player
        /// </summary>
        PlayerCentered = 2,

        /// <summary>
        /// Top scores for this leaderboard
        /// </summary>
        TopScores = 1
    }

    /// <summary>
    /// Specifies the current state of a video capture overlay. Use ShowCaptureOverlayUI
    /// to start capture and control the position/visibility of the overlay.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// This state means that an error occured setting or retreiving the capture
        /// overlay state.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The overlay is currently visible in "Start Recording" mode.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// A capture is in progress and the overlay is currently visible in
        /// "Stop Recording" mode.
        /// </summary>
        Started = 2,

        /// <summary>
        /// The capture has been stopped.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// The overlay is no longer visible.
        /// </summary>
        Dismissed = 4
    }

    /// <summary>
    /// Specifies the capture mode used.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// This state means that an error occured while getting the capture mode.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Capture to a file.
        /// </summary>
        File,

        /// <summary>
        /// Capture to a stream.
        /// </summary>
        Stream
    }

    /// <summary>
    /// Quality levels supported for video recordings.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// This state means that an error occured while getting the Video Quality.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// SD Video quality level.
        /// </summary>
        SD,

        /// <summary>
        /// HD Video quality level.
        /// </summary>
        HD,

        /// <summary>
        /// XHD Video quality level.
        /// </summary>
        XHD,

        /// <summary>
        /// FullHD Video quality level.
        /// </summary>
        FullHD
    }

    /// <summary>
    /// Determines the gravity for popups.
    /// </summary>
    public enum Gravity
    {
        /// <summary>
        /// These are Android view gravity numbers. One vertical and one horizontal value may be
        /// OR-ed together, for example TOP 48 | CENTER_HORIZONTAL 1 = 49.
        /// </summary>
        TOP = 48, //Gravity.TOP
        BOTTOM = 80, //Gravity.BOTTOM
        /// <summary>
        /// LEFT 3, RIGHT 5 and CENTER_HORIZONTAL 1 all contain bit 1. Choose one horizontal value,
        /// because OR-ing two of them gives a number with no name here, such as 3 | 5 = 7.
        /// </summary>
        LEFT = 3, //Gravity.LEFT
        RIGHT = 5, //Gravity.RIGHT
        CENTER_HORIZONTAL = 1, //Gravity.CENTER_HORIZONTAL
    }

    /// <summary>
    /// Carries the invitation together with shouldAutoAccept. The handler receives both and decides
    /// what to do.
    /// </summary>
    public delegate void InvitationReceivedDelegate(
                Invitation invitation, bool shouldAutoAccept);
}
