/*
 * Message header identifying one request by a required TrackingId and optional client details. Its
 * Name and Namespace constants are used both to add it on the client and to find it among incoming
 * headers.
 */
using System;
using System.Runtime.Serialization;

namespace ServicePlatform.Channels
{
  [DataContract(Namespace = Namespace, Name = Name)]
  public class TrackingHeader : IExtensibleDataObject
  {
    public const string Namespace = "SYMERIO.VELTADOR.ServicePlatform.Data";
    public const string Name = "Tracking";

    [DataMember(IsRequired = true)]
    public Guid TrackingId { get; set; }

    [DataMember()]
    public ClientTrackingInformation Client { get; set; }

    public ExtensionDataObject ExtensionData { get; set; }
  }
}
