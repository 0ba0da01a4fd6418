/*
 * A ribbon control handed to callbacks. Context returns an IDispatch object for where the control
 * sits, and Tag returns the control's tag string as a BSTR.
 */
namespace Microsoft.Office.Core {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("000C0395-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface IRibbonControl {
        
        object Context {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        string Tag {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
