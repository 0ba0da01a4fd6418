/*
 * How a form region is being shown: while an item is read, while one is composed, or in the
 * preview pane.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlFormRegionMode")]
    public enum OlFormRegionMode {
        olFormRegionRead = 0,
        olFormRegionCompose = 1,
        olFormRegionPreview = 2,
    }
}
