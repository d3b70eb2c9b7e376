/*
 * Tree node holding display text, a data string, a type name and an untyped list of child nodes.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace BridgeBase.SmallClasses
{
    [DataContract]
    public class ServiceTreeNode
    {
        public IList Nodes { get; set; }
        public String Text { get; set; }
        public String NodeData { get; set; }
        public string Type { get; set; }
    }
}
