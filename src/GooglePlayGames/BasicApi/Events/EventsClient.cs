using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
    // For documentation purposes only, not meant to be implemented
    /// <summary>
    /// A client to perform operations for events. Operations will normally be
    /// performed and returned asynchronously by using the provided callback.
    /// WARNING: This API is deprecated and will shut down on March 17 2015,
    /// please migrate to using leaderboard and achievements instead.
    /// </summary>
    [Obsolete("This API is deprecated and will shut down on March 17 2015. See https://developers.google.com/games/services/android/migrateEvents.")]
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all the events in the game for the current player. Response will
        /// include all data in the account if it succeeds.
        /// </summary>
        /// <param name="source">Data source for fetching the events.</param>
        /// <param name="callback">Method to call once the asynchronous operation
        /// completes. On completion, gives a response status and a list of all the
        /// events if successful.</param>
        [Obsolete("This API is deprecated and will shut down on March 17 2015. See https://developers.google.com/games/services/android/migrateEvents.")]
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetches an event by eventId. Response will include the event data if it
        /// succeeds.
        /// </summary>
        /// <param name="eventId">The ID of the event to fetch.</param>
        /// <param name="source">Data source for fetching the event.</param>
        /// <param name="callback">Method to call once the asynchronous operation
        /// completes. On completion, gives a response status and the specific event
        /// if successful.</param>
        [Obsolete("This API is deprecated and will shut down on March 17 2015. See https://developers.google.com/games/services/android/migrateEvents.")]
        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments a player's progress in the event with the given ID. If a client
        /// is offline when calling this method, the event will be incremented the next
        /// time the client post this event to the server.
        /// </summary>
        /// <param name="eventId">ID of the event being incremented.</param>
        /// <param name="stepsToIncrement">Number of steps to be incremented.</param>
        [Obsolete("This API is deprecated and will shut down on March 17 2015. See https://developers.google.com/games/services/android/migrateEvents.")]
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }

    /// <summary>
    /// Represents the current state of an EventView.
    /// </summary>
    [Obsolete("This API is deprecated and will shut down on March 17 2015.")]
    public enum EventVisibility
    {
        /// <summary>
        /// The associated event is hidden.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// The associated event is revealed.
        /// </summary>
        Revealed = 2
    };
}
