/*
 * XML shapes for requesting and reading a list of documents. InvoiceGetArgs sends a docType enum
 * and two date strings. ReturnValueINVOICEDATA collects the returned i elements into
 * OutgoingDocumentListRecord objects. In these records amount, sumWithoutNds and sum arrive as
 * text and are parsed later by ResponseMappers.MapInvoices, while totalCost is read directly as a
 * decimal.
 */
using CyveVio.Запросы.Common;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CyveVio
{
    #region Получение списка приходных накладных

    public class ReturnValueINVOICEDATA
    {
        [XmlElement("i")]
        public List<OutgoingDocumentListRecord> Document { get; set; }
    }

    public class OutgoingDocumentListRecord
    {
        [XmlElement("documentID")]
        public Guid DocumentID { get; set; }

        [XmlElement("date")]
        public DateTime Date { get; set; }

        [XmlElement("number")]
        public string Number { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("processed")]
        public bool Processed { get; set; }

        [XmlElement("deleted")] 
        public bool Deleted { get; set; }

        [XmlElement("documentSummary")]
        public string DocumentSummary { get; set; }

        [XmlElement("counteragent")]
        public Guid Counteragent { get; set; }

        /// <summary>
        /// All three text amounts are required by MapInvoices; a missing or unparsable one throws
        /// FormatException with this record's DocumentID.
        /// </summary>
        [XmlElement("amount")]
        public string AmountString { get; set; }

        [XmlElement("sumWithoutNds")]
        public string SumWithoutNdsString { get; set; }

        [XmlElement("sum")]
        public string SumString { get; set; }

        /// <summary>
        /// These stay 0 until MapInvoices fills them from the strings.
        /// </summary>
        [XmlIgnore] public decimal Amount { get; set; }

        [XmlIgnore] public decimal SumWithoutNds { get; set; }

        [XmlIgnore] public decimal Sum { get; set; }

        [XmlElement("invoiceIncomingNumber")]
        public string InvoiceIncomingNumber { get; set; }

        [XmlElement("isEditable")]
        public bool IsEditable { get; set; }

        [XmlElement("isAutomatic")]
        public bool IsAutomatic { get; set; }

        [XmlElement("disableUserSaving")]
        public bool DisableUserSaving { get; set; }

        /// <summary>
        /// Read straight as decimal, so an empty or non-numeric value fails deserialization of the
        /// whole response.
        /// </summary>
        [XmlElement("totalCost")]
        public decimal TotalCost { get; set; }

        [XmlElement("hasDifference")]
        public bool HasDifference { get; set; }

        [XmlElement("hasCostDifference")]
        public bool HasCostDifference { get; set; }
    }

    #endregion //Получение списка приходных накладных

    #region InvoiceGet (получение списка накладных)

    [XmlRoot(ElementName = "args")]
    public class InvoiceGetArgs
    {
        /// <summary>
        /// A public field rather than a property; XmlSerializer writes it as the docType element
        /// using the enum member's name.
        /// </summary>
        [XmlElement(ElementName = "docType")]
        public InvoiceType InvoiceType;

        /// <summary>
        /// Sent exactly as given, so the caller supplies the date format the server expects.
        /// </summary>
        [XmlElement(ElementName = "dateFrom")]
        public string DateOne { get; set; }

        [XmlElement(ElementName = "dateTo")]
        public string DateTwo { get; set; }
    }

     #endregion
}
