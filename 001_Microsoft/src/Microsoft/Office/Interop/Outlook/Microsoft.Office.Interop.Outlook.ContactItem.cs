/*
 * Declares a read-only slice of Outlook's ContactItem COM interface: its application, a property
 * accessor for raw MAPI properties, the names, the first e-mail address and its type, and sixteen
 * telephone and fax numbers. The GUID makes the interface equivalent to Outlook's own, so a
 * contact object from Outlook can be used through it. Each getter is called by the DispId on it,
 * and strings come back marshalled from BSTR. Nothing here can change a contact.
 */
namespace Microsoft.Office.Interop.Outlook {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifier()]
    [Guid("00063021-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface ContactItem {

        /// <summary>
        /// The Outlook application that holds this item, reachable from the contact alone.
        /// </summary>
        Application Application {
            // Each DispId must match Outlook's. A wrong one calls a different member or fails at
            // run time.
            [DispId(61440)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Reads properties that have no getter here, by schema name.
        /// </summary>
        PropertyAccessor PropertyAccessor {
            [DispId(64253)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        string FirstName {
            [DispId(14854)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string LastName {
            [DispId(14865)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// When Email1AddressType is "EX" rather than "SMTP", this holds an Exchange address, not
        /// an SMTP one, and the SMTP address has to be looked up separately.
        /// </summary>
        string Email1Address {
            [DispId(32899)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string Email1AddressType {
            [DispId(32898)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Each number below is its own contact field, so a contact can have any mix of them
        /// filled.
        /// </summary>
        string BusinessTelephoneNumber {
            [DispId(14856)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string PrimaryTelephoneNumber {
            [DispId(14874)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string MobileTelephoneNumber {
            [DispId(14876)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string CarTelephoneNumber {
            [DispId(14878)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string HomeTelephoneNumber {
            [DispId(14857)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string AssistantTelephoneNumber {
            [DispId(14894)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string Business2TelephoneNumber {
            [DispId(14875)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string CallbackTelephoneNumber {
            [DispId(14850)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string CompanyMainTelephoneNumber {
            [DispId(14935)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string Home2TelephoneNumber {
            [DispId(14895)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string OtherTelephoneNumber {
            [DispId(14879)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string PagerNumber {
            [DispId(14881)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string RadioTelephoneNumber {
            [DispId(14877)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The three fax numbers are separate fields from the telephone numbers above.
        /// </summary>
        string BusinessFaxNumber {
            [DispId(14884)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string HomeFaxNumber {
            [DispId(14885)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string OtherFaxNumber {
            [DispId(14883)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
