/*
 * Converts objects that implement IExtensibleDataObject to and from DataContractSerializer XML, as
 * strings or streams. It also turns a DataTable into bytes and back. For tables, the columns and
 * rows are first copied into GhostDataTableSerializer, which is written with BinaryFormatter.
 * Reading goes through a binder that admits only that wrapper, its list types, a fixed set of
 * primitive and framework value types, and arrays of these; the wrapper then rebuilds the table.
 * Serializing picks the contract from the object's runtime type, while deserializing uses T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

namespace MISATIX.VELTADOR.ReplicationFramework.Data
{
	public static class ContractSerialize
	{

		#region Deserialize

		public static T XmlToContractObject<T>(string xml) where T : class, IExtensibleDataObject
		{

			// The string is encoded to UTF-8 and read with default quotas. The 'as T' cast gives
			// null rather than throwing if the root object is not a T.
			using (var reader = XmlDictionaryReader.CreateTextReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)), Encoding.UTF8, new XmlDictionaryReaderQuotas(), null))
			{
				var ds = new DataContractSerializer(typeof(T));
				return ds.ReadObject(reader) as T;
			}
		}

		public static string ContractObjectToXml<T>(T obj) where T : IExtensibleDataObject
		{
			// The runtime type is used, so a derived object is written under its own contract. A
			// null obj fails here.
			var ds = new DataContractSerializer(obj.GetType());
			string result;
			using (var output = new MemoryStream())
			{
				ds.WriteObject(output, obj);
				// GetBuffer can be longer than the written data, so only Length bytes are copied
				// before decoding as UTF-8.
				var buffer = new byte[output.Length];
				Array.Copy(output.GetBuffer(), buffer, buffer.Length);
				result = Encoding.UTF8.GetString(buffer);
			}
			return result;
		}

		public static MemoryStream ContractObjectToStream<T>(T obj) where T : class, IExtensibleDataObject
		{
			var objSerializer = new DataContractSerializer(obj.GetType());
			var result = new MemoryStream();
			objSerializer.WriteObject(result, obj);
			// The stream is rewound so the caller reads from the start. The caller owns and
			// disposes it.
			result.Seek(0, SeekOrigin.Begin);
			return result;
		}

		public static T StreamToContractObject<T>(Stream stream) where T : IExtensibleDataObject
		{

			// The passed stream is read from its current position, and neither it nor the reader
			// is disposed here.
			XmlReader reader = XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
			var objSerializer = new DataContractSerializer(typeof(T));
			var result = (T)objSerializer.ReadObject(reader);


			return result;
		}





		#endregion



		#region DataTable binary serialize

		public static DataTable BinToDataTable(byte[] data)
		{
			var ms = new MemoryStream(data);

			// The binder limits which types the formatter may create while reading.
			var formatter = new BinaryFormatter { Binder = new GhostDataTableBinder() };
			var gdt = (GhostDataTableSerializer)formatter.Deserialize(ms);

			return gdt.Save();
		}

		public static byte[] DataTableToBin(DataTable data)
		{
			var formatter = new BinaryFormatter();
			var gdt = new GhostDataTableSerializer();
			gdt.Load(data);

			var ms = new MemoryStream();
			formatter.Serialize(ms, gdt);

			// The bytes are copied to an exact-length array for the same reason as in
			// ContractObjectToXml.
			var result = new byte[ms.Length];
			Array.Copy(ms.GetBuffer(), result, result.Length);
			return result;
		}

		private sealed class GhostDataTableBinder : SerializationBinder
		{
			private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
			{
				typeof(GhostDataTableSerializer), typeof(List<string>), typeof(ArrayList), typeof(object),
				typeof(string), typeof(bool), typeof(byte), typeof(sbyte), typeof(char),
				typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong),
				typeof(float), typeof(double), typeof(decimal), typeof(DateTime), typeof(DateTimeOffset),
				typeof(TimeSpan), typeof(Guid), typeof(DBNull)
			};

			public override Type BindToType(string assemblyName, string typeName)
			{
				// The name is resolved together with its assembly. A name that can't be resolved
				// gives null and is rejected below. UnitySerializationHolder from the core library
				// passes directly, because the formatter uses it to carry values such as DBNull.
				var type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
				if (type != null && type.FullName == "System.UnitySerializationHolder" && type.Assembly == typeof(object).Assembly)
				{
					return type;
				}
				// Array types are unwrapped to their element type, so object[] row arrays pass
				// whenever their element type is allowed.
				var elementType = type;
				while (elementType != null && elementType.IsArray)
				{
					elementType = elementType.GetElementType();
				}
				if (elementType == null || !AllowedTypes.Contains(elementType))
				{
					throw new SerializationException(string.Format("Type not allowed: {0}", typeName));
				}
				return type;
			}
		}
		#endregion
	}
}
