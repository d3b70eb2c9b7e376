/*
 * Data contract describing the calling client; it travels as the Client member of TrackingHeader
 * on outgoing requests, and any of its strings may be null.
 */
using System.Runtime.Serialization;

namespace ServicePlatform.Channels
{
  [DataContract(Namespace = "SYMERIO.VELTADOR.ServicePlatform.Data")]
  public class ClientTrackingInformation
  {
    [DataMember]
    public string ClientMachineName { get; set; }

    [DataMember]
    public string ClientProcessName { get; set; }

    [DataMember]
    public string ClientSubProcessName { get; set; }

    [DataMember]
    public string ClientName { get; set; }
  }
}
