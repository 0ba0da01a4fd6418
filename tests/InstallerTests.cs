using System.Collections;
using System.Configuration.Install;
using Microsoft.Win32;
using PelvaTix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BellaRex.Tests
{
    public class InstallerTests
    {
        /// <summary>
        /// Both keys are under HKEY_CURRENT_USER, so the tests need no administrator rights.
        /// </summary>
        const string FormRegions = @"Software\Microsoft\Office\Outlook\FormRegions\IPM.Note";
        const string Addins = @"Software\Microsoft\Office\Outlook\Addins";

        // Install then Commit, as installutil runs them.
        static void RunInstallUtil()
        {
            // There is no log file path and no command-line arguments, so the installer sees an
            // empty parameter set.
            var installer = new Installer1 { Context = new InstallContext(null, new string[0]) };
            var state = new Hashtable();
            // Commit gets the same saved-state table that Install filled, as installutil passes
            // it.
            installer.Install(state);
            installer.Commit(state);
        }

        [Fact]
        public void InstallRemovesFormRegionValueAndAddInKey()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(FormRegions))
            {
                key.SetValue("BellaRex.SkyFormRegion", "BellaRex");
                // A second value in the same key checks that only the form region's own value is
                // removed.
                key.SetValue("Other", "stays");
            }
            // The child key makes the add-in key non-empty, so removing it must delete the whole
            // subtree.
            Registry.CurrentUser.CreateSubKey(Addins + @"\SoltaRiaAddIn\Sub").Close();
            Registry.CurrentUser.CreateSubKey(Addins + @"\OtherAddIn").Close();

            RunInstallUtil();

            using (var key = Registry.CurrentUser.OpenSubKey(FormRegions))
            {
                Assert.Null(key.GetValue("BellaRex.SkyFormRegion"));
                Assert.Equal("stays", key.GetValue("Other"));
            }
            using (var key = Registry.CurrentUser.OpenSubKey(Addins))
            {
                // Mono's file registry keeps key names in lower case.
                Assert.DoesNotContain("SoltaRiaAddIn", key.GetSubKeyNames(), System.StringComparer.OrdinalIgnoreCase);
                Assert.Contains("OtherAddIn", key.GetSubKeyNames(), System.StringComparer.OrdinalIgnoreCase);
            }

            // With neither entry present both passes end without error.
            RunInstallUtil();
        }
    }
}
