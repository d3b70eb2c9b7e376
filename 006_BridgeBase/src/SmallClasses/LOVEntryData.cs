/*
 * Serializable LOV entry pairing a display label with its description, as LOVInfo fills it from
 * each value's label and description elements.
 */
using System.Runtime.Serialization;

namespace BridgeBase.SmallClasses
{
    [DataContract]
    public class LOVEntryData
	{
		[DataMember]
        public string Value;
		[DataMember]
		public string Description;

        public LOVEntryData() { }

		public LOVEntryData(string value, string description)
        {
            Value = value;
            Description = description;
        }
    }
}
