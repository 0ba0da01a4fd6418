/*
 * A handle to a loaded ribbon; calling Invalidate asks Office to refresh its controls.
 */
namespace Microsoft.Office.Core {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("000C03A7-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface IRibbonUI {
        
        [DispId(1)]
        void Invalidate();
    }
}
