/*
 * Holds one module's content and metadata as serializable public fields with getter and setter
 * pairs. SetMetaDataForModule reads ishfield values from a metadata node into those fields. It
 * then copies that ishfields block into the module's XML, giving each field a title attribute.
 * Clone builds an independent copy, and Equals compares a subset of the fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using BridgeBase.Interfaces;
using BridgeBase.SmallClasses;
using System.Runtime.Serialization;

namespace BridgeBase.SmallClasses
{
	[DataContract]
	[SuppressMessage("Microsoft.Design", "CA1062", Justification = "Should keep data members [in] case need to export to XMl to cut down source changes")]
	public class ModuleData : IModuleData, ICloneable, IEquatable<ModuleData>
	{
		[DataMember]
		public string ModuleID;
		[DataMember]
		public string HTML;
		[DataMember]
		public string XML;
		/// <summary>
		/// Not a DataMember, so data-contract serialization leaves the binary content out.
		/// </summary>
		private Array _binaryData;

		[DataMember]
		public DateTime ReleaseDate;
		[DataMember]
		public string Language;
		[DataMember]
		public string Label;
		[DataMember]
		public string PublicationType;
		[DataMember]
		public string ModuleType;
		[DataMember]
		public string Status;
		[DataMember]
		public string PublishToDealernet;
		[DataMember]
		public string Classification;
		/// <summary>
		/// Holds extra data for a module.
		/// </summary>
		[DataMember]
		public Dictionary<ExtraModuleData, string> Extra;
		/// <summary>
		/// Not serialized; it is the culture used to parse release-date strings, and Clone passes
		/// the same instance on.
		/// </summary>
		public CultureInfo CMSCulture;

		

		public string GetXML()
		{
			return XML;
		}

		public void SetXML(string xml)
		{
			XML = xml;
		}

		public Array GetBinary()
		{
			return _binaryData;
		}

		public void SetBinary(Array bin)
		{
			_binaryData = bin;
		}

		#region very boring setters and getters
		public string GetHTML()
		{
			return HTML;
		}
		public void SetHTML(string html)
		{
			HTML = html;
		}

		public string GetModuleId()
		{
			return ModuleID;
		}

		public void SetModuleId(string id)
		{
			ModuleID = id;
		}

		public DateTime GetReleaseDate()
		{
			return ReleaseDate;
		}

		public string GetStatus()
		{
			return Status;
		}

		public string GetPublishToDealernet()
		{
			return PublishToDealernet;
		}

		public void SetPublishToDealernet(string value)
		{
			PublishToDealernet = value;
		}

		public string GetClassification()
		{
			return Classification;
		}

		public void SetClassification(string value)
		{
			Classification = value;
		}
		public void SetStatus(string value)
		{
			Status = value;
		}
		public void SetReleaseDate(DateTime date)
		{
			ReleaseDate = date;
		}

		/// <summary>
		/// Parses with CMSCulture. A null or empty string falls back to DateTime.Now. A string the
		/// culture cannot parse also falls back to DateTime.Now, after its exception is written to
		/// Trace.
		/// </summary>
		public void SetReleaseDate(string date)
		{
			try
			{
				if (!String.IsNullOrEmpty(date))
				{
					ReleaseDate = Convert.ToDateTime(date, CMSCulture);
					return;
				}
			}
			catch (Exception e)
			{
				string msg = e.Message;
				Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "SetReleaseDate(): ### Exception Monitoring ### Exception catched. Exception type: {0}. Exception message: {1}, Stacktrace: {2}.", e.GetType(), msg, e.StackTrace));
			}

			ReleaseDate = DateTime.Now;
		}

		public Dictionary<ExtraModuleData, string> GetExtraData()
		{
			return Extra;
		}

		public void SetExtraData(Dictionary<ExtraModuleData, string> extra)
		{
			Extra = extra;
		}

		/// <summary>
		/// Returns an empty string, never null, when there is no Extra dictionary or the key is
		/// absent; a stored null is returned as null.
		/// </summary>
		public string GetExtraDataAsString(ExtraModuleData extraData)
		{
			if (Extra == null)
			{
				return "";
			}
			else
			{
				if (!Extra.ContainsKey(extraData))
				{
					return "";
				}
			}
			return Extra[extraData];
		}
		/// <summary>
		/// Creates the dictionary on first use; setting an existing key overwrites its value.
		/// </summary>
		public void SetExtraDataAsString(ExtraModuleData extraData, string data)
		{
			if (Extra == null)
			{
				Extra = new Dictionary<ExtraModuleData, string>();
			}
			Extra[extraData] = data;
		}
		public void SetLanguage(string lang)
		{
			Language = lang;
		}

		public string GetLanguage()
		{
			return Language;
		}

		public void SetLabel(string label)
		{
			Label = label;
		}

		public string GetLabel()
		{
			return Label;
		}

		public void SetPublicationType(string type)
		{
			PublicationType = type;
		}

		public string GetPublicationType()
		{
			return PublicationType;
		}

		public void SetModuleType(string type)
		{
			ModuleType = type;
		}

		public string GetModuleType()
		{
			return ModuleType;
		}
		#endregion

		/// <summary>
		/// String fields start empty rather than null, which the Length checks in
		/// _AddTitleToMetadata and the string copies in Clone rely on. ReleaseDate starts at
		/// DateTime.MinValue and Extra stays null until an entry is set.
		/// </summary>
		public ModuleData(CultureInfo cmsCulture)
		{
			ReleaseDate = new DateTime();
			XML = "";
			HTML = "";
			ModuleID = "";
			Language = "";
			Label = "";
			PublicationType = "";
			ModuleType = "";
			Status = "";
			PublishToDealernet = "";
			Classification = "";
			Extra = null;
			CMSCulture = cmsCulture;
		}

		/// <summary>
		/// The XML must already be set and HTML still empty for the final title step to act.
		/// Without XML it does nothing, and once HTML is set it throws.
		/// </summary>
		public void SetMetaDataForModule(XmlNode node)
		{
			SetLabel(_GetMetaData(node, "FLANGUAGETITLE").TrimStart());
			SetPublicationType(_GetMetaData(node, "FPUBLICATIONTYPE"));
			SetModuleType(_GetMetaData(node, "FMODULETYPE"));
			SetLanguage(_GetMetaData(node, "DOC-LANGUAGE"));
			SetReleaseDate(_GetMetaData(node, "FRELEASEDATE"));
			SetPublishToDealernet(_GetMetaData(node, "FPUBLISHTODEALERNET"));
			SetClassification(_GetMetaData(node, "FCLASSIFICATION"));
			SetStatus(_GetMetaData(node, "FSTATUS"));
			_AddTitleToMetadata(node);
		}

		private string _GetMetaData(XmlNode node, string meta)
		{
			// Reads the text of the ishfield named meta under the node's own ishfields child.
			return XMLWrapper.GetSafeSingleNodeText(node, "./ishfields/ishfield[@name='" + meta + "']");
		}

		/// <summary>
		/// Copies the node's ishfields element into the module XML as the root's first child, then
		/// gives each ishfield under the root a title attribute. Known field names get a fixed
		/// placeholder token; for example FCABINTYPE gets "[--lang_data_html=#RAP_0343#--]", while
		/// an unlisted name such as FFOO gets "FFOO" itself.
		/// </summary>
		private void _AddTitleToMetadata(XmlNode node)
		{
			// Nothing to merge into, so the metadata setters above still take effect.
			if (XML.Length == 0)
				return;
			// Titles must be added before the XML is transformed, so existing HTML means this step
			// is too late.
			if (HTML.Length != 0)
			{
				throw new CMSException("ModuleData.AddTitleToMetadata: Adding titles to module that has already been XSLlled!");
			}
			XmlNode metadataNode = node.SelectSingleNode("ishfields");
			if (metadataNode == null)
			{
				throw new CMSException(
					"ModuleData.AddTitleToMetadata: No ishfields in the XML!");
			}
			XmlDocument xmlDoc = XMLWrapper.GetDOMDocument(GetXML());

			XmlNode newNode = xmlDoc.ImportNode(metadataNode, true);
			if (xmlDoc.DocumentElement != null)
				xmlDoc.DocumentElement.InsertBefore(newNode, xmlDoc.DocumentElement.FirstChild);

			// Matches every ishfield under the root's ishfields children, both the inserted copy
			// and any ishfields the XML already held.
			XmlNodeList metadataNodeList = xmlDoc.SelectNodes("/*/ishfields/ishfield");
			string titleContent;
			if (metadataNodeList != null)
				foreach (XmlNode metadata in metadataNodeList)
				{
					titleContent = null;

					if (metadata.Attributes != null)
					{
						string name = metadata.Attributes.GetNamedItem("name").InnerText;
						switch (name)
						{
							case "FVEHICLESERIES":
								titleContent = "[--lang_data_html=#RAP_0337#--]";
								break;
							case "FVEHICLETYPE":
								titleContent = "[--lang_data_html=#RAP_0338#--]";
								break;
							case "FENGINETYPE":
								titleContent = "[--lang_data_html=#RAP_0339#--]";
								break;
							case "FENGINEPOWER":
								titleContent = "[--lang_data_html=#RAP_0340#--]";
								break;
							case "FAXLETYPEFRONTAXLE":
								titleContent = "[--lang_data_html=#RAP_0341#--]";
								break;
							case "FAXLETYPEREARAXLE":
								titleContent = "[--lang_data_html=#RAP_0342#--]";
								break;
							case "FCABINTYPE":
								titleContent = "[--lang_data_html=#RAP_0343#--]";
								break;
							case "FGEARBOXTYPE":
								titleContent = "[--lang_data_html=#RAP_0344#--]";
								break;
							case "FDIFFERENTIALTYPE":
								titleContent = "[--lang_data_html=#RAP_0345#--]";
								break;
							case "FFUELTANKVOLUME":
								titleContent = "[--lang_data_html=#RAP_0346#--]";
								break;
							case "FLHDRHD":
								titleContent = "[--lang_data_html=#RAP_0347#--]";
								break;
							case "FWHEELBASE":
								titleContent = "[--lang_data_html=#RAP_0348#--]";
								break;
							case "FRETARDERTYPE":
								titleContent = "[--lang_data_html=#RAP_0349#--]";
								break;
							case "FPTOTYPE":
								titleContent = "[--lang_data_html=#RAP_0350#--]";
								break;
							case "FAIRCONDITIONING":
								titleContent = "[--lang_data_html=#RAP_0351#--]";
								break;
							case "FSYSTEM":
								titleContent = "[--lang_data_html=#RAP_0352#--]";
								break;
							case "FMINAMBIENTTEMP":
								titleContent = "[--lang_data_html=#RAP_0353#--]";
								break;
							case "FSPECDATEFROM":
								titleContent = "[--lang_data_html=#RAP_0379#--]";
								break;
							case "FSPECDATETO":
								titleContent = "[--lang_data_html=#RAP_0380#--]";
								break;
							default:
								titleContent = name;
								break;
						}
					}
					XmlAttribute titleAttribute = xmlDoc.CreateAttribute("title");
					titleAttribute.Value = titleContent;
					// XmlAttributeCollection.Append replaces an existing attribute of the same
					// name, so a field that already has a title gets the new one.
					if (metadata.Attributes != null)
						metadata.Attributes.Append(titleAttribute);
				}

			// The edited document is serialized back, so later GetXML calls see the inserted
			// metadata and titles.
			SetXML(xmlDoc.OuterXml);
		}

		
		/// <summary>
		/// Exact, case-sensitive comparison with "Released".
		/// </summary>
		public bool IsReleasedForServiceRapido()
		{
		    return Status == @"Released";
		}

		/// <summary>
		/// Produces a copy that shares no collections with the source. Extra gets a new dictionary
		/// with the same keys, null values kept as null. The binary array is copied with
		/// Array.Clone, a shallow element copy.
		/// </summary>
		public object Clone()
		{
			ModuleData v = new ModuleData(CMSCulture);

			v.SetModuleId((ModuleID.Clone() as string));
			v.SetHTML((HTML.Clone() as string));
			v.SetXML((XML.Clone() as string));
			v.SetReleaseDate(ReleaseDate);
			v.SetLanguage(Language.Clone() as string);
			v.SetLabel(Label.Clone() as string);
			v.SetPublicationType(PublicationType.Clone() as string);
			v.SetModuleType(ModuleType.Clone() as string);
			v.SetStatus(Status.Clone() as string);
			v.SetPublishToDealernet(PublishToDealernet.Clone() as string);
			v.SetClassification(Classification.Clone() as string);

			if (Extra != null)
			{
			    string value;
			    foreach (KeyValuePair<ExtraModuleData, string> entry in Extra)
				{
					value = entry.Value;
					if (value == null)
					{
						v.SetExtraDataAsString(entry.Key, null);
					}
					else
					{
						v.SetExtraDataAsString(entry.Key, (value.Clone() as string));
					}
				}
			}
			if (_binaryData == null)
			{
				v.SetBinary(null);
			}
			else
			{
				v.SetBinary(_binaryData.Clone() as Array);
			}

			return v;
		}

		/// <summary>
		/// Only ID, type, language, publication type, label, HTML and classification count. XML,
		/// status, release date, publish flag, Extra and binary data are ignored.
		/// </summary>
		public bool Equals(ModuleData other)
		{
			return other.ModuleID == ModuleID
				   && other.ModuleType == ModuleType
				   && other.Language == Language
				   && other.PublicationType == PublicationType
				   && other.Label == Label
				   && other.HTML == HTML
				   && other.Classification == Classification;
		}
	}
}
