using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace BellaRex
{
    public partial class ThisAddIn
    {
        internal static Outlook.Application thisOutlookApp;

        // Kept so that the explorer's SelectionChange handler stays hooked.
        private Outlook.Explorer explorer;

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            thisOutlookApp = this.Application;
            Log.Enabled = Properties.Settings.Default.skyEnableLog;

            // QuavaNorAPI.Token and UserDomain are empty in a new process and a saved token has
            // no ExpireAt, so the saved login is dropped as Logout does.
            Properties.Settings.Default.skyToken = string.Empty;
            Properties.Settings.Default.skyUser = string.Empty;
            Properties.Settings.Default.skyDomain = string.Empty;
            Properties.Settings.Default.Save();

            explorer = this.Application.ActiveExplorer();
            if (explorer != null)
                explorer.SelectionChange += Explorer_SelectionChange;
        }

        // The "Call <number>" label follows the selected contact.
        private void Explorer_SelectionChange()
        {
            if (QuavaNorRibbon.ribbon != null)
                QuavaNorRibbon.ribbon.Invalidate();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
        }

        public override object CreateRibbonExtensibilityObject()
        {
            return new QuavaNorRibbon();
        }

        private void InternalStartup()
        {
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
    }
}
