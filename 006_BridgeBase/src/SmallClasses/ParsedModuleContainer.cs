/*
 * Pairs an XML node with the parser clone whose condition the node passed.
 */
using System.Xml;
using BridgeBase.Parser;

namespace BridgeBase.SmallClasses
{
    public class ParsedModuleContainer
    {
        public XmlNode XmlNode { get; set; }
        public ParserWrapper2 ParserWrapper { get; set; }
    }
}
