/*
 * Thin HTTP helpers for derived web repositories: each call builds its address as the base Url, a
 * slash, then the action, and returns the raw response without checking its status. Post and Put
 * send the string body as UTF-8 with the given media type, such as a ContentType constant.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Galnolio.DataAccess
{
    public class BaseWebRepository
    {
        protected string Url { get; set; }

        public BaseWebRepository(string url)
        {
            Url = url;
        }
        protected async Task<HttpResponseMessage> Get(string action)
        {
            var handler = new HttpClient();
            // ConfigureAwait(false) lets the continuation resume without the caller's
            // synchronization context.
            return await handler.GetAsync($"{Url}/{action}").ConfigureAwait(false);
        }

        protected async Task<HttpResponseMessage> Post(string action, string content, string contentType)
        {
            var source = new StringContent(content, Encoding.UTF8, contentType);

            var handler = new HttpClient();
            return await handler.PostAsync($"{Url}/{action}", source).ConfigureAwait(false);
        }

        protected async Task<HttpResponseMessage> Put(string action, string content, string contentType)
        {
            var source = new StringContent(content, Encoding.UTF8, contentType);
            var handler = new HttpClient();
            return await handler.PutAsync($"{Url}/{action}", source).ConfigureAwait(false);
        }

        protected async Task<HttpResponseMessage> Delete(string action, string id)
        {
            var handler = new HttpClient();
            // The id becomes a further path segment: Url "base", action "items", id "7" gives
            // "base/items/7".
            return await handler.DeleteAsync($"{Url}/{action}/{id}").ConfigureAwait(false);
        }
    }
}
