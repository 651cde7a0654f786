/*
 * Serializes an args element wrapping one imageDto, which holds an image Guid, the encoded image
 * as text and a source string.
 */
using System;
using System.Xml.Serialization;

namespace CyveVio
{
    [XmlRoot(ElementName = "args")]
    public class Save_ImageArgs
    {
        [XmlElement(ElementName = "imageDto")]
        public ImageDto imageDto { get; set; }
    }

    [XmlRoot("imageDto")]
    public class ImageDto
    {
        [XmlElement("imageId")]
        public Guid imageId { get; set; }

        [XmlElement("encodedImage")]
        public string encodedImage { get; set; }

        [XmlElement("source")]
        public string source { get; set; }
    }
}
