/*
 * XML shape for a list of sales documents, with ReturnValueSALESDATA collecting repeated i
 * elements into SalesDocumentListRecord objects. Both sums arrive as text.
 * ResponseMappers.MapSales then parses them into the ignored decimal properties and throws
 * FormatException naming the documentID if either does not parse.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CyveVio
{
    public class ReturnValueSALESDATA
    {
        [XmlElement("i")]
        public List<SalesDocumentListRecord> Document { get; set; }
    }

    public class SalesDocumentListRecord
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

        [XmlElement("dateCreated")]
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Parsed by MapSales with invariant culture into SumWithoutNds.
        /// </summary>
        [XmlElement("sumWithoutNds")]
        public string SumWithoutNdsString { get; set; }

        /// <summary>
        /// Not part of the XML; it stays 0 until MapSales has run on the list.
        /// </summary>
        [XmlIgnore]
        public decimal SumWithoutNds { get; set; }

        [XmlElement("sum")]
        public string SumString { get; set; }

        [XmlIgnore]
        public decimal Sum { get; set; }

        [XmlElement("isEditable")]
        public bool IsEditable { get; set; }

        [XmlElement("isAutomatic")]
        public bool IsAutomatic { get; set; }

        [XmlElement("disableUserSaving")]
        public bool DisableUserSaving { get; set; }

        [XmlElement("store")]
        public Guid Store { get; set; }

        [XmlElement("revenueAccount")]
        public Guid RevenueAccount { get; set; }

        [XmlElement("expenseAccount")]
        public Guid ExpenseAccount { get; set; }

        /// <summary>
        /// Read directly as int by the serializer, unlike the text sums above.
        /// </summary>
        [XmlElement("sessionNumber")]
        public int SessionNumber { get; set; }

        [XmlElement("cashNumber")]
        public int CashNumber { get; set; }
    }
}
