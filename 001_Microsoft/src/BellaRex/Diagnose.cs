/*
 * Builds a read-only support window holding one text box and a Close button. The box lists the
 * assembly version, a login status, the account and dialing settings, the three service endpoints
 * and the log path, followed by the log file's last 20 lines. Everything is read once, in the
 * constructor, so the text does not change while the window stays open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BellaRex.Properties;

namespace BellaRex
{
    /// <summary>
    /// What support needs to know, read-only: version, login, dial settings, endpoints and the
    /// log file's last lines.
    /// </summary>
    public class Diagnose : Form
    {
        public TextBox textBox1;

        public Diagnose()
        {
            Text = "SoltaRia - Diagnose";
            ClientSize = new System.Drawing.Size(560, 400);

            Settings s = Settings.Default;
            // Reverse, Take(20), Reverse keeps the last 20 lines in file order, and a 5-line file
            // gives all 5. The whole file is read into memory first.
            string log = File.Exists(Log.Filename)
                ? string.Join(Environment.NewLine, File.ReadAllLines(Log.Filename).Reverse().Take(20).Reverse())
                : "(no log file)";
            // Status reads Online whenever skyToken is non-empty. The token itself is not checked.
            textBox1 = new TextBox
            {
                Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false,
                Left = 10, Top = 10, Width = 540, Height = 345,
                Text = string.Join(Environment.NewLine, new[]
                {
                    "Version: " + typeof(Diagnose).Assembly.GetName().Version,
                    "Status: " + (string.IsNullOrEmpty(s.skyToken) ? "Offline" : "Online"),
                    "Username: " + s.skyUsername,
                    "User: " + s.skyUser,
                    "Domain: " + s.skyDomain,
                    "Area code: " + s.skyAreaCode,
                    "Dial length: " + s.skyDefaultDialLength,
                    "International prefix: " + s.skyInternatioanlPrefix,
                    "Country code: " + s.skyCountryCode,
                    "API endpoint: " + s.QuavaNorApiEndPoint,
                    "Auth endpoint: " + s.QuavaNorAuthEndPoint,
                    "Fax endpoint: " + s.QuavaNorFaxEndPoint,
                    "Log file: " + Log.Filename,
                    "",
                    log
                })
            };
            var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Left = 475, Top = 365 };
            Controls.AddRange(new Control[] { textBox1, close });
            // Esc and the Close button both end the dialog with Cancel. The window has no OK
            // result.
            CancelButton = close;
        }
    }
}
