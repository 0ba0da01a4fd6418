// Stands in for Outlook's object model: only the members that the add-in calls, each doing what
// Outlook does for it. Com.New makes each object the add-in's interface of the same name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Outlook
{
    public class Application
    {
        /// <summary>
        /// Only the Contacts folder (10) is accepted in this stub. Outlook also returns its other
        /// default folders, such as the Inbox, from GetDefaultFolder.
        /// </summary>
        public Explorer Explorer = Com.New<Explorer>();
        public NameSpace NameSpace = Com.New<NameSpace>();
        public bool Quitting;

        public Explorer ActiveExplorer() { return Explorer; }

        public NameSpace Session { get { return NameSpace; } }

        /// <summary>"MAPI" is the only accepted type.</summary>
        public NameSpace GetNamespace(string type)
        {
            if (type != "MAPI")
                throw new ArgumentException("Unknown namespace type: " + type);
            return NameSpace;
        }

        public void Quit() { Quitting = true; }
    }

    public class Explorer
    {
        readonly List<Delegate> handlers = new List<Delegate>();

        public Selection Selection { get; private set; } = Com.New<Selection>();

        public void add_SelectionChange(Delegate handler) { handlers.Add(handler); }

        public void remove_SelectionChange(Delegate handler) { handlers.Remove(handler); }

        public void Select(IEnumerable<object> items)
        {
            var selection = Com.New<Selection>();
            selection.List.AddRange(items);
            Selection = selection;
            foreach (var handler in handlers.ToArray())
                handler.DynamicInvoke();
        }
    }

    /// <summary>An Outlook collection: 1-based.</summary>
    public class Collection : IEnumerable
    {
        public readonly List<object> List = new List<object>();

        /// <summary>
        /// Only a 1-based number works as an index in this stub. Outlook's Items also takes a
        /// string matched against the default property, which would throw here.
        /// </summary>
        public object this[object index] { get { return List[Convert.ToInt32(index) - 1]; } }

        public int Count { get { return List.Count; } }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    public class Selection : Collection { }

    public class Items : Collection { }

    public class MAPIFolder
    {
        public Items Items { get; } = Com.New<Items>();
        public string Name { get; set; }
    }

    public class NameSpace
    {
        public MAPIFolder Contacts = Com.New<MAPIFolder>();
        /// <summary>Entry id (hex) to SMTP address, for the Exchange users that resolve.</summary>
        public Dictionary<string, string> AddressBook = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public MAPIFolder GetDefaultFolder(int folderType)
        {
            if (folderType != 10) // olFolderContacts
                throw new ArgumentException("Only the Contacts folder is kept here.");
            return Contacts;
        }

        public Recipient GetRecipientFromID(string entryId)
        {
            var recipient = Com.New<Recipient>();
            recipient.EntryID = entryId;
            recipient.Book = AddressBook;
            return recipient;
        }
    }

    public class Recipient
    {
        internal string EntryID;
        internal Dictionary<string, string> Book;

        public AddressEntry AddressEntry { get; set; }

        /// <summary>True only when the id is in the address book.</summary>
        public bool Resolve()
        {
            string smtp;
            if (!Book.TryGetValue(EntryID, out smtp))
                return false;
            AddressEntry = Com.New<AddressEntry>();
            AddressEntry.PrimarySmtpAddress = smtp;
            return true;
        }
    }

    public class AddressEntry
    {
        internal string PrimarySmtpAddress;

        public ExchangeUser GetExchangeUser()
        {
            var user = Com.New<ExchangeUser>();
            user.PrimarySmtpAddress = PrimarySmtpAddress;
            return user;
        }
    }

    public class ExchangeUser
    {
        public string PrimarySmtpAddress { get; set; }
    }

    public class ContactItem
    {
        [JsonIgnore] public Application Application { get; set; }
        /// <summary>For an Exchange contact ("EX"): the hex entry id of its Email1 address.</summary>
        public string Email1EntryID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email1Address { get; set; }
        public string Email1AddressType { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public string HomeFaxNumber { get; set; }
        public string OtherFaxNumber { get; set; }

        [JsonIgnore]
        public PropertyAccessor PropertyAccessor
        {
            get
            {
                var accessor = Com.New<PropertyAccessor>();
                accessor.Contact = this;
                return accessor;
            }
        }
    }

    public class PropertyAccessor
    {
        const string Email1EntryId = "http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80850102";
        internal ContactItem Contact;

        public object GetProperty(string schemaName)
        {
            // Only the Email1 entry id property can be read in this stub. Outlook's
            // PropertyAccessor reads any MAPI property named by its schema name.
            if (schemaName != Email1EntryId || Contact.Email1EntryID == null)
                throw new ArgumentException("The property is unknown or not set: " + schemaName);
            return Enumerable.Range(0, Contact.Email1EntryID.Length / 2)
                .Select(i => Convert.ToByte(Contact.Email1EntryID.Substring(2 * i, 2), 16)).ToArray();
        }

        public string BinaryToString(object value)
        {
            return BitConverter.ToString((byte[])value).Replace("-", "");
        }
    }
}
