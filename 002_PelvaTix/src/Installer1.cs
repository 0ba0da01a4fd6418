/*
 * Removes an Outlook form region value and an Outlook add-in subkey from the current user's
 * registry during setup. It runs the same two deletions at install and again after commit. Each
 * deletion has its own try, so one failing does not stop the other or the install.
 */
using Microsoft.Win32;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace PelvaTix
{
  /// <summary>
  /// RunInstaller(true) lets installer tooling find and run this class.
  /// </summary>
  [RunInstaller(true)]
  public class Installer1 : Installer
  {
    private IContainer components = null;

    public Installer1()
    {
      InitializeComponent();
    }

    public override void Rollback(IDictionary savedState)
    {
      base.Rollback(savedState);
    }

    public override void Uninstall(IDictionary savedState)
    {
      base.Uninstall(savedState);
    }

    public override void Install(IDictionary stateSaver)
    {
        // OpenSubKey returns null when the key is missing, so the dereference throws; the empty
        // catch treats a missing key or value as already removed.
        try
        {
            // Remove IPM.Note FormRegion value
            string regKeyPath = @"Software\Microsoft\Office\Outlook\FormRegions\IPM.Note";
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regKeyPath, true))
            {
                regKey.DeleteValue("BellaRex.SkyFormRegion");
            }
        }
        catch { }

        try
        {
            // Remove SoltaRia AddIn
            string regKeyPath = @"Software\Microsoft\Office\Outlook\Addins";
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regKeyPath, true))
            {
                // DeleteSubKeyTree removes the add-in key with all its subkeys and values.
                regKey.DeleteSubKeyTree("SoltaRiaAddIn");
            }
        }
        catch { }

      base.Install(stateSaver);
    }

    protected override void OnCommitted(IDictionary savedState)
    {
        // Repeats the Install cleanup after commit; entries already removed make these calls
        // throw, and the throw is ignored.
        try
        {
            // Remove IPM.Note FormRegion value
            string regKeyPath = @"Software\Microsoft\Office\Outlook\FormRegions\IPM.Note";
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regKeyPath, true))
            {
                regKey.DeleteValue("BellaRex.SkyFormRegion");
            }
        }
        catch { }

        try
        {
            // Remove SoltaRia AddIn
            string regKeyPath = @"Software\Microsoft\Office\Outlook\Addins";
            using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regKeyPath, true))
            {
                regKey.DeleteSubKeyTree("SoltaRiaAddIn");
            }
        }
        catch { }

      base.OnCommitted(savedState);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
    }
   }
}
