/*
 * Bundles an event list with a next-page flag; the constructor stores both arguments on the
 * properties as given.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class EventResponse
    {
        public bool HasNextPage { get; set; }
        public List<Event> Events { get; set; }

        public EventResponse(bool hasNextPage, List<Event> events)
        {
            HasNextPage = hasNextPage;
            Events = events;
        }
    }
}
