using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BellaRex.Properties;
using Outlook;
using Xunit;

namespace BellaRex.Tests
{
    /// <summary>The add-in, loaded once a process by the stand-in Outlook, as VSTO loads it.</summary>
    static class Office
    {
        /// <summary>
        /// The initializer runs once, the first time any test touches Office. After that every test
        /// shares this host, its add-in and the saved Settings.
        /// </summary>
        public static readonly Host Host = Start();
        public static string TokenAfterStart;

        static Host Start()
        {
            // A login saved by an earlier run.
            Settings.Default.skyToken = "saved";
            Settings.Default.Save();
            var host = new Host(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "contacts.json"));
            // This is read right after the add-in has started, before any test logs in.
            // StartLoadsTheAddInAndItsRibbon expects it to be empty, so the saved token must not
            // survive startup.
            TokenAfterStart = Settings.Default.skyToken;
            return host;
        }

        public static string Run(string command) { return Host.Run(command); }

        /// <summary>What the control shows now.</summary>
        public static string Shown(string id)
        {
            // The leading space and the trailing colon match the whole id, so an id that is a
            // prefix of another id can't match too. Single fails unless exactly one line matches.
            return Lines(Run("ribbon")).Single(line => line.Contains(" " + id + ":"));
        }

        public static string[] Lines(string output)
        {
            // Blank lines, including the one after the final newline, are dropped.
            return output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Runs a command whose dialogs are answered from a WinForms timer, in turn, by answers
        /// (then closed); waits until count dialogs have opened. Returns each dialog's message.
        /// </summary>
        public static List<string> Answer(string command, int count, params Action<Form>[] answers)
        {
            var seen = new List<Form>();
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // The newest visible form that hasn't been handled yet is taken. The seen list
                    // keeps a dialog that is still open from being answered twice.
                    var form = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !seen.Contains(f));
                    if (form == null)
                        return;
                    seen.Add(form);
                    // A message box keeps its text in a non-public field named msgbox_text. For
                    // any other form, its title is recorded instead.
                    var message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    texts.Add(message != null ? (string)message.GetValue(form) : form.Text);
                    // Any dialog beyond the given answers is just closed.
                    var answer = seen.Count <= answers.Length ? answers[seen.Count - 1] : f => f.Close();
                    // Invoke runs the answer on the thread that owns the form.
                    form.Invoke(answer, form);
                };
                timer.Start();
                Assert.DoesNotContain("Exception", Run(command));
                // The wait lasts at most 300 × 50 ms = 15 s. Messages are pumped meanwhile so the
                // timer can tick.
                for (int wait = 0; texts.Count < count && wait < 300; wait++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
            }
            Assert.Equal(count, texts.Count);
            return texts;
        }

        public static object Static(Type type, string field)
        {
            return type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
        }

        /// <summary>The sample's dial rules: country 1, area code 212.</summary>
        public static void DialRules()
        {
            Settings s = Settings.Default;
            // Under these rules a full number is 11 digits, e.g. 12125550100: country 1, area 212,
            // then seven digits.
            s.skyCountryCode = "1";
            s.skyAreaCode = "212";
            s.skyInternatioanlPrefix = "011";
            s.skyDefaultDialLength = "11";
            s.Save();
        }
    }

    public class OutlookTests
    {
        [Fact]
        public void StartLoadsTheAddInAndItsRibbon()
        {
            var host = Office.Host;
            Assert.Same(host.Application, Office.Static(typeof(ThisAddIn), "thisOutlookApp"));
            Assert.NotNull(Office.Static(typeof(QuavaNorRibbon), "ribbon"));
            Assert.Equal("", Office.TokenAfterStart);

            string[] ribbon = Office.Lines(Office.Run("ribbon"));
            Assert.Equal(host.CustomUI.Descendants().Count(e => e.Attribute("id") != null), ribbon.Length);
            Assert.Contains("tab tabSoltaRia: label=SoltaRia, visible=True", ribbon);
            Assert.Contains("labelControl lblVersion: label=ver 1.0.0.0", ribbon);
            Assert.Contains("button btnLogo: label=SoltaRia, image=32x32", ribbon);
        }

        [Fact]
        public void StartCommandTakesTypedCommandsAndOpensTheLogFile()
        {
            // Four levels up from the test output folder is the repository root, which holds
            // stubs/start.sh.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            var start = new ProcessStartInfo("bash", Path.Combine(root, "stubs/start.sh"))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // A fresh HOME gives the log file a new folder, so the expected path is known in
            // advance.
            start.EnvironmentVariables["HOME"] = home;
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write("toggle cbLog\nclick btnLogFile\nribbon\nquit\n");
                // Closing input after "quit" ends the script's command loop.
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                Assert.Contains("== notepad: " + home + "/.local/share/SoltaRia/BellaRex.log", output);
                Assert.Contains("DEBUG Log is now", output);
                Assert.Contains("button btnCall: label=Call", output);
            }
        }

        [Fact]
        public void AccountSettingsAreSavedAndShownBack()
        {
            Office.Run("type ebUsername alice");
            Office.Run("type ebPassword s3cret");
            Office.Run("type ebIntPrefix 00");
            Office.Run("type ebCountryCode 44");
            Office.Run("type ebDialLength 10");
            // The non-numeric value is expected to be rejected: the field still shows 10
            // afterwards.
            Office.Run("type ebDialLength ten");
            // Reload drops the in-memory values, so what the ribbon shows must come from what was
            // saved.
            Settings.Default.Reload();
            Office.Run("select"); // Office queries every callback again

            Assert.EndsWith("text=alice", Office.Shown("ebUsername"));
            Assert.EndsWith("text=******", Office.Shown("ebPassword"));
            Assert.Equal("s3cret", Settings.Default.skyPassword);
            Assert.EndsWith("text=00", Office.Shown("ebIntPrefix"));
            Assert.EndsWith("text=44", Office.Shown("ebCountryCode"));
            Assert.EndsWith("text=10", Office.Shown("ebDialLength"));
            // The shared settings are put back to the sample rules, because this test changed the
            // prefix and country code that other tests depend on.
            Office.DialRules();
        }

        [Fact]
        public void SelectedContactDrivesTheCallLabelAndTheMenus()
        {
            Office.DialRules();
            Office.Run("select 1");
            Assert.EndsWith("label=Call 12125550100, image=32x32", Office.Shown("btnCall"));
            Assert.Equal(new[]
            {
                "new_button_1: Other 204 [204]",
                "new_button_2: Business 12125550100 [12125550100]",
                "new_button_3: Home 12125550123 [12125550123]",
                "new_button_4: Mobile 12125550199 [12125550199]"
            }, Office.Lines(Office.Run("menu menuCall")));
            Assert.Equal(new[] { "new_button_fax_0: Fax 12125550110 [12125550110]" }, Office.Lines(Office.Run("menu menuFax")));

            Office.Run("select 2");
            // The expected number is the international prefix 011, then country 44 and the rest of
            // the number.
            Assert.EndsWith("label=Call 011442079460958, image=32x32", Office.Shown("btnCall"));
            Assert.Equal(new[] { "new_button_fax_none: No fax found" }, Office.Lines(Office.Run("menu menuFax")));
        }

        [Fact]
        public void TogglesAreSavedAndLogOffStopsTheLog()
        {
            foreach (var id in new[] { "cbEnableContact", "cbEnableInbox", "cbLog" })
            {
                bool pressed = Office.Shown(id).EndsWith("pressed=True");
                Office.Run("toggle " + id);
                Settings.Default.Reload();
                Office.Run("select");
                Assert.EndsWith("pressed=" + !pressed, Office.Shown(id));
            }

            // The log is switched on first if needed, so the next toggle is sure to turn it off.
            if (!Settings.Default.skyEnableLog)
                Office.Run("toggle cbLog");
            Office.Run("toggle cbLog");
            Assert.False(Settings.Default.skyEnableLog);
            // With logging off, an error must not add any bytes to the file.
            long length = new FileInfo(Log.Filename).Length;
            Log.Instance.Error("not written");
            Assert.Equal(length, new FileInfo(Log.Filename).Length);
        }

        [Fact]
        public void DiagnoseShowsWhatSupportNeeds()
        {
            Office.DialRules();
            Settings.Default.skyUsername = "support";
            string text = null;
            Office.Answer("click btnDiagnose", 1, form =>
            {
                text = ((Diagnose)form).textBox1.Text;
                form.Close();
            });
            // Tests run in no fixed order, so the expected status follows whether a token is held
            // right now.
            Assert.Contains("Status: " + (Settings.Default.skyToken == "" ? "Offline" : "Online"), text);
            Assert.Contains("Username: support", text);
            Assert.Contains("Area code: 212", text);
            Assert.Contains("International prefix: 011", text);
            Assert.Contains("Log file: " + Log.Filename, text);
        }
    }
}
