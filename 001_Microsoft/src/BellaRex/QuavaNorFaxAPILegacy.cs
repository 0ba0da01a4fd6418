/*
 * Sends a file as a fax and lists fax numbers through a JSON HTTP API, passing the key and secret
 * as query parameters on every request. Send opens the file and hands the stream to Upload, which
 * posts it as multipart form data and returns the response body or "Error". Send then reads the
 * JSON success flag. GetNumberList asks for the numbers of a subscriber built from the saved
 * skyUser and skyDomain settings, which the phone client's static Call fills, so it depends on
 * that login having run. Each request uses a new HttpClient and blocks on Result.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace BellaRex
{
    public class QuavaNorFaxAPILegacy
    {
        /// <summary>
        /// Must end with '/' because action names are appended to it directly.
        /// </summary>
        public string EndPoint { get; set; }

        public string API_KEY { get; set; }

        public string API_SECRET { get; set; }

        public QuavaNorFaxAPILegacy()
        {
            EndPoint = "https://api.fax-service.example/v1/";
            API_KEY = "YOUR_API_KEY";
            API_SECRET = "YOUR_API_SECRET";
        }

        /// <summary>
        /// Exceptions from opening the file or from parsing a reply that is not JSON are not caught
        /// here. Only a reply with success set to true returns true.
        /// </summary>
        public bool Send(string toNumber, string filePath, string callerId, string billingIdentifier)
        {
            bool sent = false;
            using (Stream stream = File.OpenRead(filePath))
            {
                string response = Upload(toNumber, stream, callerId, billingIdentifier, new FileInfo(filePath).Name, "send");

                // Upload returns "Error" on a non-2xx status or an exception, so a body that is
                // literally "Error" also counts as not sent.
                if (string.IsNullOrEmpty(response) || response == "Error")
                    sent = false;
                else
                {
                    JObject reply = JObject.Parse(response);

                    if (reply.Value<bool>("success"))
                    {
                        sent = true;
                        Log.Instance.Debug(string.Format("Fax has been sent with message {0}", reply.Value<string>("message")));
                    }
                }
            }

            return sent;
        }

        /// <summary>
        /// actionUrl is concatenated into a format string, so it must not contain '{' or '}'.
        /// Returns an empty array on a non-2xx status, on a body of "false" or when success is
        /// false. If anything throws, it returns the numbers read so far.
        /// </summary>
        public string[] GetNumberList(string actionUrl = "numberList")
        {
            List<string> numbers = new List<string>();
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // The subscriber is sent as user@domain without URL encoding.
                    actionUrl = string.Format(actionUrl + "?api_key={0}&api_secret={1}&subscriber={2}", API_KEY, API_SECRET, Properties.Settings.Default.skyUser + "@" + Properties.Settings.Default.skyDomain);
                    
                    Log.Instance.Debug(string.Format("numberList Request for subscriber {0}", Properties.Settings.Default.skyUser + "@" + Properties.Settings.Default.skyDomain));

                    HttpResponseMessage response = client.GetAsync(EndPoint + actionUrl).Result;

                    if (!response.IsSuccessStatusCode)
                    {
                        return new string[0];
                    }

                    var result = response.Content.ReadAsStringAsync().Result;

                    Log.Instance.Debug(string.Format("numberList Response {0}", result));

                    // A body of exactly "false" is returned as an empty list without being parsed
                    // as JSON.
                    if (result == "false")
                        return numbers.ToArray();

                    JObject reply = JObject.Parse(result);

                    if (reply.Value<bool>("success"))
                    {
                        JArray data = reply.Value<JArray>("data");
                        foreach (JObject row in data)
                        {
                            numbers.Add(row.Value<string>("number"));
                        }

                        // A successful reply with no rows still yields one fixed entry, so a
                        // successful request never returns an empty array.
                        if (numbers.Count == 0)
                            numbers.Add("00000000000");
                    }
                
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Error(ex.Message);
            }

            return numbers.ToArray();
        }

        /// <summary>
        /// Returns the response body, or "Error" on a non-2xx status or on any exception, including
        /// exceptions wrapped by Result.
        /// </summary>
        private string Upload(string toNumber, Stream fileStream, string callerId, string billingIdentifier, string filename, string actionUrl = "send")
        {
            try
            {
                var fileStreamContent = new StreamContent(fileStream);

                using (var client = new System.Net.Http.HttpClient())
                {
                    using (var formData = new MultipartFormDataContent())
                    {
                        // The file goes into the form field named "filename", together with its
                        // own file name.
                        formData.Add(fileStreamContent, "filename", filename);

                        Log.Instance.Debug(string.Format("Uploading for fax request to {0} callerId {1} billingIdentifier {2} actionUrl {3}", toNumber, callerId, billingIdentifier, actionUrl));

                        // The destination, caller ID and billing identifier are URL-encoded, while
                        // the key and secret are inserted as they are.
                        actionUrl = string.Format("{0}?api_key={1}&api_secret={2}&to={3}&caller_id={4}&billing_identifier={5}", actionUrl, API_KEY, API_SECRET, WebUtility.UrlEncode(toNumber), WebUtility.UrlEncode(callerId), WebUtility.UrlEncode(billingIdentifier));
                        
                        HttpResponseMessage response = client.PostAsync(EndPoint + actionUrl, formData).Result;

                        if (!response.IsSuccessStatusCode)
                        {
                            return "Error";
                        }

                        var result = response.Content.ReadAsStringAsync().Result;

                        Log.Instance.Debug(string.Format("faxRequest Response {0}", result));

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Error(ex.Message);
            }
            return "Error";
        }
    }
}
