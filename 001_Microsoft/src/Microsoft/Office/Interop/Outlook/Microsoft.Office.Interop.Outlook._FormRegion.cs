/*
 * A form region whose FormRegionMode reports, as an OlFormRegionMode value, whether it shows an
 * item being read, composed or previewed.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("0006305A-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface _FormRegion {

        OlFormRegionMode FormRegionMode {
            [DispId(64308)]
            get;
        }
    }
}
