/*
 * Places phone calls and reads, creates and updates contacts by posting form data with a bearer
 * token to an HTTP endpoint. The static Call runs the whole sequence: it drops an expired login,
 * gets a token through GetToken, gets the subscriber's user and domain through GetUserDomain, then
 * posts the call through the instance Call. The instance methods other than GetToken read the
 * static Token, and Call and the contact methods also read the static UserDomain. GetToken and
 * GetUserDomain must therefore have succeeded first, or those reads throw NullReferenceException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BellaRex
{
    /// <summary>
    /// Client for the phone service's API. Token and UserDomain are static, so every instance
    /// shares one login. The token, user and domain are also saved in settings so later calls in
    /// the same process can skip those steps.
    /// </summary>
    public class QuavaNorAPI
    {
        public string Client_id { get; set; }
        public string Client_Secret { get; set; }
        public string Grant_Type { get; set; }
        /// <summary>
        /// GetToken appends "username=...&amp;password=..." directly to this value, so the
        /// configured URL must already end where a query parameter can start, such as after "?" or
        /// "&amp;".
        /// </summary>
        private string AuthEndPoint;
        /// <summary>
        /// ExpireAt is not taken from the server reply; GetToken sets it to 50 minutes after the
        /// reply arrives.
        /// </summary>
        public static TokenResponse Token { get; set; }
        /// <summary>
        /// Replaced by each GetUserDomain call. Call and the contact methods take the user from
        /// here and ignore any user passed to them.
        /// </summary>
        public static UserDomainResponse UserDomain { get; set; }

        /// <summary>
        /// Returns true only when the call request gives an empty result. A failed login, a failed
        /// user lookup or a thrown request gives false, while an exception from GetUserDomain is
        /// not caught here and reaches the caller.
        /// </summary>
        public static bool Call(string phoneNumber)
        {
            Log.Instance.Debug(string.Format("Request calling Number {0}", phoneNumber));

            QuavaNorAPI api = new QuavaNorAPI();

            // An expired token only clears the saved settings and leaves Token set; the empty
            // skyToken then forces the login below. For example, a token received 51 minutes ago
            // has an ExpireAt one minute in the past, so the user and domain are fetched again
            // along with a new token.
            if (Token != null && !string.IsNullOrEmpty(Token.access_token) && Token.ExpireAt < DateTime.Now)
            {
                Log.Instance.Debug("Token expired, trying clearing.");
                Properties.Settings.Default.skyToken = string.Empty;
                Properties.Settings.Default.skyUser = string.Empty;
                Properties.Settings.Default.skyDomain = string.Empty;
                Properties.Settings.Default.Save();
            }

            // Token is null at the start of each process even when settings hold a saved token, so
            // every process logs in once. A cleared skyToken forces a login even while Token is
            // still set.
            if (Token == null || string.IsNullOrEmpty(Properties.Settings.Default.skyToken))
            {
                var loginResult = api.GetToken(Properties.Settings.Default.skyUsername, Properties.Settings.Default.skyPassword);

                if (loginResult == null)
                    return false;

                Properties.Settings.Default.skyToken = loginResult.access_token;
                Properties.Settings.Default.Save();
            }

            // Reached when the reply was deserialized without an access_token, which leaves the
            // saved token empty.
            if (string.IsNullOrEmpty(Properties.Settings.Default.skyToken))
            {
                Log.Instance.Warning("Unable to login in API.");
                return false;
            }

            // UserDomain is checked along with the settings because the requests below read
            // UserDomain.user and not the saved skyUser.
            if (UserDomain == null || string.IsNullOrEmpty(Properties.Settings.Default.skyUser) ||
                string.IsNullOrEmpty(Properties.Settings.Default.skyDomain))
            {
                var userDomain = api.GetUserDomain(Properties.Settings.Default.skyUsername);

                if (userDomain == null)
                    return false;

                Properties.Settings.Default.skyUser = userDomain.user;
                Properties.Settings.Default.skyDomain = userDomain.domain;
                Properties.Settings.Default.Save();
            }

            // Stops here when the subscriber XML held an empty user element.
            if (string.IsNullOrEmpty(Properties.Settings.Default.skyUser))
            {
                Log.Instance.Warning("Domain or User is not fetched from API.");
                return false;
            }

            // Only spaces are removed. Other characters stay and are URL-encoded by the instance
            // Call, so "+1 555 0100" becomes "+15550100" and is sent as "%2B15550100".
            phoneNumber = phoneNumber.Replace(" ", "");
            

            string result = "";

            try
            {
                // A GUID in its default format with the hyphens removed gives 32 hexadecimal
                // characters, which need no URL encoding.
                string callId = Guid.NewGuid().ToString().Replace("-", "");

                // Keeps only the part before the first '@'; a user with no '@' stays whole. The
                // instance Call uses this value only in its log line.
                string[] userParts = UserDomain.user.Split('@');

                // The domain passed here comes from settings, while the uid in the request body is
                // built from UserDomain.
                result = api.Call(
                    Properties.Settings.Default.skyUsername,
                    callId,
                    phoneNumber,
                    Properties.Settings.Default.skyDomain,
                    userParts[0]
                );
            }
            catch (Exception ex)
            {
                // The message makes result non-empty, so a thrown request counts as a failure
                // below.
                result = ex.Message;
                Log.Instance.Warning(string.Format("Call failed, Error is {0}",ex.Message));
            }

            // Any text in result, whether a response body or an exception message, means failure.
            var isSuccess = string.IsNullOrEmpty(result);

            if (isSuccess)
                Log.Instance.Debug(string.Format("Call to {0} succesfully done.", phoneNumber));

            return isSuccess;

        }

        /// <summary>
        /// These are the defaults the static Call uses. The endpoints come from application
        /// settings, and Client_id and Client_Secret stay null.
        /// </summary>
        public QuavaNorAPI()
        {
            Grant_Type = "password";

            EndPoint = Properties.Settings.Default.QuavaNorApiEndPoint;
            PortalEndPoint = "https://www.web-portal.example/app/";

            AuthEndPoint = Properties.Settings.Default.QuavaNorAuthEndPoint;
        }

        /// <summary>
        /// This constructor sets only EndPoint; PortalEndPoint and AuthEndPoint stay null.
        /// </summary>
        public QuavaNorAPI(string client_id, string client_secret, string grant_type, string endpoint)
        {
            Client_Secret = client_secret;
            Client_id = client_id;
            Grant_Type = grant_type;
            EndPoint = endpoint;
        }

        /// <summary>
        /// Returns the static Token, or null if anything throws or the reply is empty. An empty
        /// reply leaves Token as it was.
        /// </summary>
        public TokenResponse GetToken(string userName,string password)
        {
            try
            {
                Log.Instance.Debug(string.Format("Request GetToken userName {0}", userName));

                // Only the password is escaped and the username goes into the query as it is, so
                // the username must not contain '&' or '#'.
                var client = new RestClient(AuthEndPoint + "username=" + userName + "&password=" + Uri.EscapeDataString(password));
                client.Method = HttpVerb.GET;
                client.ContentType = "text/html";
                var response = client.MakeRequest("", false);

                Log.Instance.Debug(string.Format("GetToken Response received for userName:{0}", userName));

                if (!string.IsNullOrEmpty(response))
                {
                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                    // Overwrites the shared Token before ExpireAt is set, so every instance sees
                    // the new login.
                    Token = serializer.Deserialize<TokenResponse>(response);
                    Token.ExpireAt = DateTime.Now.AddMinutes(50);
                }
                else
                {
                    Log.Instance.Debug(string.Format("GetToken Response is NULL, userName {0}", userName));
                    return null;
                }
                return Token;
            }
            catch (Exception ex)
            {
                // If something throws before the assignment, the previous Token stays in place,
                // even though this method still returns null.
                Log.Instance.Error(string.Format("Login failed for userName:{0} Message:{1}", userName, ex.Message));
            }

            return null;
        }

        public string EndPoint { get; set; }
        public string PortalEndPoint { get; set; }

        public UserDomainResponse GetUserDomain(string userName)
        {
            RestClient rClient = new RestClient(EndPoint);
            rClient.Method = HttpVerb.POST;
            rClient.ContentType = "application/x-www-form-urlencoded";

            // The login is inserted without URL encoding.
            rClient.PostData = string.Format("action=read&object=subscriber&login={0}", userName);
            // Token must be set already; otherwise this line throws NullReferenceException.
            rClient.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Token.access_token);

            string responseString = rClient.MakeRequest();
            Log.Instance.Debug(string.Format("GetUserDomain Response:{0}", responseString));

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // LoadXml throws XmlException when the body is not XML, and nothing here catches it.
            doc.LoadXml(responseString);

            // Expects a reply shaped like
            // <xml><subscriber><user/><domain/><area_code/></subscriber></xml>. A missing
            // subscriber or child element makes the reads below throw NullReferenceException.
            System.Xml.XmlNode nodeSubscriber = doc.SelectSingleNode("/xml/subscriber");

            // Assigns the shared UserDomain, so this lookup affects every instance and not only
            // this one.
            UserDomain = new UserDomainResponse()
            {
                area_code = nodeSubscriber.SelectSingleNode("area_code").InnerText,
                domain = nodeSubscriber.SelectSingleNode("domain").InnerText,
                user = nodeSubscriber.SelectSingleNode("user").InnerText
            };
            return UserDomain;
        }
        
        /// <summary>
        /// userName and origination appear only in the log. The uid is rebuilt from UserDomain as
        /// user@domain, and only destination is URL-encoded.
        /// </summary>
        public string Call(string userName, string callId,string destination, string domain, string origination)
        {
            
            Log.Instance.Debug(string.Format("Call userName:{0}, callId:{1}, destiNation:{2} origination:{3}",userName,callId, destination, origination));
            
            RestClient rClient = new RestClient(EndPoint);
            rClient.Method = HttpVerb.POST;
            rClient.ContentType = "application/x-www-form-urlencoded";

            rClient.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Token.access_token);
            rClient.PostData = string.Format("action=call&object=call&uid={0}&callid={1}&destination={2}&domain={3}", UserDomain.user + "@" + UserDomain.domain, callId, WebUtility.UrlEncode(destination), domain);

            Log.Instance.Debug(string.Format("Call Post Data {0}", rClient.PostData));

            // The static Call treats an empty string from this method as success.
            return rClient.MakeRequest2xx();
        }

        /// <summary>
        /// The user argument is replaced by UserDomain.user, and domain is sent without encoding.
        /// Returns the raw response body.
        /// </summary>
        public string ContactGet(string domain, string user)
        {
            user = QuavaNorAPI.UserDomain.user;

            RestClient rClient = new RestClient(EndPoint);
            rClient.Method = HttpVerb.POST;
            rClient.ContentType = "application/x-www-form-urlencoded";
            rClient.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Token.access_token);
            rClient.PostData = string.Format("action=read&object=contact&domain={0}&user={1}", domain, user);

            Log.Instance.Debug(string.Format("ContactGet Post Data {0}", rClient.PostData));

            string responseString = rClient.MakeRequest();

            Log.Instance.Debug(string.Format("ContactGet Response {0}", responseString));

            return responseString;
        }

        /// <summary>
        /// First and last name are always sent; when null they go out as empty values, because
        /// UrlEncode returns null for null. Each optional field is appended only when it is
        /// non-empty.
        /// </summary>
        public string ContactCreate(string domain, string user, string first_name, string last_name, string home_phone = null, string cell_phone = null, string work_phone = null, string email = null)
        {
            user = QuavaNorAPI.UserDomain.user;

            RestClient rClient = new RestClient(EndPoint);
            rClient.Method = HttpVerb.POST;
            rClient.ContentType = "application/x-www-form-urlencoded";
            rClient.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Token.access_token);

            rClient.PostData = string.Format("action=create&object=contact&domain={0}&user={1}&first_name={2}&last_name={3}", domain, user, WebUtility.UrlEncode(first_name), WebUtility.UrlEncode(last_name));

            if (!string.IsNullOrEmpty(home_phone))
                rClient.PostData += "&home_phone=" + WebUtility.UrlEncode(home_phone);

            if (!string.IsNullOrEmpty(cell_phone))
                rClient.PostData += "&cell_phone=" + WebUtility.UrlEncode(cell_phone);

            if (!string.IsNullOrEmpty(work_phone))
                rClient.PostData += "&work_phone=" + WebUtility.UrlEncode(work_phone);

            if (!string.IsNullOrEmpty(email))
                rClient.PostData += "&email=" + WebUtility.UrlEncode(email);

            Log.Instance.Debug(string.Format("ContactCreate Post Data {0}", rClient.PostData));

            string responseString = rClient.MakeRequest();

            Log.Instance.Debug(string.Format("ContactCreate Response {0}", responseString));

            return responseString;
        }

        /// <summary>
        /// Builds the same body as ContactCreate but with action=update. Because empty optional
        /// fields are left out, this method cannot send an empty value to clear a field.
        /// </summary>
        public string ContactUpdate(string domain, string user, string first_name, string last_name, string home_phone = null, string cell_phone = null, string work_phone = null, string email = null)
        {
            user = QuavaNorAPI.UserDomain.user;

            RestClient rClient = new RestClient(EndPoint);
            rClient.Method = HttpVerb.POST;
            rClient.ContentType = "application/x-www-form-urlencoded";
            rClient.Headers.Add(HttpRequestHeader.Authorization, "Bearer " + Token.access_token);

            rClient.PostData = string.Format("action=update&object=contact&domain={0}&user={1}&first_name={2}&last_name={3}", domain,user, WebUtility.UrlEncode(first_name), WebUtility.UrlEncode(last_name));

            if (!string.IsNullOrEmpty(home_phone))
                rClient.PostData += "&home_phone=" + WebUtility.UrlEncode(home_phone);

            if (!string.IsNullOrEmpty(cell_phone))
                rClient.PostData += "&cell_phone=" + WebUtility.UrlEncode(cell_phone);

            if (!string.IsNullOrEmpty(work_phone))
                rClient.PostData += "&work_phone=" + WebUtility.UrlEncode(work_phone);

            if (!string.IsNullOrEmpty(email))
                rClient.PostData += "&email=" + WebUtility.UrlEncode(email);

            Log.Instance.Debug(string.Format("ContactUpdate Post Data {0}", rClient.PostData));
            
            string responseString = rClient.MakeRequest();

            Log.Instance.Debug(string.Format("ContactUpdate Response {0}", responseString));

            return responseString;
        }
    }

    /// <summary>
    /// Filled from the token JSON by matching property names. ExpireAt comes from GetToken, not
    /// from the reply.
    /// </summary>
    public class TokenResponse
    {
        public string access_token { get; set; }

        public string refresh_token { get; set; }

        public DateTime ExpireAt { get; set; }

        public string error { get; set; }
    }

    /// <summary>
    /// Filled from the subscriber XML. The user value may contain '@', and the static Call keeps
    /// only the part before it.
    /// </summary>
    public class UserDomainResponse
    {
        public string domain { get; set; }

        public string user { get; set; }

        public string area_code { get; set; }
    }
}
