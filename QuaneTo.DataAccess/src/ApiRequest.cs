/*
 * Wraps a single HTTP request in an HttpClient subclass. The constructor builds the request
 * message and picks a timeout, callers then fill Parameters or set content, and one of the
 * Get...Respone methods sends the request. GetResponse chooses the path by HTTP method. POST, PUT
 * and PATCH send the stored message, with either the caller's content or Parameters as a JSON
 * body. DELETE and all other methods append Parameters to the message URL as a query string. A
 * non-success status throws before any body is returned, and CreateSecuredApiRequest adds a
 * handler that checks the server certificate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ApiRequest : HttpClient
    {
        /// <summary>
        /// Supplies the method and URL for every send, but its body and content headers are sent
        /// only on the POST, PUT and PATCH path. The GET and DELETE paths reuse only its URL.
        /// </summary>
        HttpRequestMessage message;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiRequest"/> class.
        /// also this initializes the baseclass "HttpClient"
        /// </summary>
        /// <param name="method">Method.</param>
        /// <param name="url">URL.</param>
        /// <param name="longTimeout">Is boolean determining if the timeout should be at 20s(default) or 100s(long timeout)</param>
        public ApiRequest(HttpMethod method, string url, bool longTimeout = false) : base()
        {
            Initialize(method, url, longTimeout);
        }
        /// <summary>
        /// this initializes the baseclass "HttpClientHandler"
        /// this contructor is used for the gateway for certificates
        /// </summary>
        /// <param name="method">Method.</param>
        /// <param name="url">URL.</param>
        /// <param name="handler">Handler.</param>
        /// <param name="longTimeout">Is boolean determining if the timeout should be at 20s(default) or 100s(long timeout)</param>
        public ApiRequest(HttpMethod method, string url, HttpClientHandler handler, bool longTimeout = false) : base(handler)
        {
            Initialize(method, url, longTimeout);
        }

        public Dictionary<string, string> Parameters
        {
            get;
            set;
        }


        public void CreateContent(HttpContent content)
        {
            message.Content = content;
        }

        /// <summary>
        /// The text is encoded as UTF-8. Setting content makes GetResponse skip parameter encoding
        /// for POST, PUT and PATCH, and it has no effect on other methods.
        /// </summary>
        public void CreateStreamContent(string content, string contentType)
        {
            var ms = new MemoryStream(Encoding.UTF8.GetBytes(content));
            message.Content = new StreamContent(ms);

            var m = new MediaTypeHeaderValue(contentType);
            message.Content.Headers.ContentType = m;
        }


        /// <summary>
        /// Gets the string respone, with or without passing a requestAction on what should happen right before the reqeust. 
        /// </summary>
        /// <returns>The respone.</returns>
        /// <param name="requestAction">Request action.</param>
        /// <param name="ct">Cancellation token.</param>
        public async Task<string> GetStringRespone(Action<ApiRequest, string> requestAction = null, CancellationToken? ct = null)
        {
            // requestAction receives null as its URL argument for POST, PUT and PATCH, and the
            // full URL with its query string for every other method.
            var response = await GetResponse(requestAction, ct);
            return await response.Content.ReadAsStringAsync();
        }

        public async Task<System.IO.Stream> GetStreamRespone()
        {
            var response = await GetResponse(null);
            return await response.Content.ReadAsStreamAsync();
        }

        public async Task<byte[]> GetByteRespone()
        {
            var response = await GetResponse(null);
            return await response.Content.ReadAsByteArrayAsync();
        }



		internal static ApiRequest CreateSecuredApiRequest(HttpMethod method, string url, bool longTimeout = false) {
			var handler = new HttpClientHandler ();
			// Every connection made through this handler is accepted or rejected by
			// ServerCertificateCustomValidation alone.
			handler.ServerCertificateCustomValidationCallback = ServerCertificateCustomValidation;
			return new ApiRequest (method, url, handler, longTimeout);
		}
		

        private void Initialize(HttpMethod method, string url, bool longTimeout = false)
        {
            message = new HttpRequestMessage(method, url);
			// A fresh empty dictionary is created here because object initializers such as
			// Parameters = { {..} } call Add on the existing instance, and they run after the
			// constructor.
			this.Parameters = new Dictionary<string, string>();
            // HttpClient throws InvalidOperationException if Timeout is changed after the first
            // request starts. Any override must therefore happen before sending, as
            // CheckAuth0Status does with 30 seconds.
            if (longTimeout)
            {
                Timeout = TimeSpan.FromSeconds(100);
            }
            else
            {
                Timeout = TimeSpan.FromSeconds(20);
            }
        }

        private async Task<HttpResponseMessage> GetResponse(Action<ApiRequest, string> requestAction = null, CancellationToken? ct = null)
        {
            HttpResponseMessage response;
            if (message.Method == HttpMethod.Post || message.Method == HttpMethod.Put || message.Method.Method == "PATCH")
            {
                // Content set by the caller wins. When there is no content and Parameters is
                // empty, the request goes out with no body.
                if (message.Content == null)
                {
                    if (this.Parameters.Count > 0)
                    {
                        var encoder = new ApiFormDataEncoder();
                        var encodedJson = encoder.EncodeBody(this.Parameters);

                        var ms = new MemoryStream(Encoding.UTF8.GetBytes(encodedJson));
						message.Content = new StreamContent(ms);
                        var m = new MediaTypeHeaderValue(encoder.ContentType);
                        message.Content.Headers.ContentType = m;
                    }
                }

                // The action runs after the body is built, so it can still change the message
                // headers or content before sending.
                requestAction?.Invoke(this, null);

				if (ct != null) {
					// The stored message is sent here, and HttpClient accepts a given
					// HttpRequestMessage only once. Each instance therefore serves a single call
					// on this path.
					response = await base.SendAsync (message, (CancellationToken)ct);
				} else {
					response = await base.SendAsync (message);
				}

            }
            else if (message.Method == HttpMethod.Delete)
            {
                var encoder = new ApiFormDataEncoder();
                // With Parameters {version:"1.2"} on .../hms/minimalappversion, the URL becomes
                // .../hms/minimalappversion?version=1.2. With no parameters it ends in a bare "?".
                var requestParams = "?" + encoder.EncodeParameters(this.Parameters);

                requestAction?.Invoke(this, message.RequestUri.AbsoluteUri + requestParams);
				if (ct != null) {
					// DeleteAsync builds a new request from the URL alone, so content and headers
					// placed on the stored message are not sent. Only client-level settings apply.
					response = await DeleteAsync (message.RequestUri.AbsoluteUri + requestParams, (CancellationToken)ct);
				} else {
					response = await DeleteAsync (message.RequestUri.AbsoluteUri + requestParams);
				}
            }
            else
            {
                var encoder = new ApiFormDataEncoder();
                var requestParams = "?" + encoder.EncodeParameters(this.Parameters);

                if (requestAction != null)
                {
                    requestAction(this, message.RequestUri.AbsoluteUri + requestParams);
                }
				if (ct != null) {
					response = await GetAsync (message.RequestUri.AbsoluteUri + requestParams, (CancellationToken)ct);
				} else {
					response = await GetAsync (message.RequestUri.AbsoluteUri + requestParams);
				}
                // The body is read and discarded here. GetAsync buffers the content by default, so
                // the caller's later read still gets it.
                await response.Content.ReadAsStringAsync();
            }


            // A non-2xx status throws HttpRequestException, so callers never receive error bodies.
            response.EnsureSuccessStatusCode();
            return response;
        }

		/// <summary>
		/// Returns true only when the certificate's public key, as uppercase hex, equals the fixed
		/// string and the platform reports no SSL policy errors. A null certificate short-circuits
		/// the chain to null, which fails the comparison.
		/// </summary>
		static bool ServerCertificateCustomValidation(HttpRequestMessage requestMessage, X509Certificate2 certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslErrors)
		{
			//hard coded public key value
			return "3082010A0282010100B2382FD778AE931C9E6E7BA4270F939F85698BCF5E59FE28F1BDE3D8E4E2273FC6FA45FF4F3439B50824E56FD9F31D1CBD60E454BAFB841ADD5AA66C73E745C232245BC6E8FEACAEF0D33951E044F9670AF4BA7181711DC491F4DE611BB76AB2C9E1FC165C5A0C981256AEAC33A0E685DC32CEE5CDF91AE27C898E4095FFC2F472D5311AF105E19061177E9AA53DDF263DFD262E795CB40C5F24AA17B3B1D9F85B3CA40FA99431B71B6195307515521AAA74D7F8832A8033CB6ABFA651CDE05D81528C9242A3E8D20D9D1965A504FE47F92812FE2E454857938203C305C12CD1CE8F20A037FE6D7C48036B6FC683141D38F0394928DD00040D84BE70D6E622E10203010001" == certificate?.GetPublicKeyString().ToUpper()
			&& sslErrors == System.Net.Security.SslPolicyErrors.None;
		}

	}
}
