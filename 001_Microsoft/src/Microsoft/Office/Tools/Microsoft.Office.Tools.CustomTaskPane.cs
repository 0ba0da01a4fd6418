namespace Microsoft.Office.Tools {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// No member is used; the type exists because CustomTaskPaneCollection enumerates it.
    /// </summary>
    [TypeIdentifier()]
    [Guid("5f9d2ed5-d8fb-43d5-8ab9-2ea8b8fdd3f0")]
    [ComImport()]
    public interface CustomTaskPane {
    }
}
