/*
 * Declares the one Outlook default-folder constant used here.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlDefaultFolders")]
    public enum OlDefaultFolders {
        /// <summary>
        /// Passed to GetDefaultFolder, this value selects the Contacts folder.
        /// </summary>
        olFolderContacts = 10,
    }
}
