/*
 * Implements the add-in's Outlook ribbon. Office calls its public methods by name to fill labels,
 * toggles and dynamic menus from the user settings, and to run button actions.
 * Properties.Settings.Default is the shared state: edit-box and toggle handlers save it, then call
 * Invalidate on the static ribbon captured in Ribbon_Load so Office asks the getters again. Phone
 * numbers of the selected contact pass through CallingRule into dial and fax menus. Each menu
 * button carries its number in its tag for the click handlers. LoopContacts and UpdateContactInner
 * push local contacts to the remote list through QuavaNorAPI, creating or updating each one by
 * matching its name.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using BellaRex.Xml2CSharp;
using Microsoft.Office.Interop.Outlook;

namespace BellaRex
{
    /// <summary>
    /// ComVisible(true) lets Office reach these callbacks through COM, and IRibbonExtensibility
    /// supplies GetCustomUI, which hands Office the ribbon XML.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class QuavaNorRibbon : Microsoft.Office.Core.IRibbonExtensibility
    {
        /// <summary>
        /// MAPI property tag read through PropertyAccessor in UpdateContactInner to get the binary
        /// Email1 entry id of Exchange-type addresses.
        /// </summary>
        private const string Email1EntryIdPropertyAccessor =
            "http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/80850102";


        /// <summary>
        /// Shared by every instance; tabVisible returns it for any control, so a change shows only
        /// after the ribbon is invalidated.
        /// </summary>
        public static bool isRibbonVisible = true;
        /// <summary>
        /// Assigned only in Ribbon_Load, so every handler below that calls ribbon.Invalidate relies
        /// on Office having loaded the ribbon first.
        /// </summary>
        public static Microsoft.Office.Core.IRibbonUI ribbon;
        /// <summary>
        /// Starts HiddenPassword empty; GetPassword refills it from settings each time Office asks
        /// for the password box text.
        /// </summary>
        public QuavaNorRibbon()
        {

            HiddenPassword = "";
        }
        public bool tabVisible(Microsoft.Office.Core.IRibbonControl control)
        {

            return isRibbonVisible;


        }

        /// <summary>
        /// True while LoopContacts runs; onSynchronizeAction checks it to refuse a second run, and
        /// LoopContacts clears it in its outer finally even when it throws.
        /// </summary>
        public static bool SyncActive = false;

        /// <summary>
        /// The Area, Dom and User labels show settings that QuavaNorSaveConfigClick fills from the
        /// user-domain lookup at login.
        /// </summary>
        public string GetAreaCode(Microsoft.Office.Core.IRibbonControl control)
        {
            return string.Format("Area " + Properties.Settings.Default.skyAreaCode);
        }
        public string GetDomain(Microsoft.Office.Core.IRibbonControl control)
        {
            return string.Format("Dom " + Properties.Settings.Default.skyDomain);
        }
        public string GetUser(Microsoft.Office.Core.IRibbonControl control)
        {
            return string.Format("User " + Properties.Settings.Default.skyUser);
        }

        string hiddenPassword; //String placeholder

        public string HiddenPassword
        {
            get { return hiddenPassword; }
            set { hiddenPassword = value; }

        }

        /// <summary>
        /// The login toggle counts as pressed whenever a token is stored; LoginGetLabel and
        /// GetStatus use the same test, so all three switch together after a login or logout
        /// invalidates the ribbon.
        /// </summary>
        public bool IsLoginGetPressed(Microsoft.Office.Core.IRibbonControl control)
        {
            return !System.String.IsNullOrEmpty(Properties.Settings.Default.skyToken);
        }

        public string LoginGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            return (System.String.IsNullOrEmpty(Properties.Settings.Default.skyToken) ? "Login" : "Logout");
        }
        /// <summary>
        /// Returns the raw setting string; CallingRule parses it and falls back to 11 when it is
        /// not an integer.
        /// </summary>
        public string GetDialLength(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Settings.Default.skyDefaultDialLength;
        }
        /// <summary>
        /// The international prefix replaces a leading "+" in CallingRule when the number's country
        /// differs from skyCountryCode.
        /// </summary>
        public string GetIntPrefix(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Settings.Default.skyInternatioanlPrefix;
        }
        public string GetCountryCode(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Settings.Default.skyCountryCode;
        }

        /// <summary>
        /// Shows one asterisk per stored character, so "abc" is displayed as "***" and an empty or
        /// null password as an empty box.
        /// </summary>
        public string GetPassword(Microsoft.Office.Core.IRibbonControl control)
        {
            
            HiddenPassword = Properties.Settings.Default.skyPassword;
            return !System.String.IsNullOrEmpty(HiddenPassword) ? "".PadRight(HiddenPassword.Length, '*'): ""; //This will return a series of *'s equal to length to whatever the user enters

        }

        public string GetUsername(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Settings.Default.skyUsername;

        }
        /// <summary>
        /// Resolves Log.Filename to a full path so Notepad gets an absolute file name whatever the
        /// current directory is.
        /// </summary>
        public void openLogFile(Microsoft.Office.Core.IRibbonControl control)
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(Log.Filename);

            System.Diagnostics.Process.Start("notepad.exe", fi.FullName);
        }

        /// <summary>
        /// With anything other than exactly one selected contact the label stays "Call " with no
        /// number.
        /// </summary>
        public string GetQuavaNorContactDialerLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            string businessNumber = "";
            var sel = Globals.ThisAddIn.Application.ActiveExplorer().Selection;
            if (sel.Count == 1)
            {
                ContactItem contact = sel[1] as ContactItem;
                if (contact != null)
                {
                    businessNumber = CallingRule(contact.BusinessTelephoneNumber);

                }
            }
            return "Call " + businessNumber;
        }
        /// <summary>
        /// Saves the typed text as the password and invalidates the ribbon so GetPassword redraws
        /// the box masked.
        /// </summary>
        public void eb_Password_Changed(Microsoft.Office.Core.IRibbonControl control, string newText)
        {
            Properties.Settings.Default.skyPassword = newText;
            Properties.Settings.Default.Save();

            ribbon.Invalidate();
        }
		public void eb_Username_Changed(Microsoft.Office.Core.IRibbonControl control, string newText)
        {
            Properties.Settings.Default.skyUsername = newText;
            Properties.Settings.Default.Save();

        }
        /// <summary>
        /// Text that is not an integer, such as "abc", is dropped and the previous length is kept.
        /// </summary>
        public void eb_DialLength_Changed(Microsoft.Office.Core.IRibbonControl control, string newText)
        {

            int length = 0;
            if(int.TryParse(newText, out length)){
                Properties.Settings.Default.skyDefaultDialLength = newText;
                Properties.Settings.Default.Save();
            }

        }
        public string GetStatus(Microsoft.Office.Core.IRibbonControl control)
        {
            return "Status " + (System.String.IsNullOrEmpty(Properties.Settings.Default.skyToken) ? "Offline" : "Online");
        }
        
        public void eb_IntPrefix_Changed(Microsoft.Office.Core.IRibbonControl control, string newText)
        {
            Properties.Settings.Default.skyInternatioanlPrefix = newText;
            Properties.Settings.Default.Save();

        }

        public void eb_CountryCode_Changed(Microsoft.Office.Core.IRibbonControl control, string newText)
        {
            Properties.Settings.Default.skyCountryCode = newText;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The label reads "ver " followed by the file version of the add-in assembly.
        /// </summary>
        public string GetLogoDescription(Microsoft.Office.Core.IRibbonControl control)
        {
            System.Reflection.Assembly execAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(execAssembly.Location);
            string version = fileVersionInfo.FileVersion;
            return "ver " + version;
        }

        /// <summary>
        /// Builds the dynamic fax menu XML for one selected contact. It adds a button for each of
        /// the business, home and other fax fields whose number survives CallingRule. Each button's
        /// tag holds the processed number for QuavaNorContactDialerDynamicClickFax.
        /// </summary>
        public string GetGynamicMenuContentFax(Microsoft.Office.Core.IRibbonControl control)
        {
            string menu = "<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\">";
            bool hasNumber = false;
            var sel = Globals.ThisAddIn.Application.ActiveExplorer().Selection;
            if (sel.Count == 1)
            {
                ContactItem contact = sel[1] as ContactItem;
                if (contact != null)
                {
                    // The CallingRule test drops a field that has text but no digits or "+", such
                    // as "n/a", which would otherwise give a button with an empty number.
                    if (!System.String.IsNullOrEmpty(contact.BusinessFaxNumber) && (!System.String.IsNullOrEmpty(CallingRule(contact.BusinessFaxNumber))))
                    {
                        menu += "<button id=\"new_button_fax_0\" label=\"Fax " + CallingRule(contact.BusinessFaxNumber) + "\" onAction=\"QuavaNorContactDialerDynamicClickFax\" tag=\"" + CallingRule(contact.BusinessFaxNumber) + "\" />";
                        hasNumber = true;
                    }
                    if (!System.String.IsNullOrEmpty(contact.HomeFaxNumber) && (!System.String.IsNullOrEmpty(CallingRule(contact.HomeFaxNumber))))
                    {
                        menu += "<button id=\"new_button_fax_1\" label=\"Fax " + CallingRule(contact.HomeFaxNumber) + "\" onAction=\"QuavaNorContactDialerDynamicClickFax\" tag=\"" + CallingRule(contact.HomeFaxNumber) + "\" />";
                        hasNumber = true;
                    }
                    if (!System.String.IsNullOrEmpty(contact.OtherFaxNumber) && (!System.String.IsNullOrEmpty(CallingRule(contact.OtherFaxNumber))))
                    {
                        menu += "<button id=\"new_button_fax_2\" label=\"Fax " + CallingRule(contact.OtherFaxNumber) + "\" onAction=\"QuavaNorContactDialerDynamicClickFax\" tag=\"" + CallingRule(contact.OtherFaxNumber) + "\" />";
                        hasNumber = true;
                    }
                }
            }
            // The placeholder button has no onAction, so clicking it does nothing.
            if (!hasNumber)
                menu += "<button id=\"new_button_fax_none\" label=\"No fax found\"  />";
            menu += @"</menu>";
            return menu;
        }

        /// <summary>
        /// Builds the dynamic dial menu XML for one selected contact. Extension-only entries come
        /// first as buttons, then the plain numbers, and button ids run from 1 through the shared
        /// index counter.
        /// </summary>
        public string GetGynamicMenuContent(Microsoft.Office.Core.IRibbonControl control)
        {
            string menu = "<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\">";
            var sel = Globals.ThisAddIn.Application.ActiveExplorer().Selection;
            if (sel.Count == 1)
            {
                // Keys are fixed labels, so Add never meets a duplicate; values may be null or
                // empty and are filtered below.
                Dictionary<string, string> numbers = new Dictionary<string, string>();

                ContactItem contact = sel[1] as ContactItem;
                if (contact != null)
                {
                    //add distint numbers from contacts

                    numbers.Add("Business", contact.BusinessTelephoneNumber);
                    numbers.Add("Primary", contact.PrimaryTelephoneNumber);
                    numbers.Add("Mobile", contact.MobileTelephoneNumber);
                    numbers.Add("Car", contact.CarTelephoneNumber);
                    numbers.Add("Home", contact.HomeTelephoneNumber);
                    numbers.Add("Assistant", contact.AssistantTelephoneNumber);
                    numbers.Add("Business (2)", contact.Business2TelephoneNumber);
                    numbers.Add("Callback", contact.CallbackTelephoneNumber);
                    numbers.Add("Company Main", contact.CompanyMainTelephoneNumber);
                    numbers.Add("Home (2)", contact.Home2TelephoneNumber);
                    numbers.Add("Other", contact.OtherTelephoneNumber);
                    numbers.Add("Pager", contact.PagerNumber);
                    numbers.Add("Radio", contact.RadioTelephoneNumber);

                    // Fields holding an "x" in either case, such as "555-1234 x12", go to the
                    // extension list unchanged, and values of two characters or fewer are ignored.
                    var exts = numbers.Where(p => !System.String.IsNullOrEmpty(p.Value)).Where(p => p.Value.IndexOf("x", StringComparison.OrdinalIgnoreCase) > -1 && p.Value.Length > 2).Select(p => p).Distinct().ToList();
                    // Fields without an "x" are converted by CallingRule, and each keeps its
                    // label, such as ("Mobile", "15551234567").
                    var numbersFinal = numbers.Where(p => !System.String.IsNullOrEmpty(p.Value)).Where(p => p.Value.IndexOf("x", StringComparison.OrdinalIgnoreCase) == -1 && p.Value.Length > 2).Select(p => new KeyValuePair<string, string>(p.Key, CallingRule(p.Value))).Distinct().ToList();

                    int index = 0;
                    for (int i = 0; i < exts.Count; i++)
                    {
                        // Group 1 of PBX_REGEX is handled as a full number and group 2 as an
                        // extension only; a value that does not match gives no button.
                        var ext = SoltaRiaRegion.PBX_REGEX.Match(exts[i].Value);
                        if (ext.Success)
                        {
                            if (!System.String.IsNullOrEmpty(ext.Groups[1].Value)) //number + ext
                            {
                                string cleaned = CallingRule(ext.Groups[1].Value);
                                // The cleaned number is added only when the raw group-1 text is
                                // not already some field's exact value, so a number typed both
                                // plain and with an extension is not offered again.
                                if (!System.String.IsNullOrEmpty(cleaned) && !numbers.ContainsValue(ext.Groups[1].Value)) //number+ext value is different new created number,  original number value is not exists
                                    numbersFinal.Add(new KeyValuePair<string, string>(exts[i].Key, cleaned));
                            }
                            else if (!System.String.IsNullOrEmpty(ext.Groups[2].Value) && !System.String.IsNullOrWhiteSpace(ext.Groups[2].Value))
                            {
                                // The extension is used unconverted in the tag;
                                // QuavaNorContactDialerDynamicClick applies CallingRule to it when
                                // clicked.
                                menu += "<button id=\"new_button_" + (++index) + "\" label=\"" + exts[i].Key + " " + ext.Groups[2].Value + "\" onAction=\"QuavaNorContactDialerDynamicClick\" tag=\"" + ext.Groups[2].Value + "\" />";
                            }
                        }
                    }

                    // Plain numbers, including those split off extensions above, follow the
                    // extension buttons and keep counting from the same index.
                    for (int i = 0; i < numbersFinal.Count; i++)
                    {
                        var number = numbersFinal[i];
                        menu += "<button id=\"new_button_" + (++index) + "\" label=\"" + number.Key + " " + number.Value + "\" onAction=\"QuavaNorContactDialerDynamicClick\" tag=\"" + number.Value + "\" />";
                    }
                }
            }
            menu += @"</menu>";
            return menu;
        }


        public System.Drawing.Image GetLogoImage(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Resources.Logo;
        }

        public System.Drawing.Image GetQuavaNorContactDialerIcon(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Resources.Logo;
        }

        public void OpenDiagnose(Microsoft.Office.Core.IRibbonControl control)
        {
            Diagnose d = new Diagnose();
            d.ShowDialog();

        }
        /// <summary>
        /// Opens the portal address in the default browser through the shell.
        /// </summary>
        public void OpenSoltaRia(Microsoft.Office.Core.IRibbonControl control)
        {
            System.Diagnostics.Process.Start("https://www.uc-portal.example");

        }


        public void HyperLinkResolve(Microsoft.Office.Core.IRibbonControl control)
        {
            Explorer explorer = control.Context as Explorer;
            if (explorer != null)
            {
            }
        }
        /// <summary>
        /// These three getters show the saved flags, so the toggles keep their state across
        /// sessions.
        /// </summary>
        public bool enableContactGetPressed(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Settings.Default.skyEnableContact;
        }
        public bool enableInboxGetPressed(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Settings.Default.skyEnableInbox;
        }
        public bool logGetPressed(Microsoft.Office.Core.IRibbonControl control)
        {
            return Properties.Settings.Default.skyEnableLog;
        }
        /// <summary>
        /// The "disabled" line is logged before Log.Enabled is turned off and the "enabled" line
        /// after it is turned on, so both transitions reach the log.
        /// </summary>
        public void OnEnableContactAction(Microsoft.Office.Core.IRibbonControl control, bool pressed)
        {
            Properties.Settings.Default.skyEnableContact = pressed;
            Properties.Settings.Default.Save();
            if (!pressed)
                Log.Instance.Debug("EnableContact is now disabled.");
            Log.Enabled = pressed;

            if (pressed)
                Log.Instance.Debug("EnableContact is now enabled.");

            ribbon.Invalidate();

        }

        public void OnEnableInboxAction(Microsoft.Office.Core.IRibbonControl control, bool pressed)
        {
            Properties.Settings.Default.skyEnableInbox = pressed;
            Properties.Settings.Default.Save();
            if (!pressed)
                Log.Instance.Debug("EnableInbox is now disabled.");
            Log.Enabled = pressed;

            if (pressed)
                Log.Instance.Debug("EnableInbox is now enabled.");
            ThisFormRegionCollection formRegions = Globals.FormRegions;

            ribbon.Invalidate();
        }
        /// <summary>
        /// Unlike the other two toggles, this one does not invalidate the ribbon, because its
        /// pressed state already matches what Office shows.
        /// </summary>
        public void OnLogEnableAction(Microsoft.Office.Core.IRibbonControl control, bool pressed)
        {
            //set the logging property state and save to the configuration file
            Properties.Settings.Default.skyEnableLog = pressed;
            Properties.Settings.Default.Save();
            if (!pressed)
                Log.Instance.Debug("Log is now disabled.");
            Log.Enabled = pressed;

            if (pressed)
                Log.Instance.Debug("Log is now enabled.");
        }
        /// <summary>
        /// LoopContacts is called directly, so this handler returns only after the sync and its
        /// summary message box have finished.
        /// </summary>
        public void onSynchronizeAction(Microsoft.Office.Core.IRibbonControl control)
        {


            if (SyncActive)
            {
                MessageBox.Show("Background syncronization already working in progress, please wait until finish.", "SoltaRia");
                return;
            }
            else
            {
                MessageBox.Show("Syncronization started at background, when completed message will be shown.", "SoltaRia");

                LoopContacts();
            }
        }

        /// <summary>
        /// Gathers every ContactItem in the default Contacts folder, fetches the remote contact
        /// list once, and passes each contact to UpdateContactInner with message boxes suppressed.
        /// SyncActive brackets the whole run.
        /// </summary>
        public static void LoopContacts()
        {
            SyncActive = true;

            try
            {
                List<ContactItem> items = null;
                Microsoft.Office.Interop.Outlook.Items colItems = null;
                Microsoft.Office.Interop.Outlook.NameSpace nameSpace = null;
                Microsoft.Office.Interop.Outlook.MAPIFolder myContacts = null;
                object cItem = null;
                try
                {
                    items = new List<ContactItem>();
                    nameSpace = ThisAddIn.thisOutlookApp.GetNamespace("MAPI");
                    myContacts = nameSpace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);
                    colItems = myContacts.Items;

                    // Outlook collections are 1-based, so the index starts at 1 and the loop runs
                    // while it is not greater than Count.
                    int count = 1;

                    while (colItems.Count >= count)
                    {
                        cItem = colItems[count];

                        // Items that are not contacts are released at once; contacts stay
                        // referenced in items until the sync uses them.
                        if (cItem is ContactItem)
                            items.Add(cItem as ContactItem);
                        else if (System.Runtime.InteropServices.Marshal.IsComObject(cItem))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(cItem);

                        count++;

                    }
                    // Released and nulled here so the finally block does not release the
                    // collection a second time.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(colItems))
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(colItems);
                    colItems = null;


                }
                catch (System.Exception ex)
                {
                    Log.Instance.Error(string.Format("Message: {0}", ex.Message));
                }
                finally
                {
                    if (colItems != null && System.Runtime.InteropServices.Marshal.IsComObject(colItems))
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(colItems);
                    if (myContacts != null && System.Runtime.InteropServices.Marshal.IsComObject(myContacts))
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(myContacts);
                    if (nameSpace != null && System.Runtime.InteropServices.Marshal.IsComObject(nameSpace))
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(nameSpace);
                }

                // items is created before anything else in the try, so it is non-null here even
                // when the folder could not be read; then it is empty and the "No contact" box
                // shows.
                if (items.Count > 0)
                {
                    QuavaNorAPI api = new QuavaNorAPI();
                    // One fetch and deserialize serves every contact; without the list argument,
                    // UpdateContactInner would call ContactGet once per contact.
                    string apiRes = api.ContactGet(Properties.Settings.Default.skyDomain, Properties.Settings.Default.skyUsername);
                    int count = 0;
                    XmlSerializer serializer = new XmlSerializer(typeof(ContactsList));
                    using (TextReader reader = new StringReader(apiRes))
                    {
                        ContactsList contacts = (ContactsList)serializer.Deserialize(reader);
                        foreach (var item in items)
                        {
                            // UpdateContactInner catches and logs its own errors, so a failed
                            // contact does not stop the loop and count still reaches items.Count.
                            UpdateContactInner(item, api, contacts, true);
                            count++;
                        }
                    }

                    MessageBox.Show(count + " of " + items.Count + " contacts synchronized with SoltaRia", "SoltaRia");



                }
                else
                    MessageBox.Show("No contact found to be synchronized SoltaRia", "SoltaRia");



            }
            finally
            {
                SyncActive = false;
            }
        }

        /// <summary>
        /// Syncs one Outlook contact to the remote list. It loads the list if none is given, finds
        /// a match by name, resolves an Exchange address to SMTP, then creates the contact, or
        /// updates it only when a compared field differs. Every exception is logged and swallowed,
        /// so callers never see a failure.
        /// </summary>
        public static void UpdateContactInner(ContactItem item, QuavaNorAPI api, ContactsList contacts = null, bool hideBox = false)
        {
            if (item != null)
            {
                try
                {
                    // Only single-contact callers, such as AddToQuavaNorContacts, pass null and
                    // pay for the fetch here.
                    if (contacts == null)
                    {
                        string apiRes = api.ContactGet(Properties.Settings.Default.skyDomain, Properties.Settings.Default.skyUsername);
                        XmlSerializer serializer = new XmlSerializer(typeof(ContactsList));
                        using (TextReader reader = new StringReader(apiRes))
                        {
                            contacts = (ContactsList)serializer.Deserialize(reader);

                        }
                    }



                    // Matching uses exact, case-sensitive first and last names; the first remote
                    // entry with both names equal is taken, and with no match a new contact is
                    // created.
                    var first = contacts.Contact.Where(p => p.First_name == item.FirstName && p.Last_name == item.LastName).FirstOrDefault();

                    #region Email
                    string ContactEmail = item.Email1Address;
                    // "EX" entries hold an Exchange address rather than SMTP, so the primary SMTP
                    // address is looked up through the stored entry id for both the comparison and
                    // the upload.
                    if (item.Email1AddressType == "EX")
                    {
                       
                            Microsoft.Office.Interop.Outlook.PropertyAccessor accessor = item.PropertyAccessor;

                            //get the binary email1 entry id 
                            object entryid = accessor.GetProperty(Email1EntryIdPropertyAccessor);

                            //convert it to a string
                            string entryIdStr = accessor.BinaryToString(entryid);

                            //resolve the string into a recipient 
                            Microsoft.Office.Interop.Outlook.Recipient recip = item.Application.Session.GetRecipientFromID(entryIdStr);

                            // Both throws fall into the catch below, which logs the message and
                            // skips the create or update for this contact.
                            if (null == recip)
                            {
                                throw new System.InvalidOperationException();

                            }

                            //resolve the recipient 
                            bool ok = recip.Resolve();

                            if (!ok)
                            {
                                throw new System.InvalidOperationException();

                            }

                            //grab the exchange user 
                            Microsoft.Office.Interop.Outlook.ExchangeUser exchUser = recip.AddressEntry.GetExchangeUser();
                            ContactEmail = exchUser.PrimarySmtpAddress;
                        
                    }
                    #endregion


                    string apiRespMsg = "";
                    if (first == null)
                    {
                        apiRespMsg = api.ContactCreate(Properties.Settings.Default.skyDomain, Properties.Settings.Default.skyUsername, item.FirstName, item.LastName, item.HomeTelephoneNumber, item.MobileTelephoneNumber, item.BusinessTelephoneNumber, ContactEmail);
                    }
                    else
                    {
                        // Email and the home, cell and work phones are compared as raw strings, so
                        // any formatting difference in a phone number also triggers an update.
                        if (first.Email != ContactEmail || first.Home_phone != item.HomeTelephoneNumber || first.Cell_phone != item.MobileTelephoneNumber || first.Work_phone != item.BusinessTelephoneNumber)
                            apiRespMsg = api.ContactUpdate(Properties.Settings.Default.skyDomain, Properties.Settings.Default.skyUsername, item.FirstName, item.LastName, item.HomeTelephoneNumber, item.MobileTelephoneNumber, item.BusinessTelephoneNumber, ContactEmail);
                    }

                    // An empty response counts as success; this includes a contact that needed no
                    // change, because apiRespMsg stays "" when no call is made.
                    if (!hideBox && apiRespMsg == "")
                        MessageBox.Show("Contact added/updated successfully", "SoltaRia");



                }
                catch (System.Exception ex)
                {
                    Log.Instance.Error(ex.Message);
                }


            }
        }

        /// <summary>
        /// Acts only on a single selection; a selected item that is not a contact becomes null, and
        /// UpdateContactInner then does nothing.
        /// </summary>
        public void AddToQuavaNorContacts(Microsoft.Office.Core.IRibbonControl control)
        {
            QuavaNorAPI api = new QuavaNorAPI();
            var sel = Globals.ThisAddIn.Application.ActiveExplorer().Selection;
            if (sel.Count == 1)
            {
                ContactItem contact = sel[1] as ContactItem;
                UpdateContactInner(contact, api, null, false);

            }
        }

        /// <summary>
        /// Opens the fax dialog with the button's number. On OK it sends the chosen file on a
        /// background task, and a message box reports the result once the send completes.
        /// </summary>
        public void QuavaNorContactDialerDynamicClickFax(Microsoft.Office.Core.IRibbonControl control)
        {
            string number = control.Tag;
            // Tags of four characters or fewer are shown unchanged; longer ones go through
            // CallingRule again, which leaves an already processed number as it is.
            string appliedNumber = number.Length > 4 ? CallingRule(number) : number;
            FileSelectForm fileSelectForm = new FileSelectForm(appliedNumber);
            fileSelectForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            var res = fileSelectForm.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                // The number may have been edited in the dialog; the caller id comes from the
                // combo box and the file path from label3's tag.
                appliedNumber = fileSelectForm.textBox1.Text;
                string caller_id = fileSelectForm.comboBox1.SelectedValue as string;
                string filePath = fileSelectForm.label3.Tag as string;
                var api = new QuavaNorFaxAPI2();

                // Send runs off the UI thread so Outlook stays responsive; the continuation reads
                // its bool result to pick the message.
                var sendTask = System.Threading.Tasks.Task.Factory.StartNew(() => api.Send(appliedNumber, filePath, caller_id, Properties.Settings.Default.skyDomain, Properties.Settings.Default.skyUser));
                sendTask.ContinueWith((task) => {
                    if (task.Result)
                        MessageBox.Show(string.Format("Your fax request has been sent to {0}", appliedNumber), "SoltaRia");
                    else
                        MessageBox.Show("There is an error occured while making request.", "SoltaRia");

                });

            }

        }

        /// <summary>
        /// Used by the dynamic dial menu. For a short extension tag such as "123" with country code
        /// "1", CallingRule matches no branch and the number stays "123".
        /// </summary>
        public void QuavaNorContactDialerDynamicClick(Microsoft.Office.Core.IRibbonControl control)
        {
            string number = control.Tag;
            string appliedNumber = CallingRule(number);
            NumberForm numberForm = new NumberForm(appliedNumber);
            numberForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            var res = numberForm.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                appliedNumber = numberForm.textBox1.Text;
                // Success is only logged here, while the failure still shows a message box.
                if (QuavaNorAPI.Call(appliedNumber))
                    Log.Instance.Debug(string.Format("Your call request has been sent to {0}", appliedNumber));
                else
                {
                    MessageBox.Show("There is an error occured while making request.", "SoltaRia");
                }

            }
        }


        /// <summary>
        /// Reads the business number of the first selected item through dynamic binding, then dials
        /// it after the user confirms or edits it in NumberForm.
        /// </summary>
        public void QuavaNorContactDialerClick(Microsoft.Office.Core.IRibbonControl control)
        {
            dynamic sel = Globals.ThisAddIn.Application.ActiveExplorer().Selection;
            string number = sel[1].BusinessTelephoneNumber as string;
            string appliedNumber = CallingRule(number);


            NumberForm numberForm = new NumberForm(appliedNumber);
            numberForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            var res = numberForm.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                appliedNumber = numberForm.textBox1.Text;
                if (QuavaNorAPI.Call(appliedNumber))
                    MessageBox.Show(string.Format("Your call request has been sent to {0}", appliedNumber), "SoltaRia");
                else
                {
                    MessageBox.Show("There is an error occured while making request.", "SoltaRia");
                }

            }
        }
        /// <summary>
        /// Removes every character except digits and "+", so "(555) 123-4567" becomes "5551234567".
        /// </summary>
        static Regex digitsOnly = new Regex(@"[^+\d]");
        /// <summary>
        /// Turns a contact phone string into a dialable number using the country code, area code,
        /// international prefix and default length settings. The branches are tried in order and
        /// the first that matches wins; a string with no digits or "+" gives an empty string.
        /// </summary>
        public static string CallingRule(string number)
        {
            number = digitsOnly.Replace(number, "");
            if (string.IsNullOrEmpty(number))
                return string.Empty;
            string countryCode = BellaRex.Properties.Settings.Default.skyCountryCode;
            string internationalPrefix = BellaRex.Properties.Settings.Default.skyInternatioanlPrefix;
            int defaultDialLength;
            // A dial length setting that does not parse falls back to 11.
            if (!int.TryParse(BellaRex.Properties.Settings.Default.skyDefaultDialLength, out defaultDialLength))
                defaultDialLength = 11;

            //APPLY CALLER RULE 
            if (number.Length == 7 && countryCode == "1") // 1234567 
            {
                // With country code "1" and area code "212", "1234567" becomes "12121234567".
                number = string.Format("{0}{1}{2}", countryCode, BellaRex.Properties.Settings.Default.skyAreaCode, number);
            }
            else if (number.Length == 10 && countryCode == "1")//1239998888
            {
                // "5551234567" becomes "15551234567".
                number = string.Format("{0}{1}", countryCode, number);
            }

            else if (countryCode != "1" && number.Length < defaultDialLength)
            {
                // Outside country code "1", a number shorter than the dial length gets the country
                // code in front: with "44" and length 11, "2071234567" becomes "442071234567".
                number = string.Format("{0}{1}", countryCode, number);
            }
            else if (number.StartsWith("+"))
            {

                // A "+" number that reaches here is compared with the country code right after the
                // plus.
                int countryCodeLength = countryCode.Length;

                if (number.Substring(1, countryCodeLength) != countryCode)
                {
                    // Foreign number: with prefix "011" and country code "1", "+442071234567"
                    // becomes "011442071234567".
                    number = number.Replace("+", internationalPrefix);
                }
                else if (number.Substring(1, countryCodeLength) == countryCode)
                {
                    // Own country: with country code "1", "+15551234567" becomes "15551234567".
                    number = number.Replace("+", "");
                }
            }
            return number;

        }
        /// <summary>
        /// Logs in or out, depending on the label the login button currently shows. On login it
        /// gets a token, and fills user, domain and area code when any are missing. On logout it
        /// clears the token, user and domain. Settings are saved and the ribbon invalidated either
        /// way, so labels and status refresh.
        /// </summary>
        public void QuavaNorSaveConfigClick(Microsoft.Office.Core.IRibbonControl control)
        {

            if (LoginGetLabel(control) == "Login")
            {

                FileSelectForm.FAX_NUMBERS = null;

                QuavaNorAPI api = new QuavaNorAPI();
                TokenResponse tokenResponse = api.GetToken(Properties.Settings.Default.skyUsername, Properties.Settings.Default.skyPassword);
                // A failed login stores an empty token, so the button stays on "Login" and the
                // status reads "Offline".
                if (tokenResponse == null)
                {
                    Properties.Settings.Default.skyToken = string.Empty;
                    MessageBox.Show("Username or Password incorrect, please try again.", "SoltaRia");
                }
                else if (tokenResponse != null && !string.IsNullOrEmpty(tokenResponse.error))
                {
                    Properties.Settings.Default.skyToken = string.Empty;
                    MessageBox.Show(tokenResponse.error, "SoltaRia");
                }
                else
                {


                    // The user-domain lookup runs only when the API holds no domain or either
                    // setting is empty; a null lookup result leaves the old values in place.
                    if (QuavaNorAPI.UserDomain == null || string.IsNullOrEmpty(Properties.Settings.Default.skyUser) || string.IsNullOrEmpty(Properties.Settings.Default.skyDomain))
                    {
                        var userDomain = api.GetUserDomain(Properties.Settings.Default.skyUsername);
                        if (userDomain != null)
                        {
                            Properties.Settings.Default.skyUser = userDomain.user;
                            Properties.Settings.Default.skyDomain = userDomain.domain;
                            Properties.Settings.Default.skyAreaCode = userDomain.area_code;
                        }
                    }


                    Properties.Settings.Default.skyToken = tokenResponse.access_token;

                }
            }
            else
            {
                // Logout keeps username, password and area code, so the next login needs no
                // retyping.
                Properties.Settings.Default.skyToken = string.Empty;

                Properties.Settings.Default.skyUser = string.Empty;
                Properties.Settings.Default.skyDomain = string.Empty;
            }
            Properties.Settings.Default.Save();
            ribbon.Invalidate();
        }
        /// <summary>
        /// ribbonID is ignored; every ribbon type gets the same embedded XML.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            return GetResourceText("BellaRex.QuavaNorRibbon.xml");
        }

        public void Ribbon_Load(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;
        }

        /// <summary>
        /// Returns the text of the first manifest resource whose name equals resourceName, ignoring
        /// case, or null when no resource matches.
        /// </summary>
        private static string GetResourceText(string resourceName)

        {

            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

            string[] resourceNames = asm.GetManifestResourceNames();

            for (int i = 0; i < resourceNames.Length; ++i)

            {

                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)

                {

                    using (System.IO.StreamReader resourceReader = new System.IO.StreamReader(asm.GetManifestResourceStream(resourceNames[i])))

                    {

                        if (resourceReader != null)

                        {

                            return resourceReader.ReadToEnd();

                        }

                    }

                }

            }

            return null;

        }

    }







   
}
