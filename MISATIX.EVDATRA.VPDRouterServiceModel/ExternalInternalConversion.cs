using System.Runtime.Serialization;
using System.Xml;

namespace MISATIX.EVDATRA.VPDRouterServiceModel
{
    /// <summary>
    /// Converts the router's XML payloads to the typed requests of a service and its typed responses back to XML,
    /// by data contract serialization.
    /// </summary>
    public static class ExternalInternalConversion
    {
        public static T ConvertExternalRequestToInternalRequest<T>(XmlAny request)
        {
            using (var reader = new XmlNodeReader(request.Any))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }

        public static XmlAny ConvertInternalResponseToExternalResponse<T>(T response)
        {
            var document = new XmlDocument();
            using (var writer = document.CreateNavigator().AppendChild())
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, response);
            }

            return new XmlAny(document.DocumentElement);
        }
    }
}
