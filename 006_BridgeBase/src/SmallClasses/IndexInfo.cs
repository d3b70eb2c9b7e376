/*
 * Describes one data index and the modules that use it as a data contract, with an equality that
 * compares the module lists without regard to order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BridgeBase.SmallClasses
{
    /// <summary>
    /// Index and the modules that use it
    /// </summary>
    [DataContract]
    public class IndexInfo : IEquatable<IndexInfo>
    {
        /// <summary>
        /// List of the modules using the index
        /// </summary>
        [DataMember]
        public List<string> Modules;   
     
        /// <summary>
        /// Index name
        /// </summary>
        [DataMember]
        public string Index;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="index"></param>
        /// <param name="modules"></param>
        public IndexInfo(string index, List<string> modules)
        {
            this.Modules = modules;
            this.Index = index;
        }

        /// <summary>
        /// Constructor for serialization
        /// </summary>
        public IndexInfo()
        {           
        }

        /// <summary>
        /// Equal when the index names match, the lists have the same length and every module in
        /// this list appears in the other, in any order; with duplicates, [a, a] equals [a, b]. The
        /// other instance and both module lists must be non-null, because they are dereferenced
        /// directly.
        /// </summary>
        public bool Equals(IndexInfo other)
        {
            if (other.Index == this.Index && other.Modules.Count == this.Modules.Count)
            {
                foreach (string variable in this.Modules)
                {
                    if (!other.Modules.Contains(variable))
                    {
                        return false;
                    }
                }
                //if it get out it is equal.
                return true;
            }
            return false;
        }
    }
}
