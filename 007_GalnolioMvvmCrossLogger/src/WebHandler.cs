namespace Galnolio.MvvmCross.Logger
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    
    public partial class WebHandler : ILogHandler
    {
        private Uri url;
        private string contentType;
        private Action<Exception> whenError;
        private Action whenFinish;

        public WebHandler(Uri url, string contentType)
        {
            this.url = url;
            this.contentType = contentType;
        }
        
        /// <summary>
        /// POSTs the UTF-8 bytes of the message asynchronously and returns before the request is
        /// sent.
        /// </summary>
        public void Send(string message, Action whenFinish, Action<Exception> whenError)
        {
            // The callbacks are kept in fields for the later response callback, and another Send
            // before then replaces them.
            this.whenFinish = whenFinish;
            this.whenError = whenError;
            byte[] data = Encoding.UTF8.GetBytes(message);
            var request = (HttpWebRequest)WebRequest.Create(this.url);
            request.ContentType = this.contentType;
            request.Method = "POST";
            // Accept is fixed to XML whatever contentType says.
            request.Accept = "application/xml;charset=UTF-8";
            // Exceptions while writing the body or starting the response go to whenError and are
            // not lost on the callback thread.
            request.BeginGetRequestStream(result =>
                {
                    try
                    {
                        this.TryToBeginGetResponse(request, data, result);
                    }
                    catch (Exception ex)
                    {
                        this.OnError(ex);
                    }
                }, request);
        }

        /// <summary>
        /// Only drops the callbacks. A pending request that completes later finds nothing to call.
        /// </summary>
        public void Dispose()
        {
            this.whenFinish = null;
            this.whenError = null;
        }

        private void TryToBeginGetResponse(HttpWebRequest request, byte[] data, IAsyncResult result)
        {
            // The request stream is closed before BeginGetResponse so the body is complete.
            using (Stream stream = request.EndGetRequestStream(result))
            {
                stream.Write(data, 0, data.Length);
            }

            request.BeginGetResponse(this.TryToGetResponseStreamCallback, request);
        }

        /// <summary>
        /// whenFinish runs only if reading the response did not throw. Otherwise whenError gets the
        /// exception.
        /// </summary>
        private void TryToGetResponseStreamCallback(IAsyncResult result)
        {
            try
            {
                this.GetResponseStreamCallback(result);
                this.OnFinish();
            }
            catch (Exception ex)
            {
                this.OnError(ex);
            }
        }

        private void OnFinish()
        {
            if (this.whenFinish != null)
                this.whenFinish();
        }

        private void OnError(Exception ex)
        {
            if (this.whenError != null)
                this.whenError(ex);
        }
    }
}
