// Stand-in for Azure.Messaging.EventHubs.Producer.EventDataBatch (Azure Event Hubs client): the events collected for one send.
using System.Collections.Generic;

namespace Azure.Messaging.EventHubs.Producer
{
    public sealed class EventDataBatch
    {
        private readonly List<EventData> events = new List<EventData>();

        internal EventDataBatch()
        {
        }

        public int Count => events.Count;

        internal IReadOnlyList<EventData> Events => events;

        public bool TryAdd(EventData eventData)
        {
            if (eventData == null)
            {
                return false;
            }

            events.Add(eventData);
            return true;
        }
    }
}
