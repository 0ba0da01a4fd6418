/*
 * Drives the add-in end to end against an in-process server: Phone picks a free loopback port,
 * loads the accounts from accounts.json beside the test binaries and starts a Server whose
 * recorded calls, contacts, faxes and outbox files the tests inspect. Each ServerTests case first
 * calls Phone.Login, which points the endpoint settings at that server and logs in by typing into
 * the login controls through Office.Run. The tests then click ribbon controls and answer the
 * dialogs they raise through Office.Answer. Settings.Default, the Outlook contacts and the
 * server's lists are shared by all tests, so several tests undo their changes in finally blocks,
 * where a failing assertion cannot skip the undo.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using BellaRex.Properties;
using QuavaNorServer;
using Xunit;

namespace BellaRex.Tests
{
    /// <summary>The stand-in server, in-process on a free loopback port.</summary>
    static class Phone
    {
        /// <summary>
        /// The password the login types; RestClientErrorPath also appends it to the auth URL.
        /// </summary>
        public const string Password = "s3cret";
        /// <summary>
        /// The static initializer starts the server once, on the first access to Phone.
        /// </summary>
        public static readonly Server Server = Start();

        static Server Start()
        {
            // Binding port 0 lets the OS choose a free port; the listener is stopped at once so
            // that the Server can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The account the start command serves (stubs/QuavaNorServer/accounts.json).
            var accounts = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Account>>(
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json")));
            // The outbox directory is named after the port, so servers on different ports keep
            // separate files.
            var server = new Server(port, accounts, Path.Combine(Path.GetTempPath(), "outbox-" + port));
            server.Start();
            return server;
        }

        public static void Login()
        {
            // Set each time, as Settings.Reload drops them.
            Settings.Default["QuavaNorApiEndPoint"] = Server.Url + "ns-api/";
            Settings.Default["QuavaNorAuthEndPoint"] = Server.Url + "ns-controller/?action=auth&";
            Settings.Default["QuavaNorFaxEndPoint"] = Server.Url + "v2/";
            Office.DialRules();
            // A saved token means a session is open, and btnLogin then acts as Logout, so clicking
            // it first brings back the login controls.
            if (Settings.Default.skyToken != "")
                Office.Run("click btnLogin");
            Office.Run("type ebUsername alice");
            Office.Run("type ebPassword " + Password);
            // The click must return an empty string; LoginAndLogout shows the error text a wrong
            // password gives instead.
            Assert.Equal("", Office.Run("click btnLogin"));
        }

        /// <summary>The account's contacts on the server.</summary>
        public static List<NameValueCollection> Contacts
        {
            get
            {
                List<NameValueCollection> list;
                // Creates and stores the account's list when the server has none yet, so Clear and
                // later reads work on the very list the server holds under that key.
                if (!Server.Contacts.TryGetValue("101@example", out list))
                    Server.Contacts["101@example"] = list = new List<NameValueCollection>();
                return list;
            }
        }

        public static Outlook.ContactItem Contact(int index)
        {
            // Outlook collections are 1-based, so index 1 is the first contact.
            return (Outlook.ContactItem)Office.Host.Application.NameSpace.Contacts.Items[index];
        }
    }

    public class ServerTests
    {
        /// <summary>
        /// Setting DialogResult closes a modal form with OK, which is how the answer callbacks
        /// accept a dialog.
        /// </summary>
        static void Ok(Form form) { form.DialogResult = DialogResult.OK; }

        [Fact]
        public void LoginAndLogout()
        {
            Phone.Login();
            Office.Run("click btnLogin");
            Office.Run("type ebPassword wrong");
            // Answer clicks and returns the texts of the given number of dialogs, here the single
            // error message.
            Assert.Equal(new[] { "Invalid username or password" }, Office.Answer("click btnLogin", 1));
            Assert.EndsWith("Status Offline", Office.Shown("lblStatus"));

            Phone.Login();
            Assert.EndsWith("Status Online", Office.Shown("lblStatus"));
            Assert.EndsWith("label=Logout", Office.Shown("btnLogin"));
            Assert.EndsWith("Area 212", Office.Shown("lblAreaCode"));
            Assert.Equal("101", Settings.Default.skyUser);
            Assert.Equal("example", Settings.Default.skyDomain);

            Office.Run("click btnLogin");
            Assert.EndsWith("Status Offline", Office.Shown("lblStatus"));
            // The concatenation is empty only if token, user and domain are each empty or null, so
            // logging out clears all three.
            Assert.Equal("", Settings.Default.skyToken + Settings.Default.skyUser + Settings.Default.skyDomain);
        }

        [Fact]
        public void CallPlacesTheCallFromTheAccount()
        {
            Phone.Login();
            Office.Run("select 1");
            string number = null;
            // Two dialogs appear: the number form, prefilled with the selected contact's number
            // and accepted here, and then the confirmation read from dialogs[1].
            var dialogs = Office.Answer("click btnCall", 2, form => { number = ((NumberForm)form).textBox1.Text; Ok(form); });
            Assert.Equal("12125550100", number);
            Assert.Equal("Your call request has been sent to 12125550100", dialogs[1]);
            var call = Phone.Server.Calls.Last();
            Assert.Equal("12125550100", call["destination"]);
            // The call is recorded under the account's user@domain, matching the skyUser and
            // skyDomain that LoginAndLogout checks after login.
            Assert.Equal("101@example", call["uid"]);

            // Logged out, a number from the menu logs in again with the saved username and password.
            Office.Run("click btnLogin");
            Office.Run("menu menuCall");
            // new_button_3 is a button of the dynamic call menu opened above; the form's text is
            // replaced with the number to dial.
            Office.Answer("click new_button_3", 1, form => { ((NumberForm)form).textBox1.Text = "12125550123"; Ok(form); });
            Assert.Equal("12125550123", Phone.Server.Calls.Last()["destination"]);
            Assert.NotEqual("", Settings.Default.skyToken);

            // A process that finds the login saved but none in memory logs in again; a "+" is kept.
            QuavaNorAPI.Token = null;
            QuavaNorAPI.UserDomain = null;
            // The destination reaches the server with its plus kept, unlike the rewrite
            // CallingRule makes in RulesTests.
            Office.Answer("click btnCall", 2, form => { ((NumberForm)form).textBox1.Text = "+442079460958"; Ok(form); });
            Assert.Equal("+442079460958", Phone.Server.Calls.Last()["destination"]);
        }

        [Fact]
        public void AddContactCreatesThenUpdates()
        {
            Phone.Login();
            // Cleared first, so Single below counts only what this test sends.
            Phone.Contacts.Clear();
            Office.Run("select 1");
            Assert.Equal(new[] { "Contact added/updated successfully" }, Office.Answer("click btnAddContact", 1));
            Assert.Equal("(212) 555-0100", Phone.Contacts.Single()["work_phone"]);

            var ada = Phone.Contact(1);
            ada.BusinessTelephoneNumber = "212-555-0111";
            try
            {
                // A second add for the same contact must update the server entry, since Single
                // fails on a duplicate.
                Office.Answer("click btnAddContact", 1);
                Assert.Equal("212-555-0111", Phone.Contacts.Single()["work_phone"]);
            }
            finally
            {
                // The Outlook contact is shared with other tests, which expect its first number,
                // so it is restored even when the asserts fail.
                ada.BusinessTelephoneNumber = "(212) 555-0100";
            }

            // An Exchange contact is sent with its SMTP address.
            Office.Run("select 2");
            Office.Answer("click btnAddContact", 1);
            Assert.Equal("ben.ortiz@example.com", Phone.Contacts.Single(c => c["first_name"] == "Ben")["email"]);
            // The number is sent as stored, without CallingRule's normalisation.
            Assert.Equal("+44 20 7946 0958", Phone.Contacts.Single(c => c["first_name"] == "Ben")["work_phone"]);
        }

        [Fact]
        public void SynchronizeSendsEveryContactAndRefusesASecondSync()
        {
            Phone.Login();
            Phone.Contacts.Clear();
            // The result is reported in the second dialog; both contacts in the Outlook store
            // reach the server.
            var dialogs = Office.Answer("click btnSync", 2);
            Assert.Equal("2 of 2 contacts synchronized with SoltaRia", dialogs[1]);
            Assert.Equal(new[] { "Ada", "Ben" }, Phone.Contacts.Select(c => c["first_name"]).OrderBy(n => n));

            // Setting the static flag makes a sync appear to be in progress; it is cleared in
            // finally so that later syncs are not refused.
            QuavaNorRibbon.SyncActive = true;
            try
            {
                Assert.StartsWith("Background syncronization already working", Office.Answer("click btnSync", 1)[0]);
            }
            finally
            {
                QuavaNorRibbon.SyncActive = false;
            }
        }

        [Fact]
        public void FaxSendsTheChosenFile()
        {
            Phone.Login();
            // A temporary file with known content lets its outbox copy be matched by name and by
            // content.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "fax page");
            Office.Run("select 1");
            Office.Run("menu menuFax");
            string[] callerIds = null;
            // The fax form arrives prefilled with the contact's fax number; the handler edits the
            // number, records the caller-ID choices and puts the file path in label3.Tag before
            // accepting.
            var dialogs = Office.Answer("click new_button_fax_0", 2, form =>
            {
                var fax = (FileSelectForm)form;
                Assert.Equal("12125550110", fax.textBox1.Text);
                fax.textBox1.Text = "+12125550110";
                callerIds = fax.comboBox1.Items.Cast<string>().ToArray();
                fax.label3.Tag = file;
                Ok(form);
            });
            // The caller IDs match the two numbers the legacy client lists from the server below.
            Assert.Equal(new[] { "12125550190", "12125550191" }, callerIds);
            Assert.Equal("Your fax request has been sent to +12125550110", dialogs[1]);
            Assert.Equal("+12125550110", Phone.Server.Faxes.Last()["to"]);
            // The upload lands in the server's outbox under a name ending with the temporary
            // file's name.
            Assert.Contains(Directory.GetFiles(Phone.Server.Outbox), f => f.EndsWith(Path.GetFileName(file)) && File.ReadAllText(f) == "fax page");
        }

        [Fact]
        public void LegacyFaxClientListsNumbersAndSends()
        {
            Phone.Login();
            string file = Path.GetTempFileName();
            // Uses the v1 endpoint directly, without the ribbon.
            var api = new QuavaNorFaxAPILegacy { EndPoint = Phone.Server.Url + "v1/" };
            Assert.Equal(new[] { "12125550190", "12125550191" }, api.GetNumberList());
            Assert.True(api.Send("+12125550110", file, "12125550190", "example"));
            Assert.Contains(Directory.GetFiles(Phone.Server.Outbox), f => f.EndsWith(Path.GetFileName(file)));
            Assert.Equal("+12125550110", Phone.Server.Faxes.Last()["to"]);

            // With a rejected key, GetNumberList gives an empty list and Send returns false rather
            // than throwing.
            api.API_KEY = "wrong";
            Assert.Empty(api.GetNumberList());
            Assert.False(api.Send("12125550110", file, "12125550190", "example"));

            // The service unreachable.
            api.EndPoint = "http://127.0.0.1:1/v1/";
            // A refused connection on port 1 is also reported as false.
            Assert.False(api.Send("12125550110", file, "12125550190", "example"));
        }
    }
}
