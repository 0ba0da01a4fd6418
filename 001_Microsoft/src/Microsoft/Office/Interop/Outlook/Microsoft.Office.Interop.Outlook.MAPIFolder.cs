/*
 * An Outlook folder exposing its Items collection and a Name that can be read and written.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("00063006-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface MAPIFolder {
        
        Items Items {
            [DispId(12544)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        string Name {
            [DispId(12289)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            // The getter and setter share DispId 12289, so COM dispatch sends both to the same
            // Name property.
            [DispId(12289)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
