/*
 * XML shapes for a purchase report, for lists of semi-finished product documents and for one such
 * document with its items. Store report rows carry amounts as text. ResponseMappers.MapStoreReport
 * parses these, requiring price, sum, priceWithoutVat and vatSum and leaving the nillable supplier
 * price and deviations null when blank. The semi-finished product types take decimals and Guids
 * directly from XML. Single documents and their items identify themselves by an eid attribute
 * instead of an element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CyveVio
{
    #region Отчет о закупках - Store Report

    public class ReturnValueStoreReport
    {
        [XmlElement("i")] 
        public List<ItemStoreRep> Items { get; set; }
    }

    public class ItemStoreRep
    {
        [XmlElement("product")]
        public Guid Product { get; set; }

        [XmlElement("date")]
        public DateTime Date { get; set; }

        [XmlElement("documentNumber")]
        public string DocumentNumber { get; set; }

        [XmlElement("documentId")]
        public Guid DocumentId { get; set; }

        [XmlElement("supplier")]
        public Guid Supplier { get; set; }

        [XmlElement("supplierProduct")]
        public string SupplierProduct { get; set; }

        [XmlElement("store")]
        public Guid Store { get; set; }

        /// <summary>
        /// Required by MapStoreReport, which parses it into Price.
        /// </summary>
        [XmlElement("price")]
        public string StringPrice { get; set; }

        [XmlElement("priceWithoutVat")]
        public string PriceWithoutVatString { get; set; }

        [XmlElement("containerId")]
        public string ContainerId { get; set; }

        /// <summary>
        /// IsNullable lets an xsi:nil element deserialize to null, which ParseOptionalDecimal keeps
        /// as a null SupplierPrice.
        /// </summary>
        [XmlElement("supplierPrice", IsNullable = true)]
        public string SupplierPriceString { get; set; }

        [XmlElement("deviation", IsNullable = true)]
        public string DeviationString { get; set; }

        [XmlElement("deviationPercent", IsNullable = true)]
        public string DeviationPercentString { get; set; }

        [XmlElement("deviationWithoutVat", IsNullable = true)]
        public string DeviationWithoutVatString { get; set; }

        [XmlElement("deviationPercentWithoutVat", IsNullable = true)]
        public string DeviationPercentWithoutVatString { get; set; }

        /// <summary>
        /// Ignored by the serializer; these hold 0 or null until MapStoreReport runs.
        /// </summary>
        [XmlIgnore] public decimal Price { get; set; }

        [XmlIgnore] public decimal Sum { get; set; }

        [XmlIgnore] public decimal PriceWithoutVat { get; set; }

        [XmlIgnore] public decimal? SupplierPrice { get; set; }

        [XmlIgnore] public decimal? Deviation { get; set; }

        [XmlIgnore] public decimal? DeviationPercent { get; set; }

        [XmlIgnore] public decimal? DeviationWithoutVat { get; set; }

        [XmlIgnore] public decimal? DeviationPercentWithoutVat { get; set; }

        [XmlElement("sum")]
        public string SumString { get; set; }

        [XmlElement("vatSum")]
        public string VatSumString { get; set; }

        [XmlIgnore] public decimal VatSum { get; set; }

        /// <summary>
        /// Read directly as decimal, unlike the text amounts, so it needs no mapping step.
        /// </summary>
        [XmlElement("amount")]
        public decimal Amount { get; set; }
    }

    [XmlRoot("args")]
    public class ArgsStoreReport
    {
        /// <summary>
        /// Dates are sent as the given text without formatting.
        /// </summary>
        [XmlElement("dateFrom")]
        public string DateFrom { get; set; }

        [XmlElement("dateTo")]
        public string DateTo { get; set; }

        /// <summary>
        /// Written as a suppliers element with one i child per Guid; a null list omits the element.
        /// </summary>
        [XmlArray("suppliers")]
        [XmlArrayItem("i")]
        public List<Guid> Suppliers { get; set; }

    }


    #endregion

    #region Полуфабрикаты

    #region Список (коллекция)

    [Serializable]
    [XmlRoot("args")]
    public class SemiFinishedProductsListsRequestBody
    {
        [XmlElement("dateFrom")]
        public string DateFrom { get; set; }

        [XmlElement("dateTo")]
        public string DateTo { get; set; }

        /// <summary>
        /// Enum written by member name, choosing which document type the list returns.
        /// </summary>
        [XmlElement("docType")]
        public CyveVio.Запросы.Common.IncomingDocumentType DocumentType { get; set; }
    }

    [Serializable]
    public class SemiFinishedProductsListsReturnValue
    {
        /// <summary>
        /// Collects the repeated i elements of the list response.
        /// </summary>
        [XmlElement("i")]
        public List<SemiFinishedProductsListsItem> SemiFinishedProductsLists { get; set; }
    }

    [Serializable]
    public class SemiFinishedProductsListsItem
    {
        [XmlElement("documentID")]
        public Guid Id { get; set; }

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

        [XmlElement("dateModified")]
        public DateTime DateModified { get; set; }

        [XmlElement("userCreated")]
        public Guid UserCreated { get; set; }

        [XmlElement("userModified")]
        public Guid UserModified { get; set; }

        [XmlElement("comment")]
        public string Comment { get; set; }

        [XmlElement("documentSummary")]
        public string DocumentSummary { get; set; }

        /// <summary>
        /// Amount and both sums are read directly as decimals here, so a non-numeric value fails
        /// deserialization rather than a later mapping.
        /// </summary>
        [XmlElement("amount")]
        public decimal Amount { get; set; }

        [XmlElement("sumWithoutNds")]
        public decimal SumWithoutNds { get; set; }

        [XmlElement("sum")]
        public decimal Sum { get; set; }

        [XmlElement("departmentTo")]
        public Guid DepartmentTo { get; set; }

        [XmlElement("isReadyForShipment")]
        public bool IsReadyForShipment { get; set; }

        [XmlElement("isShipped")]
        public bool IsShipped { get; set; }

        [XmlElement("isReceived")]
        public bool IsReceived { get; set; }
    }

    #endregion

    #region Элемента списка (экземпляр)

    [Serializable]
    [XmlRoot("args")]
    public class SemiFinishedProductsListRequestBody
    {
        [XmlElement("id")]
        public Guid Id { get; set; }

        [XmlElement("docType")]
        public CyveVio.Запросы.Common.IncomingDocumentType DocumentType { get; set; }
    }

    [Serializable]
    public class SemiFinishedProductsListReturnValue
    {
        /// <summary>
        /// The document Guid comes from the eid attribute, not a child element.
        /// </summary>
        [XmlAttribute(AttributeName = "eid")]
        public Guid Id { get; set; }

        [XmlElement("dateIncoming")]
        public DateTime DateIncoming { get; set; }

        [XmlElement("documentNumber")]
        public string DocumentNumber { get; set; }

        [XmlElement("modifiedInfo")]
        public CyveVio.Запросы.Common.DateAndUser ModifiedInfo { get; set; }

        [XmlElement("createdInfo")]
        public CyveVio.Запросы.Common.DateAndUser CreatedInfo { get; set; }

        [XmlElement("status")]
        public string Status { get; set; }

        [XmlElement("comment")]
        public string Comment { get; set; }

        /// <summary>
        /// A wrapper element whose own i children form the item list.
        /// </summary>
        [XmlElement("items")]
        public SemiFinishedProductsListItems Items { get; set; }
    }

    [Serializable]
    public class SemiFinishedProductsListItems
    {
        [XmlElement("i")]
        public List<SemiFinishedProductsListItem> Items { get; set; }
    }

    [Serializable]
    public class SemiFinishedProductsListItem
    {
        [XmlAttribute(AttributeName = "eid")]
        public Guid Id { get; set; }

        /// <summary>
        /// Refers back to the owning document through its eid attribute.
        /// </summary>
        [XmlElement("document")]
        public Document Document { get; set; }

        [XmlElement("product")]
        public Guid ProductId { get; set; }

        [XmlElement("amount")]
        public decimal Amount { get; set; }

        [XmlElement("amountUnit")]
        public Guid AmountUnit { get; set; }

        /// <summary>
        /// Kept as raw text without parsing.
        /// </summary>
        [XmlElement("session")]
        public string Session { get; set; }
    }

    #endregion

    #endregion


    /// <summary>
    /// Minimal reference carrying only the eid attribute of a document.
    /// </summary>
    [Serializable]
    public class Document
    {
        [XmlAttribute(AttributeName = "eid")]
        public Guid Id { get; set; }
    }
}
