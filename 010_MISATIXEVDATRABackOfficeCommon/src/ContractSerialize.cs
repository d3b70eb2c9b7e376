using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Text;


namespace MISATIX.EVDATRA.BackOffice.Common
{
    public static class ContractSerialize
    {
        public static T XmlToContractObject<T>(string xml) where T : class, IExtensibleDataObject
        {
            using (XmlDictionaryReader oReader = XmlDictionaryReader.CreateTextReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)), System.Text.Encoding.UTF8, new XmlDictionaryReaderQuotas(), null))
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                return (serializer.ReadObject(oReader) as T);
            }
        }

        public static string ContractObjectToXml<T>(T obj) where T : IExtensibleDataObject
        {
            string strXml;
            DataContractSerializer serializer = new DataContractSerializer(obj.GetType());
            using (MemoryStream memoryStream = new MemoryStream())
            {
                serializer.WriteObject(memoryStream, obj);
                byte[] buffer = new byte[memoryStream.Length];
                Array.Copy(memoryStream.GetBuffer(), buffer, buffer.Length);
                strXml = Encoding.UTF8.GetString(buffer);
            }
            return strXml;
        }

        public static MemoryStream ContractObjectToStream<T>(T obj) where T : class, IExtensibleDataObject
        {
            DataContractSerializer serializer = new DataContractSerializer(obj.GetType());
            MemoryStream memoryStream = new MemoryStream();
            serializer.WriteObject(memoryStream, obj);
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        public static T StreamToContractObject<T>(Stream stream) where T : class, IExtensibleDataObject
        {
            XmlDictionaryReader oReader = XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            T obj = (T)serializer.ReadObject(oReader);

            return obj;
        }

    }
}
