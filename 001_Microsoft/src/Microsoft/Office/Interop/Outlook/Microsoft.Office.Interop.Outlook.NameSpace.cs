namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("00063002-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface NameSpace {

        [DispId(8459)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIFolder GetDefaultFolder([In] OlDefaultFolders FolderType);

        /// <summary>
        /// The entry id is the hex string of the recipient's binary entry id.
        /// </summary>
        [DispId(8462)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recipient GetRecipientFromID([In] [MarshalAs(UnmanagedType.BStr)] string EntryID);
    }
}
