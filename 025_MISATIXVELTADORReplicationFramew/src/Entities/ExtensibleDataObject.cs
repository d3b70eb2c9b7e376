/*
 * Keeps unrecognized data-contract members in ExtensionData so that a DataContractSerializer round
 * trip preserves them. It also meets the IExtensibleDataObject constraint of ContractSerialize.
 */
using System.Runtime.Serialization;

namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	/// <summary>Base class for Entities types.</summary>
	[DataContract]
	public class ExtensibleDataObject : IExtensibleDataObject
	{
		private ExtensionDataObject extensionDataField;

		public ExtensionDataObject ExtensionData
		{
			get
			{
				return extensionDataField;
			}
			set
			{
				extensionDataField = value;
			}
		}
	}
}
