/*
 * XmlSerializer mappings for the contact reply: an xml root holding repeated contact elements,
 * each with six text fields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BellaRex.Xml2CSharp
{
    /// <summary>
    /// One contact of the contact reply, under the field names that ContactCreate posts.
    /// </summary>
    [XmlRoot(ElementName = "contact")]
    public class Contact
    {
        /// <summary>
        /// Element names are matched case-sensitively, and a missing element leaves its property
        /// null.
        /// </summary>
        [XmlElement(ElementName = "first_name")]
        public string First_name { get; set; }

        [XmlElement(ElementName = "last_name")]
        public string Last_name { get; set; }

        [XmlElement(ElementName = "email")]
        public string Email { get; set; }

        [XmlElement(ElementName = "home_phone")]
        public string Home_phone { get; set; }

        [XmlElement(ElementName = "cell_phone")]
        public string Cell_phone { get; set; }

        [XmlElement(ElementName = "work_phone")]
        public string Work_phone { get; set; }
    }

    /// <summary>
    /// The contact reply: &lt;xml&gt;&lt;contact&gt;...&lt;/contact&gt;...&lt;/xml&gt;.
    /// </summary>
    [XmlRoot(ElementName = "xml")]
    public class ContactsList
    {
        /// <summary>
        /// No wrapper element is used, so each contact child of the root becomes one entry. The
        /// initializer makes a reply with no contacts give an empty list, not null.
        /// </summary>
        [XmlElement(ElementName = "contact")]
        public List<Contact> Contact { get; set; } = new List<Contact>();
    }
}
