// Stand-in for Azure.Messaging.EventHubs.EventData (Azure Event Hubs client): one event, its body as bytes.
using System;

namespace Azure.Messaging.EventHubs
{
    public class EventData
    {
        public EventData(ReadOnlyMemory<byte> eventBody)
        {
            EventBody = eventBody.ToArray();
        }

        public byte[] EventBody { get; }
    }
}
