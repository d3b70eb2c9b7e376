/*
 * Holds a module id, a component group and a parts class as three strings that data contract
 * serialization picks up, with getters, setters and a copy via Clone. Equality is by value over
 * all three strings, and the hash is built from the same three strings, so equal instances hash
 * alike and can act as dictionary keys. The two-argument Equals and the one-argument GetHashCode
 * apply the same rules to objects passed in, and the latter hands off to the instance hash.
 */
using System;
using System.Runtime.Serialization;

namespace BridgeBase.SmallClasses
{
    /// <summary>
    /// Technical data class that stores the component group, the parts class and the module ID
    /// </summary>
    [DataContractAttribute]
    public class TechnicalData : Interfaces.ITechnicalData, ICloneable
    {
        /// <summary>
        /// module id
        /// </summary>
        [DataMemberAttribute]
        string _moduleId;
        /// <summary>
        /// component group 
        /// </summary>
        [DataMemberAttribute]
        string _componentGroup;
        /// <summary>
        /// parts class
        /// </summary>
        [DataMemberAttribute]
        string _partsClass;
        /// <summary>
        /// Default Ctor
        /// </summary>
        public TechnicalData()
        {
            // Fields start empty rather than null, so Clone, Equals and GetHashCode can call
            // methods on them without a null check.
            _moduleId = string.Empty;
            _componentGroup = string.Empty;
            _partsClass = string.Empty;
        }

        /// <summary>
        /// Arguments are stored as given; a null here makes Clone and this instance's Equals throw
        /// on that field, and makes GetHashCode return 0.
        /// </summary>
        public TechnicalData(string id, string componentGroup, string partsClass)
        {
            _moduleId       = id;
            _componentGroup = componentGroup;
            _partsClass     = partsClass;
        }

        public string GetModuleId()
        {
            return _moduleId;
        }

        public string GetComponentGroup()
        {
            return _componentGroup;
        }

        public string GetPartsClass()
        {
            return _partsClass;
        }

        public void SetModuleId(string id)
        {
            _moduleId = id;
        }

        public void SetComponentGroup(string cmp)
        {
            _componentGroup = cmp;
        }

        public void SetPartsClass(string pcl)
        {
            _partsClass = pcl;
        }

        public object Clone()
        {
            // Each field is copied into a fresh instance through its setter, so a later setter
            // call on either object leaves the other unchanged.
            var clone = new TechnicalData();

            clone.SetComponentGroup(_componentGroup.Clone() as string);
            clone.SetModuleId(_moduleId.Clone() as string);
            clone.SetPartsClass(_partsClass.Clone() as string);

            return clone;
        }
        /// <summary>
        /// // (Need for the dictionary)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Exact runtime types are compared, so a subclass instance is never equal to a
            // TechnicalData, even with the same three strings.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            TechnicalData o = (TechnicalData)obj;
            return (_moduleId.Equals(o.GetModuleId()) && _componentGroup.Equals(o.GetComponentGroup()) && _partsClass.Equals(o.GetPartsClass()));
        }
        /// <summary>
        /// // (Need for the dictionary)
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            if (_moduleId != null && _moduleId != null && _componentGroup != null && _partsClass != null)
            {
                // XOR ignores order, so swapping the component group and parts class values gives
                // the same hash; Equals still tells the two apart.
                return (_moduleId.GetHashCode() ^ _partsClass.GetHashCode() ^ _componentGroup.GetHashCode());
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// x must not be null; if both arguments share a type other than TechnicalData, the casts
        /// below throw.
        /// </summary>
        public bool Equals(object x, object obj)
        {
            if (obj == null || x.GetType() != obj.GetType())
            {
                return false;
            }
            TechnicalData td1 = (TechnicalData)obj;
            TechnicalData td2 = (TechnicalData)x;
            return (td2._moduleId.Equals(td1.GetModuleId()) && td2._componentGroup.Equals(td1.GetComponentGroup()) && td2._partsClass.Equals(td1.GetPartsClass()));
        }

        public int GetHashCode(object obj)
        {

            // A non-TechnicalData argument makes this cast throw.
            TechnicalData td = (TechnicalData)obj;
            return td.GetHashCode();
        }
    }
}
