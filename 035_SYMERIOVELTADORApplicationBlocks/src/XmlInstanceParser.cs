/*
 * Reads an XML configuration, validated against an XSD embedded in the assembly, into a dictionary
 * of Instance descriptions keyed by each top-level object's id. Object elements map to constructor
 * calls whose args are parsed recursively. A scalar arg becomes an Instance that names an
 * XmlConvert method or a private helper together with the element's text, so Instancing later
 * produces the value by calling that static method on the string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace SYMERIO.VELTADOR.ApplicationBlocks.DependencyInjection {
	public static class XmlInstanceParser {
		/// <summary>
		/// Reached by reflection through Instancing, which also searches non-public static methods
		/// taking one string; it yields null for the null value element.
		/// </summary>
		private static object ParseNull(string value) { return null; }
		/// <summary>
		/// Lets string arguments take the same parse-method path as the other scalars, returning
		/// the text unchanged.
		/// </summary>
		private static object ParseString(string value) { return value; }

		/// <summary>
		/// Maps C# keyword aliases, with a trailing ? for nullables, to names Type.GetType
		/// resolves: "int?" becomes "System.Nullable`1[System.Int32]". "dateTime" follows the XML
		/// spelling. Unknown names pass through unchanged, so full type names also work.
		/// </summary>
		private static string TranslateType(string type) {
			if( "bool" == type ) { return "System.Boolean"; }
			if( "bool?" == type ) { return "System.Nullable`1[System.Boolean]"; }
			if( "byte" == type ) { return "System.Byte"; }
			if( "byte?" == type ) { return "System.Nullable`1[System.Byte]"; }
			if( "sbyte" == type ) { return "System.SByte"; }
			if( "sbyte?" == type ) { return "System.Nullable`1[System.SByte]"; }
			if( "char" == type ) { return "System.Char"; }
			if( "char?" == type ) { return "System.Nullable`1[System.Char]"; }
			if( "decimal" == type ) { return "System.Decimal"; }
			if( "decimal?" == type ) { return "System.Nullable`1[System.Decimal]"; }
			if( "double" == type ) { return "System.Double"; }
			if( "double?" == type ) { return "System.Nullable`1[System.Double]"; }
			if( "float" == type ) { return "System.Single"; }
			if( "float?" == type ) { return "System.Nullable`1[System.Single]"; }
			if( "int" == type ) { return "System.Int32"; }
			if( "int?" == type ) { return "System.Nullable`1[System.Int32]"; }
			if( "uint" == type ) { return "System.UInt32"; }
			if( "uint?" == type ) { return "System.Nullable`1[System.UInt32]"; }
			if( "long" == type ) { return "System.Int64"; }
			if( "long?" == type ) { return "System.Nullable`1[System.Int64]"; }
			if( "ulong" == type ) { return "System.UInt64"; }
			if( "ulong?" == type ) { return "System.Nullable`1[System.UInt64]"; }
			if( "object" == type ) { return "System.Object"; }
			if( "short" == type ) { return "System.Int16"; }
			if( "short?" == type ) { return "System.Nullable`1[System.Int16]"; }
			if( "ushort" == type ) { return "System.UInt16"; }
			if( "ushort?" == type ) { return "System.Nullable`1[System.UInt16]"; }
			if( "string" == type ) { return "System.String"; }
			if( "dateTime" == type ) { return "System.DateTime"; }
			if( "dateTime?" == type ) { return "System.Nullable`1[System.DateTime]"; }

			return type;
		}

		/// <summary>
		/// The value element's name alone picks the converter, while the arg's separately
		/// translated type attribute is what selects the constructor overload.
		/// </summary>
		private static void ParseArgValue(XmlNode valueNode, XmlNamespaceManager nsm, Instance instance) {
			if( valueNode.Name == "null" ) {
				// An assembly-qualified name lets Type.GetType find this class from any calling
				// assembly.
				instance.ParseClass = typeof ( XmlInstanceParser ).AssemblyQualifiedName;
				instance.ParseMethod = "ParseNull";
				instance.Value = null;
			} else if( valueNode.Name == "bool" ) {
				// XmlConvert parses XML Schema lexical forms independent of culture, so bool
				// accepts "true", "false", "1" or "0".
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToBoolean";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "byte" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToByte";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "sbyte" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToSByte";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "char" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToChar";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "decimal" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToDecimal";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "double" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToDouble";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "float" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToSingle";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "int" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToInt32";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "uint" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToUInt32";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "long" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToInt64";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "ulong" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToUInt64";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "short" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToInt16";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "ushort" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToUInt16";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "string" ) {
				instance.ParseClass = typeof ( XmlInstanceParser ).AssemblyQualifiedName;
				instance.ParseMethod = "ParseString";
				instance.Value = valueNode.InnerText;
			} else if( valueNode.Name == "dateTime" ) {
				instance.ParseClass = typeof ( System.Xml.XmlConvert ).AssemblyQualifiedName;
				instance.ParseMethod = "ToDateTime";
				instance.Value = valueNode.InnerText;
			} else {
				// Any other element name aborts the whole parse with ArgumentException.
				throw new ArgumentException("Unknown value type.");
			}
		}

		private static Instance ParseArg(XmlNode argNode, XmlNamespaceManager nsm) {
			Instance instance;
			// The first child decides the kind of arg: a nested object element recurses into
			// ParseObject, and anything else is treated as a scalar value.
			XmlNode argInstanceNode = argNode.ChildNodes[0];

			if( argInstanceNode.Name == "object" ) {
				// A nested object's type attribute is not passed through TranslateType, so it must
				// be a name Type.GetType resolves; only scalar args get alias translation.
				instance = ParseObject(argInstanceNode, nsm);
			} else {
				instance = new Instance();
				instance.Type = TranslateType(argNode.Attributes["type"].Value);
				ParseArgValue(argNode.ChildNodes[0], nsm, instance);
			}

			return instance;
		}

		private static Instance ParseObject(XmlNode objNode, XmlNamespaceManager nsm) {
			Instance instance = new Instance();
			instance.Type = objNode.Attributes["type"].Value;
			// Args are taken in document order, which becomes the constructor parameter order; an
			// object with no constructor element gets no parameters and uses the parameterless
			// constructor.
			XmlNodeList argNodes = objNode.SelectNodes("di:constructor/di:arg", nsm);

			foreach( XmlElement argNode in argNodes ) {
				instance.Parameters.Add(ParseArg(argNode, nsm));
			}

			return instance;
		}

		public static Dictionary<string, Instance> Parse(Stream configStream) {
			// The resource name is resolved relative to this class's namespace, so the XSD must be
			// embedded under that namespace prefix.
			XmlSchema schema = XmlSchema.Read(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof ( XmlInstanceParser ), "DependencyInjection.xsd"), null);
			XmlDocument doc;
			XmlReaderSettings readerSettings = new XmlReaderSettings();

			readerSettings.Schemas.Add(schema);
			// No ValidationEventHandler is set, so an invalid document throws
			// XmlSchemaValidationException from doc.Load.
			readerSettings.ValidationType = ValidationType.Schema;

			// Disposing the reader leaves configStream open, since XmlReader.Create does not close
			// its input by default; the caller still owns the stream.
			using( XmlReader reader = XmlReader.Create(configStream, readerSettings) ) {
				doc = new XmlDocument();
				doc.Load(reader);
			}

			XmlNamespaceManager nsm = new XmlNamespaceManager(doc.NameTable);
			// XPath needs an explicit prefix for the schema's target namespace, because unprefixed
			// names in SelectNodes match only the empty namespace.
			nsm.AddNamespace("di", schema.TargetNamespace);

			Dictionary<string, Instance> instances = new Dictionary<string, Instance>();
			// Only direct object children of the root get ids and entries; nested objects are
			// reached through their args.
			XmlNodeList objNodes = doc.DocumentElement.SelectNodes("di:object", nsm);

			foreach( XmlElement objNode in objNodes ) {
				// A repeated id makes Dictionary.Add throw ArgumentException.
				instances.Add(objNode.Attributes["id"].Value, ParseObject(objNode, nsm));
			}

			return instances;
		}
	}
}
