namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("00063003-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Explorer {

        /// <summary>
        /// The items selected in the explorer's view, as a 1-based collection.
        /// </summary>
        Selection Selection {
            [DispId(8457)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
    }
}
