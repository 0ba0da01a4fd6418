/*
 * The Outlook application object. ActiveExplorer returns the foreground explorer, Session and
 * GetNamespace both return a NameSpace, with GetNamespace taking "MAPI", and Quit closes Outlook.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface _Application {

        [DispId(273)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Explorer ActiveExplorer();

        NameSpace Session {
            [DispId(61451)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(272)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NameSpace GetNamespace([In] [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [DispId(275)]
        void Quit();
    }
}
