/*
 * An Outlook recipient. AddressEntry can be read or replaced, and Resolve tries to match the
 * recipient and reports the outcome as a bool.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("00063045-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Recipient {
        
        AddressEntry AddressEntry {
            [DispId(121)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;

            [DispId(121)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
        
        [DispId(113)]
        bool Resolve();
    }
}
