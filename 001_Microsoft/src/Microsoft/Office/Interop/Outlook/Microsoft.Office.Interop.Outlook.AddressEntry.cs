/*
 * An Outlook address entry. GetExchangeUser returns this entry's Exchange user details as an
 * ExchangeUser interface.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("0006304B-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface AddressEntry {
        
        [DispId(64241)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ExchangeUser GetExchangeUser();
    }
}
