using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// A client for retrieving events from and sending events to the service.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Asynchronously retrieves all the events for the currently signed-in player.
        /// </summary>
        /// <param name="source">The data source for retrieving data.</param>
        /// <param name="callback">The callback to invoke when data is loaded.</param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Asynchronously retrieves a specific event for the currently signed-in player.
        /// </summary>
        /// <param name="source">The data source for retrieving data.</param>
        /// <param name="eventId">The id of the event to fetch.</param>
        /// <param name="callback">The callback to invoke when data is loaded.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the specified event for the currently signed in player.
        /// </summary>
        /// <param name="eventId">The id of the event to increment.</param>
        /// <param name="stepsToIncrement">The amount to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
