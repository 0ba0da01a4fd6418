/*
 * Sends a file as a fax and lists the account's fax numbers through an HTTP API rooted at
 * EndPoint. Send opens the file and passes its stream to Upload. Upload posts the stream as
 * multipart form data, with the credentials and fax details in the query string, and Send then
 * checks the JSON reply's success flag. GetNumberList sends a GET with the same credentials and
 * collects each row's number. Both requests block on the async HTTP calls and log what they send
 * and receive.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace BellaRex
{
	/// <summary>
	/// QuavaNor Fax API V2
	/// </summary>
	public class QuavaNorFaxAPI2
	{
		public string EndPoint { get; set; }
		public string API_KEY { get; set; }
		public string API_SECRET { get; set; }

		/// <summary>
		/// EndPoint is read from application settings and a relative action such as "fax" or
		/// "numberList" is appended directly to it, so it must already end where that action
		/// belongs.
		/// </summary>
		public QuavaNorFaxAPI2()
		{
			EndPoint = Properties.Settings.Default.QuavaNorFaxEndPoint;
			API_KEY = "YOUR_API_KEY";
			API_SECRET = "YOUR_API_SECRET";

		}

		public bool Send(string toNumber, string filePath, string callerId, string billingIdentifier, string user)
		{
			bool rc = false;

			using (FileStream fs = File.OpenRead(filePath))
			{
				// The billing identifier sent joins user and billingIdentifier with "@", so
				// "user1" and "42" become "user1@42".
				string result = Upload(toNumber, fs, callerId, user + "@" + billingIdentifier, new FileInfo(filePath).Name);

				// Upload returns "Error" on a non-success status or an exception, so that value
				// and an empty body both count as failure. Any other body is parsed as JSON, and
				// rc stays false unless "success" is true.
				if (String.IsNullOrEmpty(result) || result == "Error")
				{
					rc = false;
				}
				else
				{
					JObject reply = JObject.Parse(result);

					if (reply.Value<bool>("success"))
					{
						rc = true;
						Log.Instance.Debug(
							String.Format("Fax has been sent with message {0}", reply.Value<string>("message"))
							);
					}
				}
			}

			return rc;
		}


		public string[] GetNumberList(string actionUrl = "numberList")
		{
			List<string> Fax_Numbers = new List<string>();

			try
			{
				using (var client = new HttpClient())
				{
					client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

					// The subscriber is skyUser@skyDomain from settings, so actionUrl becomes
					// "numberList?api_key=...&api_secret=...&subscriber=..." before it is appended
					// to EndPoint.
					actionUrl = String.Format(actionUrl + "?api_key={0}&api_secret={1}&subscriber={2}", API_KEY, API_SECRET, Properties.Settings.Default.skyUser + "@" + Properties.Settings.Default.skyDomain);

					// Splitting at "?" logs only the action path, which keeps the credentials out
					// of the log.
					Log.Instance.Debug(string.Format("numberList Request {0}", actionUrl.Split('?')[0]));
					HttpResponseMessage response = client.GetAsync(EndPoint + actionUrl).Result;

					// A non-success status returns an empty array. An exception is caught below,
					// and the method then returns whatever numbers were already collected.
					if (!response.IsSuccessStatusCode)
					{
						return new string[0];
					}

					var result = response.Content.ReadAsStringAsync().Result;

					Log.Instance.Debug(string.Format("numberList Response {0}", result));
					
					if (result == "false") { }
					else
					{
						var input = JObject.Parse(result);

						if (input.Value<bool>("success"))
						{

							JArray data = input.Value<JArray>("data");

							// Each element of "data" is cast to JObject. If the array is empty,
							// one fixed entry is added so callers get a single element rather than
							// none.
							foreach (JObject row in data)
							{
								Fax_Numbers.Add(row.Value<string>("number"));
							}

							// if account has no phone numbers
							if (Fax_Numbers.Count == 0)
								Fax_Numbers.Add("00000000000");
						}
					}
				}
			}
			catch(Exception ex)
			{
				Log.Instance.Error(ex.Message);
			}


			return Fax_Numbers.ToArray();
		}

		private string Upload(string toNumber, Stream fileStream, string callerId, string billingIdentifier, string filename, string actionUrl = "fax")
		{
			try
			{
				HttpContent fileStreamContent = new StreamContent(fileStream);
				using (var client = new HttpClient())
				{
					using (var formData = new MultipartFormDataContent())
					{
						// The file's content goes out as the form part named "filename", carrying
						// the file's own name.
						formData.Add(fileStreamContent, "filename", filename);

						Log.Instance.Debug(String.Format("Uploading for fax request to {0} callerId {1} billingIdentifier {2} actionUrl {3}", toNumber, callerId, billingIdentifier, actionUrl));

						// Query values are URL-encoded, so a "+" in toNumber or callerId arrives as sent.
						actionUrl = String.Format("{0}?api_key={1}&api_secret={2}&to={3}&caller_id={4}&billing_identifier={5}", actionUrl, API_KEY, API_SECRET, WebUtility.UrlEncode(toNumber), WebUtility.UrlEncode(callerId), WebUtility.UrlEncode(billingIdentifier));

						// Result blocks until the response arrives, and the raw body is returned
						// for Send to parse.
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
