/*
 * Message header carrying the reply address as an absolute URI string and an endpoint name.
 * ReplyAddress is required when deserializing, and unknown members are kept in ExtensionData.
 */
using System.Runtime.Serialization;

namespace ServicePlatform.Channels
{
  [DataContract(Namespace = Namespace, Name = Name)]
  public class ReplyToHeader : IExtensibleDataObject
  {
    public const string Namespace = "SYMERIO.VELTADOR.ServicePlatform.Data";
    public const string Name = "ReplyTo";

    [DataMember(IsRequired = true)]
    public string ReplyAddress { get; set; }

    [DataMember()]
    public string EndpointName { get; set; }

    public ExtensionDataObject ExtensionData { get; set; }
  }
}
