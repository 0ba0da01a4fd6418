namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("0006302D-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface PropertyAccessor {

        /// <summary>
        /// The name is a MAPI property's schema name; binary properties come back as a byte array.
        /// </summary>
        [DispId(64255)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] [MarshalAs(UnmanagedType.BStr)] string SchemaName);

        [DispId(64263)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string BinaryToString([In] [MarshalAs(UnmanagedType.Struct)] object Value);
    }
}
