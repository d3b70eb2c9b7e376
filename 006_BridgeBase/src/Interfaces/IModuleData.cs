/*
 * Contract for a module's content and publishing metadata. Most properties come as get and set
 * pairs of strings. Extra values keyed by ExtraModuleData go through one string getter and setter,
 * and inheriting ICloneable requires a Clone method.
 */
using System;

namespace BridgeBase.Interfaces
{
    public interface IModuleData : ICloneable
    {
        string GetXML();
        string GetHTML();
        Array GetBinary();
        void SetBinary(Array bin);
        string GetModuleId();
        string GetLanguage();
        void SetLabel(string label);
        string GetLabel();
        void SetPublicationType(string type);
        string GetPublicationType();
        void SetModuleType(string type);
        string GetModuleType();
        DateTime GetReleaseDate();
        string GetStatus();

        /// <summary>
        /// The dealer-portal publishing flag is held as a string, not a bool.
        /// </summary>
        string GetPublishToDealernet();
        
        void SetPublishToDealernet( string value );

        /// <summary>
        /// Return the resourceObject Stylesheet
        /// </summary>
        string GetClassification();

        /// <summary>
        /// Set the resourceObject Stylesheet 
        /// </summary>
        void SetClassification( string value );

        void SetStatus(string value);
        void SetXML(string xml);
        void SetHTML(string html);
        void SetModuleId(string id);
        void SetLanguage(string lang);
        /// <summary>
        /// A release date can be set from a string or a DateTime, but GetReleaseDate always returns
        /// a DateTime.
        /// </summary>
        void SetReleaseDate(string date);
        void SetReleaseDate(DateTime date);
        string GetExtraDataAsString(ExtraModuleData extraData);
        void SetExtraDataAsString(ExtraModuleData extraData, string data);
    }
}
