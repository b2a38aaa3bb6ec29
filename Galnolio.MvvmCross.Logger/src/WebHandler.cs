/*
 * Posts each message as a UTF-8 body to a fixed URL using asynchronous HttpWebRequest calls, and
 * reports the outcome through the callbacks given to that send. The callbacks are stored per
 * request in a locked dictionary when the request is created. They are taken out again when
 * writing the body fails or when the response callback runs. Control passes from Send to the
 * request-stream callback, which writes the body and starts the response. The response callback
 * then runs GetResponseStreamCallback followed by whenFinish, and any exception on that path goes
 * to whenError instead.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    
    public partial class WebHandler : ILogHandler
    {
        private Uri url;
        private string contentType;
        private Action<Exception> whenError;
        private Action whenFinish;
        /// <summary>
        /// Shared between Send and the asynchronous callbacks, which may run on other threads, so
        /// every access to it takes the lock.
        /// </summary>
        private readonly Dictionary<HttpWebRequest, Tuple<Action, Action<Exception>>> pending = new Dictionary<HttpWebRequest, Tuple<Action, Action<Exception>>>();

        public WebHandler(Uri url, string contentType)
        {
            this.url = url;
            this.contentType = contentType;
        }
        
        public void Send(string message, Action whenFinish, Action<Exception> whenError)
        {
            // The latest callbacks are kept in fields; each request's own callbacks are kept by
            // request for its later response callback, so another Send does not replace them.
            this.whenFinish = whenFinish;
            this.whenError = whenError;
            byte[] data = Encoding.UTF8.GetBytes(message);
            var request = (HttpWebRequest)WebRequest.Create(this.url);
            lock (this.pending)
                this.pending[request] = Tuple.Create(whenFinish, whenError);
            request.ContentType = this.contentType;
            request.Method = "POST";
            // Asks for an XML response whatever content type is sent.
            request.Accept = "application/xml;charset=UTF-8";
            request.BeginGetRequestStream(result =>
                {
                    try
                    {
                        this.TryToBeginGetResponse(request, data, result);
                    }
                    catch (Exception ex)
                    {
                        // Taking the callbacks removes the entry, so a later lookup for this
                        // request finds nothing.
                        var callbacks = this.TakeCallbacks(request);
                        if (callbacks != null && callbacks.Item2 != null)
                            callbacks.Item2(ex);
                    }
                }, request);
        }

        public void Dispose()
        {
            this.whenFinish = null;
            this.whenError = null;
            // Requests still in flight then find no callbacks, and they end without calling
            // whenFinish or whenError.
            lock (this.pending)
                this.pending.Clear();
        }

        private Tuple<Action, Action<Exception>> TakeCallbacks(HttpWebRequest request)
        {
            lock (this.pending)
            {
                Tuple<Action, Action<Exception>> callbacks;
                // A request that was already taken, or cleared by Dispose, yields null, which the
                // callers check.
                this.pending.TryGetValue(request, out callbacks);
                this.pending.Remove(request);
                return callbacks;
            }
        }

        private void TryToBeginGetResponse(HttpWebRequest request, byte[] data, IAsyncResult result)
        {
            // Disposing the stream completes the body before the response is requested.
            using (Stream stream = request.EndGetRequestStream(result))
            {
                stream.Write(data, 0, data.Length);
            }

            request.BeginGetResponse(this.TryToGetResponseStreamCallback, request);
        }

        private void TryToGetResponseStreamCallback(IAsyncResult result)
        {
            // Taken before the response is read, so the entry is removed whether the read succeeds
            // or fails.
            var callbacks = this.TakeCallbacks((HttpWebRequest)result.AsyncState);
            try
            {
                this.GetResponseStreamCallback(result);
                // This call is inside the try, so an exception thrown by whenFinish also reaches
                // whenError.
                if (callbacks != null && callbacks.Item1 != null)
                    callbacks.Item1();
            }
            catch (Exception ex)
            {
                if (callbacks != null && callbacks.Item2 != null)
                    callbacks.Item2(ex);
            }
        }

        /// <summary>
        /// Uses the callbacks from the most recent Send, not those of any particular request.
        /// </summary>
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
