/*
 * Items selected in an Outlook explorer, with a count, enumeration and an indexer that takes a
 * VARIANT index and returns an IDispatch item.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("00063087-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Selection : IEnumerable {
        
        /// <summary>
        /// Outlook collections start at 1, so the first selected item is at index 1.
        /// </summary>
        [DispId(0)]
        object this[
                    [In]
                    [MarshalAs(UnmanagedType.Struct)]
                    object Index] {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        int Count {
            [DispId(80)]
            get;
        }
    }
}
