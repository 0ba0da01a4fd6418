/*
 * A type-equivalent slice of Outlook's ExchangeUser interface that exposes only the user's primary
 * SMTP address.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("000630E5-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface ExchangeUser {

        /// <summary>
        /// Returns the plain SMTP address of an Exchange user.
        /// </summary>
        string PrimarySmtpAddress {
            [DispId(64370)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
