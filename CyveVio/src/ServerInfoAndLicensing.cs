/*
 * XML data contracts for request arguments and for the server-info and licensing-state replies,
 * read and written with XmlSerializer, plus a helper that turns plain text into RTF markup. The
 * licensing types nest into one tree: the licensing-state reply holds the installed license, the
 * last response and the online state. Keyed collections come as separate lists of repeated
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CyveVio {
    /// <summary>
    /// Serializes as an &lt;args&gt; element with a single &lt;Clienttype&gt; child; a null
    /// Clienttype leaves the child out.
    /// </summary>
    [XmlRoot(ElementName = "args")]
    public class AuthorizeArgs {
        [XmlElement(ElementName = "Clienttype")]
        public string Clienttype { get; set; }
    }

    /// <summary>
    /// With no members, this serializes to an empty &lt;args/&gt; element.
    /// </summary>
    [XmlRoot("args")]
    public class EmptyArgs { }

    [XmlRoot(ElementName = "r")]
    public class Server_Info {
        [XmlElement(ElementName = "serverName")]
        public string ServerName { get; set; }
        [XmlElement(ElementName = "edition")]
        public string Edition { get; set; }
        [XmlElement(ElementName = "version")]
        public string Version { get; set; }
    }

    /// <summary>
    /// Without an XmlRoot attribute, XmlSerializer uses the class name as the root element name
    /// when this is the top-level type.
    /// </summary>
    public class LicensingStateReturnValue {
        [XmlElement("installedOnlineLicense")]
        public InstalledOnlineLicense InstalledOnlineLicense { get; set; }

        [XmlElement("licenseStatus")]
        public string LicenseStatus { get; set; }

        [XmlElement("lastResponse")]
        public LicensingLastResponse LastResponse { get; set; }

        [XmlElement("onlineState")]
        public LicensingOnlineState OnlineState { get; set; }
    }

    public class InstalledOnlineLicense {
        [XmlElement("version")]
        public int Version { get; set; }

        /// <summary>
        /// Guid and long members are parsed strictly, so malformed text in these elements makes
        /// deserialization throw.
        /// </summary>
        [XmlElement("id")]
        public Guid Id { get; set; }

        [XmlElement("hwId")]
        public string HardwareId { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("companyName")]
        public string CompanyName { get; set; }

        [XmlElement("organizationId")]
        public Guid OrganizationId { get; set; }

        [XmlElement("crmOrganizationId")]
        public long CrmOrganizationId { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        /// <summary>
        /// The date-like values are kept as raw strings, so nothing here checks or parses their
        /// format.
        /// </summary>
        [XmlElement("generated")]
        public string Generated { get; set; }

        [XmlElement("expiration")]
        public string Expiration { get; set; }

        [XmlElement("serialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement("restrictionsByModule")]
        public LicensingModuleRestrictions RestrictionsByModule { get; set; }

        [XmlElement("moduleNames")]
        public LicensingModuleNames ModuleNames { get; set; }
    }

    /// <summary>
    /// Repeated &lt;k&gt; and &lt;v&gt; children with no wrapper element fill two separate lists.
    /// Nothing here checks that the counts match, so any key-to-value pairing is by position.
    /// </summary>
    public class LicensingModuleRestrictions {
        [XmlElement("k")]
        public List<long> ModuleIds { get; set; }

        [XmlElement("v")]
        public List<LicensingRestrictionSet> Restrictions { get; set; }
    }

    public class LicensingRestrictionSet {
        [XmlElement("k")]
        public List<int> RestrictionIds { get; set; }

        [XmlElement("v")]
        public List<LicensingRestriction> Restrictions { get; set; }
    }

    /// <summary>
    /// With no members, any child content of these elements is skipped during deserialization.
    /// </summary>
    public class LicensingRestriction {
    }

    public class LicensingConnectionPeriod {
    }

    public class LicensingConnectionList {
        [XmlElement("i")]
        public List<LicensingConnectionPeriod> Items { get; set; }
    }

    /// <summary>
    /// Names pair with ModuleIds by position: keys [5, 7] and names ["A", "B"] mean module 5 is
    /// "A".
    /// </summary>
    public class LicensingModuleNames {
        [XmlElement("k")]
        public List<long> ModuleIds { get; set; }

        [XmlElement("v")]
        public List<string> Names { get; set; }
    }

    public class LicensingLastResponse {
        [XmlElement("statusCode")]
        public int StatusCode { get; set; }

        [XmlElement("statusMessage")]
        public string StatusMessage { get; set; }
    }

    public class LicensingOnlineState {
        [XmlElement("chosenHardwareId")]
        public string ChosenHardwareId { get; set; }

        [XmlElement("expirationDate")]
        public string ExpirationDate { get; set; }

        [XmlElement("lastSuccessfulCheckDate")]
        public string LastSuccessfulCheckDate { get; set; }

        [XmlElement("lastCheckDate")]
        public string LastCheckDate { get; set; }

        [XmlElement("nextCheckDate")]
        public string NextCheckDate { get; set; }
    }

    internal static class RtfTextFormatter {
        /// <summary>
        /// Lets a RichTextBox produce the RTF; a null input becomes empty text, and the control is
        /// disposed once the markup is read.
        /// </summary>
        public static string FromPlainText(string text) {
            using (var box = new RichTextBox()) {
                box.Text = text ?? string.Empty;
                return box.Rtf;
            }
        }
    }
}
