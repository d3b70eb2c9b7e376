using System.Xml;

namespace MISATIX.EVDATRA.VPDRouterServiceModel
{
    /// <summary>
    /// Holds an XML payload of any shape.
    /// </summary>
    public class XmlAny
    {
        public XmlAny()
        {
        }

        public XmlAny(XmlElement any)
        {
            Any = any;
        }

        public XmlElement Any { get; set; }
    }
}
