/*
 * XML request and response shapes for employee balances, salary history and the СебестоимостьKeys
 * list of store and product keys. UsersBalancesArgs is the balance request.
 * ReturnValueBalancesArgs brings back parallel k and v lists, which ResponseMappers.MapBalances
 * pairs into UsersBalance rows. ReturnValueSallary holds Sallary records whose text dates and
 * nested Specification items MapSalaries turns into merged periods.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CyveVio
{
    //UsersBalancesArgs
    #region UsersBalancesArgs

    public class UsersBalance
    {
        /// <summary>
        /// MapBalances sets this to the negated response value, so a v of 120.5 becomes -120.5.
        /// </summary>
        [XmlElement(ElementName = "dateAt")]
        public decimal Balance { get; set; }

        /// <summary>
        /// Filled by MapBalances from the k entry at the same index, parsed as a Guid.
        /// </summary>
        [XmlElement(ElementName = "account")]
        public Guid UserID { get; set; }
    }

    [XmlRoot(ElementName = "args")]
    public class UsersBalancesArgs
    {
        [XmlElement(ElementName = "dateAt")]
        public DateTime DateAt { get; set; }

        [XmlElement(ElementName = "account")]
        public Guid Account { get; set; }
    }

    /// <summary>
    /// k and v are repeated sibling elements matched by position. MapBalances rejects the response
    /// if either list is null or their counts differ.
    /// </summary>
    [XmlRoot(ElementName = "returnValue")]
    public class ReturnValueBalancesArgs
    {
        [XmlElement(ElementName = "k")]
        public List<string> K { get; set; }

        [XmlElement(ElementName = "v")]
        public List<decimal> V { get; set; }
    }

    #endregion

    //Sallary
    #region Sallary

    [XmlRoot(ElementName = "i")]
    public class Sallary
    {

        //From String
        [XmlElement(ElementName = "dateFrom")]
        public string DateFromST { get; set; }

        //To String
        [XmlElement(ElementName = "dateTo")]
        public string DateToST { get; set; }

        //From Date
        [XmlIgnore]
        public DateTime DateFrom { get; set; }
        //To Date
        [XmlIgnore]
        public DateTime DateTo { get; set; }

        /// <summary>
        /// SteadySalary, ScheduleType and Role, together with the adjusted dates, are what
        /// AddOrExtend compares when merging adjacent periods.
        /// </summary>
        [XmlElement(ElementName = "steadySalary")]
        public decimal SteadySalary { get; set; }

        [XmlElement(ElementName = "scheduleType")]
        public string ScheduleType { get; set; }

        /// <summary>
        /// Required by MapSalaries. A record without it throws InvalidOperationException.
        /// </summary>
        [XmlElement(ElementName = "specification")]
        public Specification Specification { get; set; }

        /// <summary>
        /// Not read from input records by MapSalaries. On merged output it holds
        /// Specification.MainRole or the nested item's role.
        /// </summary>
        [XmlElement(ElementName = "role")]
        public string Role { get; set; }
    }

    [XmlRoot(ElementName = "items")]
    public class SellItems
    {
        /// <summary>
        /// MapSalaries uses only the role, schedule type and salary of this nested record. Its
        /// dates come from the outer record.
        /// </summary>
        [XmlElement(ElementName = "i")]
        public Sallary I { get; set; }
    }

    [XmlRoot(ElementName = "specification")]
    public class Specification
    {
        /// <summary>
        /// May be null, in which case only the main-role entry is produced.
        /// </summary>
        [XmlElement(ElementName = "items")]
        public List<SellItems> Items { get; set; }

        [XmlElement(ElementName = "mainRole")]
        public string MainRole { get; set; }
    }

    [XmlRoot(ElementName = "returnValue")]
    public class ReturnValueSallary
    {
        [XmlElement(ElementName = "i")]
        public List<Sallary> Sallaries { get; set; }
    }

    [XmlRoot(ElementName = "args")]
    public class GetUserSallaryARGS
    {
        [XmlElement(ElementName = "user")] 
        public Guid UserID { get; set; }
    }

    #endregion


    //Себестоимость
    #region Себестоимость

    [XmlRoot(ElementName = "i")]
    public class СебестоимостьI
    {
        [XmlElement(ElementName = "store")] 
        public Guid Store { get; set; }

        [XmlElement(ElementName = "product")] 
        public Guid Product { get; set; }
        
        /// <summary>
        /// Deserialized straight to int, so a fractional or empty value fails deserialization
        /// itself.
        /// </summary>
        [XmlElement(ElementName = "amountFactor")]
        public int AmountFactor
        {
            get; set;
        }
    }

    [XmlRoot(ElementName = "keys")]
    public class СебестоимостьKeys
    {
        [XmlElement(ElementName = "i")] 
        public List<СебестоимостьI> I { get; set; }
    }

    #endregion
}
