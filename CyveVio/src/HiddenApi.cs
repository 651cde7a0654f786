/*
 * Defines the XML shapes that XmlSerializer writes and reads. Request bodies use the root element
 * "args", and responses are read from the root "returnValue". Several of these classes share root
 * names such as "args", "returnValue", "i" and "v", so each serializer has to be built for the
 * concrete type of the call in use. Dates that must keep an exact text are held as strings, while
 * a few response fields are parsed into DateTime or decimal values.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Xml.Serialization;

namespace CyveVio
{
    [XmlRoot(ElementName = "args")]
    public class СебестоимостьArgs
    {
        [XmlElement(ElementName = "keys")]
        public СебестоимостьKeys Keys { get; set; }
        /// <summary>
        /// Kept as a string so the caller controls the exact text, for example the output of
        /// braratroStart or braratroFormat.
        /// </summary>
        [XmlElement(ElementName = "date")]
        public String Date { get; set; }
        /// <summary>
        /// A Boolean is written by XmlSerializer as the text "true" or "false".
        /// </summary>
        [XmlElement(ElementName = "withEstimatedPurchasePrices")]
        public Boolean WithEstimatedPurchasePrices { get; set; }
    }
    /// <summary>
    /// One store and product pair from a response; it lines up with the СебестоимостьReturnV at the
    /// same index.
    /// </summary>
    [XmlRoot(ElementName = "k")]
    public class СебестоимостьReturnK
    {
        [XmlElement(ElementName = "store")]
        public Guid Store { get; set; }
        [XmlElement(ElementName = "product")]
        public Guid Product { get; set; }
    }

    [XmlRoot(ElementName = "v")]
    public class СебестоимостьReturnV
    {
        [XmlElement(ElementName = "value")]
        public decimal Value { get; set; }
        [XmlElement(ElementName = "evaluative")]
        public Boolean Evaluative { get; set; }
    }

    /// <summary>
    /// Because XmlElement is placed on a List, the serializer reads repeated "k" and "v" elements
    /// straight under returnValue, with no wrapper element. It fills two separate lists, and only
    /// position links them: for k, v, k, v, K[1] belongs with V[1]. If the counts differ, there are
    /// unmatched entries.
    /// </summary>
    [XmlRoot(ElementName = "returnValue")]
    public class СебестоимостьReturnValue
    {
        [XmlElement(ElementName = "k")]
        public List<СебестоимостьReturnK> K { get; set; }
        [XmlElement(ElementName = "v")]
        public List<СебестоимостьReturnV> V { get; set; }
    }

    /// <summary>
    /// Has no XML attributes, so it is not a wire type. It keeps the product and value from a k and
    /// v pair and drops the store and evaluative flag.
    /// </summary>
    public class СебестоимостьNormalResult
    {
        public Guid Product { get; set; }
        public decimal Value { get; set; }
    }
    
    /// <summary>
    /// Holds a single k and v pair rather than a list, so a ProcessDocumentsArgs carries exactly
    /// one document entry.
    /// </summary>
    [XmlRoot(ElementName = "documentIds")]
    public class DocumentIds
    {
        [XmlElement(ElementName = "k")]
        public Guid K { get; set; }
        [XmlElement(ElementName = "v")]
        public String V { get; set; }
    }

    [XmlRoot(ElementName = "args")]
    public class ProcessDocumentsArgs
    {
        /// <summary>
        /// A public field rather than a property; XmlSerializer writes public fields too. The
        /// element name contains a hyphen, which is valid in XML but not in C#.
        /// </summary>
        [XmlElement(ElementName = "enable-warnings")]
        public bool Enablewarnings;
        [XmlElement(ElementName = "documentIds")]
        public DocumentIds DocumentIds { get; set; }
    }

    /// <summary>
    /// Has no XmlRoot because it only appears nested, and the containing field's XmlElement
    /// supplies the tag name, costPriceOnDateOne or costPriceOnDateTwo.
    /// </summary>
    public class FoodcostReturnCostPriceOnDate
    {
        [XmlElement(ElementName = "value")]
        public decimal Value;
        [XmlElement(ElementName = "evaluative")]
        public bool Evaluative;
    }
    [XmlRoot(ElementName = "v")]
    public class FoodcostReturnValueV
    {
        [XmlElement(ElementName = "product")]
        public Guid Product;
        [XmlElement(ElementName = "dateOne")]
        public DateTime DateOne;
        [XmlElement(ElementName = "dateTwo")]
        public DateTime DateTwo;
        /// <summary>
        /// The nested value and evaluative pair is parsed into these CL fields. The plain decimals
        /// below are not filled from XML.
        /// </summary>
        [XmlElement(ElementName = "costPriceOnDateOne")]
        public FoodcostReturnCostPriceOnDate CostPriceOnDateOneCL;
        [XmlElement(ElementName = "costPriceOnDateTwo")]
        public FoodcostReturnCostPriceOnDate CostPriceOnDateTwoCL;
        [XmlElement(ElementName = "salePriceOnDateOne")]
        public decimal SalePriceOnDateOne;
        [XmlElement(ElementName = "salePriceOnDateTwo")]
        public decimal SalePriceOnDateTwo;

        /// <summary>
        /// XmlIgnore makes the serializer skip this field both ways, so after deserialization it
        /// holds 0m until other code sets it.
        /// </summary>
        [XmlIgnore]
        public decimal CostPriceOnDateOne;
        [XmlIgnore]
        public decimal CostPriceOnDateTwo;
    }

    /// <summary>
    /// Responses nest as returnValue, then a single i, then repeated v elements, so the list is
    /// reached through I.V.
    /// </summary>
    [XmlRoot(ElementName = "returnValue")]
    public class FoodcostReturnValue
    {
        [XmlElement(ElementName = "i")]
        public FoodcostReturnValueI I;
    }

    [XmlRoot(ElementName = "i")]
    public class FoodcostReturnValueI
    {
        [XmlElement(ElementName = "v")]
        public List<FoodcostReturnValueV> V;
    }

    // Аргументы запроса
    [XmlRoot(ElementName = "i")]
    public class FoodcostArgsI
    {
        /// <summary>
        /// Serializes as an element whose cls attribute is taken from Cls and whose text content is
        /// taken from Text.
        /// </summary>
        [XmlAttribute(AttributeName = "cls")]
        public string Cls;
        [XmlText]
        public string Text;
    }

    [XmlRoot(ElementName = "departments")]
    public class FoodcostArgsDepartments
    {
        [XmlElement(ElementName = "i")]
        public FoodcostArgsI I;
    }

    [XmlRoot(ElementName = "args")]
    public class FoodcostArgs
    {
        [XmlElement(ElementName = "departments")]
        public FoodcostArgsDepartments Departments;
        /// <summary>
        /// Kept as a string like СебестоимостьArgs.Date, so the caller sets the exact date text. An
        /// unset value is left out of the output.
        /// </summary>
        [XmlElement(ElementName = "dateOne")]
        public string DateOne { get; set; }
        [XmlElement(ElementName = "dateTwo")]
        public string DateTwo{ get; set; }
        [XmlElement(ElementName = "withEstimatedPurchasePrices")]
        public bool WithEstimatedPurchasePrices;
    }

    [XmlRoot(ElementName = "name")]
    public class CreateUserName
    {
        [XmlElement(ElementName = "customValue")]
        public string CustomValue { get; set; }
    }

    /// <summary>
    /// Carries the identifier twice: Id as an "id" child element and Eid as an "eid" attribute on
    /// the user element. XmlText allows loose text next to the child elements.
    /// </summary>
    [XmlRoot(ElementName = "user")]
    public class CreateUser
    {
        [XmlElement(ElementName = "name")]
        public CreateUserName Name { get; set; }
        [XmlElement(ElementName = "employee")]
        public bool Employee { get; set; }
        [XmlElement(ElementName = "mainRole")]
        public Guid MainRole { get; set; }
        [XmlElement(ElementName = "loginName")]
        public string LoginName { get; set; }
        /// <summary>
        /// Sent exactly as given; nothing here computes a hash.
        /// </summary>
        [XmlElement(ElementName = "passwordHash")]
        public string PasswordHash { get; set; }
        [XmlElement(ElementName = "ediSystem")]
        public string EdiSystem { get; set; }
        [XmlElement(ElementName = "id")]
        public Guid Id { get; set; }
        /// <summary>
        /// Guid is a value type, so the serializer always writes this attribute, even when it was
        /// never assigned.
        /// </summary>
        [XmlAttribute(AttributeName = "eid")]
        public Guid Eid { get; set; }
        [XmlText]
        public string Text { get; set; }
    }
    
    [XmlRoot(ElementName = "args")]
    public class CreateUserArgs
    {
        [XmlElement(ElementName = "user")]
        public CreateUser User { get; set; }
    }

    /// <summary>
    /// Has the same cls attribute and text shape as FoodcostArgsI, but under the element name
    /// "department".
    /// </summary>
    [XmlRoot(ElementName = "department")]
    public class RecordsDepartment
    {
        [XmlAttribute(AttributeName = "cls")]
        public string Cls { get; set; }
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "i")]
    public class RecordsToAddI
    {
        [XmlElement(ElementName = "editable")]
        public bool Editable { get; set; }
        [XmlElement(ElementName = "toFlag")]
        public bool ToFlag { get; set; }
        [XmlElement(ElementName = "id")]
        public Guid Id { get; set; }
        [XmlElement(ElementName = "date")]
        public string Date { get; set; }
        [XmlElement(ElementName = "number")]
        public string Number { get; set; }
        [XmlElement(ElementName = "type")]
        public string Type { get; set; }
        [XmlElement(ElementName = "account")]
        public Guid Account { get; set; }
        /// <summary>
        /// Nullable Guid: XmlSerializer writes a null as an element marked xsi:nil="true" instead
        /// of leaving it out.
        /// </summary>
        [XmlElement(ElementName = "counterAgent")]
        public Guid? СounterAgent { get; set; }
        [XmlElement(ElementName = "secondCounterAgent")]
        public Guid? SecondCounterAgent{ get; set; }
        [XmlElement(ElementName = "conception")]
        public Guid? Conception { get; set; }
        [XmlElement(ElementName = "sum")]
        public decimal Sum { get; set; }
        [XmlElement(ElementName = "comment")]
        public string Comment { get; set; }
        [XmlElement(ElementName = "dateSecondary")]
        public string DateSecondary { get; set; }
        [XmlElement(ElementName = "dateCreated")]
        public string DateCreated { get; set; }
        [XmlElement(ElementName = "department")]
        public RecordsDepartment Department { get; set; }
    }

    /// <summary>
    /// Holds one "i" rather than a list, so each RegisterRecords adds a single record.
    /// </summary>
    [XmlRoot(ElementName = "recordsToAdd")]
    public class RecordsToAdd
    {
        [XmlElement(ElementName = "i")]
        public RecordsToAddI I { get; set; }
    }

    [XmlRoot(ElementName = "args")]
    public class RegisterRecords
    {
        [XmlElement(ElementName = "account")]
        public Guid Account { get; set; }
        /// <summary>
        /// A plain string, so a null value is left out of the output and an empty string produces
        /// an empty element.
        /// </summary>
        [XmlElement(ElementName = "recordsToUpdate")]
        public string RecordsToUpdate { get; set; }
        [XmlElement(ElementName = "recordsToAdd")]
        public RecordsToAdd RecordsToAdd { get; set; }
    }

    namespace Запросы.Common
    {
        [Serializable]
        public class DateAndUser
        {
            /// <summary>
            /// Unlike the string date fields in the other classes, this is a DateTime, so the
            /// serializer's own xs:dateTime format applies. Its offset depends on the value's Kind.
            /// </summary>
            [XmlElement("date")]
            public DateTime Date { get; set; }
            [XmlElement("user")]
            public Guid User { get; set; }
        }
    }

    /// <summary>
    /// Has no XmlEnum attributes, so each member would serialize under its C# name.
    /// </summary>
    public enum InvoiceType
    {
        INCOMING_INVOICE,
        OUTGOING_INVOICE,
        SALES_DOCUMENT
    }

    namespace Запросы.Common
    {
        public enum IncomingDocumentType
        {
            /// <summary>
            /// XmlEnum maps this member to and from the text PREPARED_REGISTER.
            /// </summary>
            [XmlEnum(Name = "PREPARED_REGISTER")]
            PreparedRegister
        }
    }

    /// <summary>
    /// Reads only textPlain and eid. XmlSerializer ignores unknown elements by default, so the same
    /// returnValue can be read into this short form or into the full Announcement.
    /// </summary>
    [XmlRoot(ElementName = "i")]
    public class Announcement_Short
    {
        [XmlElement(ElementName = "textPlain")]
        public string TextPlain { get; set; }
        [XmlAttribute(AttributeName = "eid")]
        public Guid ID { get; set; }
    }
    [XmlRoot(ElementName = "returnValue")]
    public class AnnouncementReturnValue_Short
    {
        [XmlElement(ElementName = "i")]
        public List<Announcement_Short> Announcements { get; set; }
    }

    [XmlRoot(ElementName = "returnValue")]
    public class AnnouncementReturnValue
    {
        [XmlElement(ElementName = "i")]
        public List<Announcement> Announcements { get; set; }
    }

    /// <summary>
    /// The date bounds are strings, and the caller sets their exact text.
    /// </summary>
    [XmlRoot(ElementName = "args")]
    public class AnnouncementsArgs
    {
        [XmlElement(ElementName = "dateFrom")]
        public String DateFrom { get; set; }
        [XmlElement(ElementName = "dateTo")]
        public String DateTo { get; set; }
        [XmlElement(ElementName = "includeDeleted")]
        public Boolean IncludeDeleted { get; set; }
        [XmlElement(ElementName = "includeExpired")]
        public Boolean IncludeExpired { get; set; }
    }

    [XmlRoot(ElementName = "properties")]
    public class Properties
    {
        /// <summary>
        /// The replicatable and visibility flags are always written, because bool is a value type
        /// and is never omitted.
        /// </summary>
        [XmlElement(ElementName = "priority")]
        public int Priority { get; set; }
        [XmlElement(ElementName = "replicatable")]
        public bool Replicatable { get; set; }
        [XmlElement(ElementName = "visibleInFront")]
        public bool VisibleInFront { get; set; }
        [XmlElement(ElementName = "visibleInOffice")]
        public bool VisibleInOffice { get; set; }
        [XmlElement(ElementName = "dateVisible")]
        public bool DateVisible { get; set; }
    }

    [XmlRoot(ElementName = "i")]
    public class Announcement
    {
        [XmlElement(ElementName = "dateFrom")]
        public string DateFrom { get; set; }
        [XmlElement(ElementName = "dateTo")]
        public string DateTo { get; set; }
        [XmlElement(ElementName = "properties")]
        public Properties Properties { get; set; }
        [XmlElement(ElementName = "textFormatted")]
        public string TextFormatted { get; set; }
        [XmlElement(ElementName = "textPlain")]
        public string TextPlain { get; set; }
        [XmlAttribute(AttributeName = "eid")]
        public Guid ID { get; set; }
    }

    /// <summary>
    /// Wraps one Announcement, written as "i", together with a cls attribute on the announcements
    /// element.
    /// </summary>
    [XmlRoot(ElementName = "announcements")]
    public class SaveAnnouncements
    {
        [XmlElement(ElementName = "i")]
        public Announcement Announcement { get; set; }
        [XmlAttribute(AttributeName = "cls")]
        public string Cls { get; set; }
    }

    [XmlRoot(ElementName = "args")]
    public class SaveOrUpdateAnnouncementsARG
    {
        [XmlElement(ElementName = "announcements")]
        public SaveAnnouncements Announcements { get; set; }
    }

}
