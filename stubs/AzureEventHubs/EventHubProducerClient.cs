// Stand-in for Azure.Messaging.EventHubs.Producer.EventHubProducerClient (Azure Event Hubs client).
// The Event Hubs service can't be had here, so a batch is sent over plain HTTP: POST
// {Endpoint}eventhubs/{eventHubName}, the body a JSON array of the events' bodies (each parsed as JSON).
// The endpoint is the Endpoint= part of the connection string.
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Azure.Messaging.EventHubs.Producer
{
    public class EventHubProducerClient
    {
        private readonly string endpoint;
        private readonly string eventHubName;
        private HttpClient httpClient = new HttpClient();

        public EventHubProducerClient(string connectionString, string eventHubName)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException("The connection string is empty.", nameof(connectionString));
            }

            foreach (var part in connectionString.Split(';'))
            {
                var index = part.IndexOf('=');
                if (index <= 0)
                {
                    continue;
                }

                var name = part.Substring(0, index).Trim();
                var value = part.Substring(index + 1).Trim();

                if (name.Equals("Endpoint", StringComparison.OrdinalIgnoreCase))
                {
                    endpoint = value.EndsWith("/") ? value : value + "/";
                }
                else if (name.Equals("EntityPath", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(eventHubName))
                {
                    eventHubName = value;
                }
            }

            if (endpoint == null)
            {
                throw new FormatException("The connection string has no Endpoint.");
            }

            if (string.IsNullOrEmpty(eventHubName))
            {
                throw new ArgumentException("No event hub name is given.", nameof(eventHubName));
            }

            this.eventHubName = eventHubName;
        }

        public Task<EventDataBatch> CreateBatchAsync()
        {
            return Task.FromResult(new EventDataBatch());
        }

        public async Task SendAsync(EventDataBatch eventBatch)
        {
            if (httpClient == null)
            {
                throw new ObjectDisposedException(nameof(EventHubProducerClient));
            }

            var json = new StringBuilder("[");
            for (var i = 0; i < eventBatch.Events.Count; i++)
            {
                // Each body must parse as JSON, or JsonException is thrown here, where the real
                // client sends any bytes as they are.
                using (var document = JsonDocument.Parse(eventBatch.Events[i].EventBody))
                {
                    if (i > 0)
                    {
                        json.Append(',');
                    }
                    json.Append(document.RootElement.GetRawText());
                }
            }
            json.Append(']');

            var content = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(endpoint + "eventhubs/" + Uri.EscapeDataString(eventHubName), content).ConfigureAwait(false);
            // A failed send surfaces as HttpRequestException here, not the EventHubsException the
            // real client throws.
            response.EnsureSuccessStatusCode();
        }

        public Task CloseAsync()
        {
            httpClient?.Dispose();
            httpClient = null;
            return Task.CompletedTask;
        }
    }
}
