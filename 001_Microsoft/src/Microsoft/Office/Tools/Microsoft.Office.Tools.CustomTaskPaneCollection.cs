/*
 * A collection of custom task panes that can be enumerated and disposed. DefaultMember makes Item
 * its default member for indexing from COM callers.
 */
namespace Microsoft.Office.Tools {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    
    
    [TypeIdentifier()]
    [Guid("c3a84bf1-e95b-4d23-952d-59e35673958e")]
    [DefaultMember("Item")]
    [ComImport()]
    public interface CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IEnumerable, IDisposable {
        
        void BeginInit();
        
        void EndInit();
    }
}
