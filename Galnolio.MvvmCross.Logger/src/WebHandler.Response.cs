namespace Galnolio.MvvmCross.Logger
{
    using System;
    using System.IO;
    using System.Net;

    public partial class WebHandler
    {
        /// <summary>
        /// Ends the request and reads the answer through; a refused request throws here.
        /// </summary>
        private void GetResponseStreamCallback(IAsyncResult result)
        {
            var request = (HttpWebRequest)result.AsyncState;
            using (var response = (HttpWebResponse)request.EndGetResponse(result))
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                reader.ReadToEnd();
            }
        }
    }
}
