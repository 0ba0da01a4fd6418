/*
 * A type-equivalent slice of Outlook's Items collection: an indexer that returns each item as an
 * untyped IDispatch object, plus Count.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("00063041-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Items {

        /// <summary>
        /// 1-based, as every Outlook collection.
        /// </summary>
        [DispId(81)]
        object this[
                    [In]
                    [MarshalAs(UnmanagedType.Struct)]
                    object Index] {
            // The result is a plain object, and the caller casts it to the item interface it
            // expects, such as ContactItem.
            [DispId(81)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Bounds the 1-based indexer, so a loop runs from 1 through Count inclusive.
        /// </summary>
        int Count {
            [DispId(80)]
            get;
        }
    }
}
