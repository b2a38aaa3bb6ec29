/*
 * Requests one page of event transactions for an organisation and date range from the current API
 * and reports whether another page should be requested.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class EventWebRepository : BaseWebRepository
    {
        public EventWebRepository(ApiType apiType) : base(apiType)
        {
        }

        public async Task<EventResponse> GetEvents(string tokenId, string appVersion, long organisationId, DateTime dateFrom, DateTime dateTo, int? page = null, int? pageSize = 25)
        {
            var url = CurrentApi.Url + "hms/eventInstanceTransaction";
            var apiRequest = ApiRequest.CreateSecuredApiRequest(HttpMethod.Get, url);
            SetHeader(apiRequest, tokenId, appVersion);

            apiRequest.Parameters.Add("organisation", organisationId.ToString());
            // A null page or pageSize is passed as a null parameter value.
            apiRequest.Parameters.Add("page", page.HasValue ? page.ToString() : null);
            apiRequest.Parameters.Add("per_page", pageSize.HasValue ? pageSize.ToString() : null);
            // Only the date part is sent, so any time of day in dateFrom and dateTo is dropped.
            apiRequest.Parameters.Add("date_from", dateFrom.ToString("yyyy-MM-dd"));
            apiRequest.Parameters.Add("date_to", dateTo.ToString("yyyy-MM-dd"));

            var response = await apiRequest.GetStringRespone();
            // The response body is read as a bare JSON array of events.
            var events = JsonConvert.DeserializeObject<List<Event>>(response);

            // We really don't need top and sky implementation. We just need has next page to get next page and data is loaded to the db.
            var hasNextPage = false;
            // Another page is assumed only when this page came back full: with pageSize 1000, 1000
            // rows set the flag, while 999 rows or a null list leave it false, and a null pageSize
            // never matches.
            if (events != null && events.Count == pageSize)
            {
                hasNextPage = true;
            }

            return new EventResponse(hasNextPage, events);
        }
    }
}
