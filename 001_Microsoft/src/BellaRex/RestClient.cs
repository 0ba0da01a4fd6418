using System.IO;
using System.Net;
using System.Text;

namespace BellaRex
{
    public enum HttpVerb
    {
        GET,
        POST
    }

    /// <summary>
    /// One HTTP request to EndPoint, with PostData as the body of a POST.
    /// </summary>
    public class RestClient
    {
        public string EndPoint { get; set; }
        public HttpVerb Method { get; set; }
        public string ContentType { get; set; }
        public string PostData { get; set; }
        public WebHeaderCollection Headers { get; private set; }

        public RestClient(string endpoint)
        {
            EndPoint = endpoint;
            Method = HttpVerb.GET;
            ContentType = "text/xml";
            PostData = "";
            Headers = new WebHeaderCollection();
        }

        /// <summary>
        /// Returns the reply body; a non-2xx reply throws a WebException.
        /// </summary>
        public string MakeRequest()
        {
            return MakeRequest("", true);
        }

        /// <summary>
        /// Requests EndPoint + parameters and returns the reply body. With throwOnError false, a
        /// non-2xx reply's body is returned instead of throwing.
        /// </summary>
        public string MakeRequest(string parameters, bool throwOnError)
        {
            var request = (HttpWebRequest)WebRequest.Create(EndPoint + parameters);
            request.Method = Method.ToString();
            request.ContentType = ContentType;
            request.Headers.Add(Headers);

            if (Method == HttpVerb.POST)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(PostData ?? "");
                request.ContentLength = bytes.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                if (throwOnError || ex.Response == null)
                    throw;
                response = (HttpWebResponse)ex.Response;
            }

            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Returns "" on a 2xx reply, else a message naming the status.
        /// </summary>
        public string MakeRequest2xx()
        {
            try
            {
                MakeRequest();
                return "";
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                if (response == null)
                    throw;
                return string.Format("Request failed with status {0} {1}", (int)response.StatusCode, response.StatusDescription);
            }
        }
    }
}
