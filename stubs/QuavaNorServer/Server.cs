// Stands in for the phone system's web API (auth, subscriber, call, contact) and the fax
// service's v1 and v2 APIs, on 127.0.0.1. Accounts are held in memory; faxes go to an outbox.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuavaNorServer
{
    public class Account
    {
        public string username, password, user, domain, area_code;
        public string[] fax_numbers = new string[0];
    }

    public class Server
    {
        public const string ApiKey = "YOUR_API_KEY", ApiSecret = "YOUR_API_SECRET";
        public readonly List<Account> Accounts;
        public readonly string Outbox;
        /// <summary>Each call placed: uid, callid, destination, domain.</summary>
        public readonly List<NameValueCollection> Calls = new List<NameValueCollection>();
        /// <summary>Each fax sent: its query (to, caller_id, billing_identifier).</summary>
        public readonly List<NameValueCollection> Faxes = new List<NameValueCollection>();
        /// <summary>Contacts by user@domain, each the fields that were posted.</summary>
        public readonly Dictionary<string, List<NameValueCollection>> Contacts = new Dictionary<string, List<NameValueCollection>>();
        readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        readonly HttpListener listener = new HttpListener();

        public Server(int port, List<Account> accounts, string outbox)
        {
            Accounts = accounts;
            Outbox = outbox;
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public string Url { get; private set; }

        public void Start()
        {
            listener.Start();
            new System.Threading.Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                    try { Handle(context); } catch (Exception e) { Reply(context, 500, e.Message); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var query = request.QueryString;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (query["action"] == "auth")
            {
                var account = Accounts.FirstOrDefault(a => a.username == query["username"] && a.password == query["password"]);
                if (account == null)
                {
                    Reply(context, 401, Json(new { error = "Invalid username or password" }));
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                lock (tokens) tokens[token] = account;
                Reply(context, 200, Json(new { access_token = token, refresh_token = Guid.NewGuid().ToString("N") }));
            }
            else if (path.EndsWith("/numberList") || path.EndsWith("/fax") || path.EndsWith("/send"))
                Fax(context, path, query);
            else
                Api(context);
        }

        void Api(HttpListenerContext context)
        {
            string bearer = context.Request.Headers["Authorization"] ?? "";
            lock (tokens)
                if (!bearer.StartsWith("Bearer ") || !tokens.ContainsKey(bearer.Substring(7)))
                {
                    Reply(context, 401, "Unauthorized");
                    return;
                }
            NameValueCollection form;
            using (var reader = new StreamReader(context.Request.InputStream))
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            string what = form["object"] + "." + form["action"];
            if (what == "subscriber.read")
            {
                var account = Accounts.FirstOrDefault(a => a.username == form["login"]);
                if (account == null)
                    Reply(context, 404, "<xml></xml>");
                else
                    Reply(context, 200, "<xml><subscriber><area_code>" + Xml(account.area_code) + "</area_code><domain>" + Xml(account.domain) +
                        "</domain><user>" + Xml(account.user) + "</user></subscriber></xml>");
            }
            else if (what == "call.call")
            {
                lock (Calls) Calls.Add(form);
                Console.WriteLine("call {0} from {1} (callid {2}, domain {3})", form["destination"], form["uid"], form["callid"], form["domain"]);
                Reply(context, 202, "");
            }
            else if (form["object"] == "contact")
            {
                string owner = form["user"] + "@" + form["domain"];
                lock (Contacts)
                {
                    List<NameValueCollection> list;
                    if (!Contacts.TryGetValue(owner, out list))
                        Contacts[owner] = list = new List<NameValueCollection>();
                    var same = list.FindIndex(c => c["first_name"] == form["first_name"] && c["last_name"] == form["last_name"]);
                    if (form["action"] == "read")
                    {
                        var fields = new[] { "first_name", "last_name", "email", "home_phone", "cell_phone", "work_phone" };
                        Reply(context, 200, "<xml>" + string.Concat(list.Select(c => "<contact>" +
                            string.Concat(fields.Where(f => c[f] != null).Select(f => "<" + f + ">" + Xml(c[f]) + "</" + f + ">")) + "</contact>")) + "</xml>");
                        return;
                    }
                    if (form["action"] == "create")
                        list.Add(form);
                    else if (form["action"] == "update" && same >= 0)
                        list[same] = form;
                    else
                    {
                        Reply(context, 404, "No such contact");
                        return;
                    }
                }
                Reply(context, 200, "");
            }
            else
                Reply(context, 400, "Unknown object or action: " + what);
        }

        void Fax(HttpListenerContext context, string path, NameValueCollection query)
        {
            if (query["api_key"] != ApiKey || query["api_secret"] != ApiSecret)
            {
                Reply(context, 200, Json(new { success = false, message = "Invalid API key or secret" }));
                return;
            }
            if (path.EndsWith("/numberList"))
            {
                var account = Accounts.FirstOrDefault(a => a.user + "@" + a.domain == query["subscriber"]);
                var numbers = account == null ? new string[0] : account.fax_numbers;
                Reply(context, 200, Json(new { success = true, data = numbers.Select(n => new { number = n }) }));
                return;
            }
            var content = new StreamContent(context.Request.InputStream);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(context.Request.ContentType);
            var part = content.ReadAsMultipartAsync().Result.Contents.First(p => p.Headers.ContentDisposition.Name.Trim('"') == "filename");
            string file = Path.Combine(Outbox, Guid.NewGuid().ToString("N") + "-" + Path.GetFileName(part.Headers.ContentDisposition.FileName.Trim('"')));
            Directory.CreateDirectory(Outbox);
            File.WriteAllBytes(file, part.ReadAsByteArrayAsync().Result);
            lock (Faxes) Faxes.Add(query);
            Console.WriteLine("fax to {0} caller_id {1} billing_identifier {2} file {3}", query["to"], query["caller_id"], query["billing_identifier"], file);
            Reply(context, 200, Json(new { success = true, message = "Fax to " + query["to"] + " queued" }));
        }

        static string Json(object value) { return JsonConvert.SerializeObject(value); }

        static string Xml(string text) { return SecurityElement.Escape(text); }

        static void Reply(HttpListenerContext context, int status, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>QuavaNorServer [port [accounts.json [outbox]]]; runs until it is stopped.</summary>
        public static void Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var accounts = JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(args.Length > 1 ? args[1] : Path.Combine(dir, "accounts.json")));
            var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8765, accounts, args.Length > 2 ? args[2] : Path.Combine(dir, "outbox"));
            server.Start();
            Console.WriteLine("QuavaNorServer on " + server.Url + ", outbox " + server.Outbox);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
