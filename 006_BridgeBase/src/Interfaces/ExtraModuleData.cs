/*
 * Keys for extra values attached to a module and read or written as strings through IModuleData.
 * DataContract and EnumMember let DataContractSerializer carry each value by its member name.
 */
using System.Runtime.Serialization;
 
namespace BridgeBase.Interfaces
{
    [DataContract]
    public enum ExtraModuleData
    {
        [EnumMember]
        SpecialToolNumber,

        [EnumMember]
        ReasonForChange,

        /// <summary>
        /// SVG Linking page title type
        /// </summary>
        [EnumMember]
        SvgInfoType,

        [EnumMember]
        SvgLink,

        /// <summary>
        /// SVG Linking link type definition
        /// </summary>
        [EnumMember]
        SvgLinkType,

        [EnumMember]
        Label,

        [EnumMember]
        ModuleId
    }
}
