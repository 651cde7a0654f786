/*
 * XML args element carrying one image Guid, serialized as imageID.
 */
using System;
using System.Xml.Serialization;

namespace CyveVio
{
    [XmlRoot(ElementName = "args")]
    public class Get_ImageArgs
    {
        [XmlElement(ElementName = "imageID")]
        public Guid Image_ID { get; set; }
    }
}
