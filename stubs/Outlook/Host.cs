// Stands in for Outlook and the VSTO loader: loads the add-in as VSTO does and calls its ribbon's
// callbacks by the names the ribbon XML gives them, as Office does, from typed commands.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Newtonsoft.Json.Linq;

namespace Outlook
{
    public class Host : IServiceProvider
    {
        public readonly Application Application = Com.New<Application>();
        public readonly XDocument CustomUI;
        readonly OutlookAddInBase addIn;
        readonly object ribbon;
        // What each control shows now: Office's cache, refreshed on Invalidate.
        readonly Dictionary<XElement, Dictionary<string, object>> shown = new Dictionary<XElement, Dictionary<string, object>>();
        List<XElement> lastMenu = new List<XElement>();
        StringBuilder output;

        /// <summary>
        /// Reads the Contacts folder from a JSON file ({"contacts": [ContactItem...],
        /// "addressBook": {entry id: SMTP address}}), then loads the add-in from BellaRex.dll.
        /// </summary>
        public Host(string contactsFile)
        {
            var file = JObject.Parse(File.ReadAllText(contactsFile));
            var contacts = Application.NameSpace.Contacts;
            contacts.Name = "Contacts";
            foreach (JObject json in file["contacts"])
            {
                var contact = (ContactItem)json.ToObject(Com.TypeOf(typeof(ContactItem)));
                contact.Application = Application;
                contacts.Items.List.Add(contact);
            }
            foreach (var entry in (JObject)file["addressBook"] ?? new JObject())
                Application.NameSpace.AddressBook[entry.Key] = (string)entry.Value;

            var entryClass = Assembly.Load("BellaRex").GetTypes().Single(t => t.IsDefined(typeof(StartupObjectAttribute), false));
            addIn = (OutlookAddInBase)Activator.CreateInstance(entryClass, new Factory(), this);
            addIn.Initialize();
            addIn.FinishInitialization();
            ribbon = addIn.CreateRibbonExtensibilityObject();
            CustomUI = XDocument.Parse((string)Call("GetCustomUI", "Microsoft.Outlook.Explorer"));
            var ribbonUI = Com.New<RibbonUI>();
            ribbonUI.Host = this;
            Call(CustomUI.Root.Attribute("onLoad").Value, ribbonUI);
            Invalidate();
        }

        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(Application) ? Application : null;
        }

        IEnumerable<XElement> Controls { get { return CustomUI.Descendants().Where(e => e.Attribute("id") != null); } }

        object Call(string callback, params object[] args)
        {
            return ribbon.GetType().GetMethod(callback).Invoke(ribbon, args);
        }

        RibbonControl Control(XElement element)
        {
            var control = Com.New<RibbonControl>();
            control.Context = Application.ActiveExplorer();
            control.Tag = (string)element.Attribute("tag") ?? "";
            return control;
        }

        /// <summary>Queries every callback again, as Office does on IRibbonUI.Invalidate.</summary>
        public void Invalidate()
        {
            foreach (var element in Controls)
            {
                var values = new Dictionary<string, object>();
                foreach (var name in new[] { "label", "visible", "enabled" })
                    if (element.Attribute(name) != null)
                        values[name] = (string)element.Attribute(name);
                foreach (var attribute in element.Attributes().Where(a => a.Name.LocalName.StartsWith("get") && a.Name != "getContent"))
                {
                    string name = attribute.Name.LocalName.Substring(3).ToLowerInvariant();
                    try
                    {
                        object value = Call(attribute.Value, Control(element));
                        var image = value as Image;
                        values[name] = image != null ? image.Width + "x" + image.Height : value;
                    }
                    catch (TargetInvocationException e)
                    {
                        values[name] = "error: " + e.InnerException.Message;
                    }
                }
                shown[element] = values;
            }
        }

        /// <summary>Runs one command and returns what it printed; see the README.</summary>
        public string Run(string line)
        {
            output = new StringBuilder();
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            string id = words.Length > 1 ? words[1] : null;
            try
            {
                switch (words[0])
                {
                    case "ribbon":
                        foreach (var element in Controls)
                            Print(element.Name.LocalName + " " + element.Attribute("id").Value + ": " +
                                string.Join(", ", shown[element].Select(v => v.Key + "=" + v.Value)));
                        break;
                    case "select":
                        var items = Application.NameSpace.Contacts.Items;
                        Application.Explorer.Select(id == null ? new object[0] : new[] { items[int.Parse(id)] });
                        break;
                    case "click":
                        var button = Find(id) ?? lastMenu.Single(b => (string)b.Attribute("id") == id);
                        Call(button.Attribute("onAction").Value, Control(button));
                        break;
                    case "type":
                        var box = Find(id);
                        string text = words.Length > 2 ? words[2] : "";
                        shown[box]["text"] = text;
                        Call(box.Attribute("onChange").Value, Control(box), text);
                        break;
                    case "toggle":
                        var toggle = Find(id);
                        bool pressed = !(bool)shown[toggle]["pressed"];
                        shown[toggle]["pressed"] = pressed;
                        Call(toggle.Attribute("onAction").Value, Control(toggle), pressed);
                        break;
                    case "menu":
                        var menu = Find(id);
                        lastMenu = XElement.Parse((string)Call(menu.Attribute("getContent").Value, Control(menu))).Elements().ToList();
                        foreach (var b in lastMenu)
                            Print(b.Attribute("id").Value + ": " + (string)b.Attribute("label") + (b.Attribute("tag") != null ? " [" + b.Attribute("tag").Value + "]" : ""));
                        break;
                    case "quit":
                        addIn.OnShutdown();
                        Application.Quit();
                        break;
                    default:
                        Print("Commands: ribbon, select [N], click ID, type ID TEXT, toggle ID, menu ID, quit");
                        break;
                }
            }
            catch (TargetInvocationException e)
            {
                Print(e.InnerException.ToString());
            }
            catch (Exception e)
            {
                Print(e.Message);
            }
            return output.ToString();
        }

        XElement Find(string id)
        {
            return Controls.FirstOrDefault(e => (string)e.Attribute("id") == id);
        }

        void Print(string text)
        {
            output.AppendLine(text);
        }

        public static void Main(string[] args)
        {
            var host = new Host(args[0]);
            Console.WriteLine("Outlook started with the add-in; type commands (help lists them).");
            while (!host.Application.Quitting)
                Console.Write(host.Run(Console.ReadLine() ?? "quit"));
        }
    }

    /// <summary>
    /// Office's IRibbonControl also has an Id property. This stub carries only Context and Tag.
    /// </summary>
    public class RibbonControl
    {
        public object Context { get; set; }
        public string Tag { get; set; }
    }

    public class RibbonUI
    {
        internal Host Host;

        /// <summary>
        /// Office's IRibbonUI.Invalidate only marks the cached values stale, and callbacks run
        /// again when the controls are next shown. This stub calls every callback at once, and it
        /// lacks InvalidateControl, which Office's IRibbonUI offers.
        /// </summary>
        public void Invalidate() { Host.Invalidate(); }
    }
}
