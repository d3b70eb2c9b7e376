/*
 * Declares what a bridge implementation must provide: login state, value lists, module lookups by
 * language and by query or applicability data, recently changed modules, technical data and
 * culture. Multi-module HTML retrieval spans three calls: RequestModulesAsHTML returns a Guid,
 * which GetModuleCountForRequest and GetResultForRequest then take. SetConfiguration receives a
 * dictionary whose keys can include the three option constants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BridgeBase.SmallClasses;

namespace BridgeBase.Interfaces
{
	public abstract class AbstractBridgeBase
	{
		public const String DynamicOptionAuthorFlag = "author";
		public const String DynamicOptionIgnoreUnusedConditions = "IgnoreUnusedConditions";
		public const String DynamicOptionShowSeeConditions = "ShowSeeConditions";

		/// <summary>
		/// Plain auto-properties with no checks; both start at zero.
		/// </summary>
		public int ApplicationCounter { get; set; } 
		public int CurrentReference { get; set; } 

		public abstract String Login();
		public abstract Boolean IsLoggedIn();
		public abstract LOVInfo GetLOVValues();

		/// <summary>
		/// Query data is passed as an untyped IDictionary, so each implementation sets the key and
		/// value types.
		/// </summary>
		public abstract List<ModuleData> GetSpecialTools(String language, IDictionary queryData);
		public abstract List<ModuleData> GetSpecialToolsOnlyForVehicleSeries(String language, IDictionary queryData, IDictionary uniqueQueryData);
		public abstract List<ModuleData> GetSpecialToolsByField(String language, String fieldName, String fieldValue);
		public abstract Dictionary<string, List<string>> GetSpecialToolsQueryData();

		public abstract void SetConfiguration(IDictionary dynamicConfig);

		public abstract List<ModuleData> GetRecentlyChangedModules(DateTime date, String language);

        public abstract List<ModuleData> GetConditionalEsvAI(String language, String featurelist);
        public abstract List<ModuleData> GetPartsBulletin(String language, String applicability);
        public abstract List<ModuleData> GetMountingInstruction(String language, String applicability);

		// multiple module request methods
		public abstract Guid RequestModulesAsHTML(List<String> moduleIDs, String language, String applicability);
		public abstract Int32 GetModuleCountForRequest(Guid id);
		public abstract Dictionary<string, ModuleData> GetResultForRequest(Guid id);

		public abstract CultureInfo GetCultureInfo();

		// Technical data methods
		public abstract List<TechnicalData> GetTechnicalData(String language, String componentGroups, String partsClasses, String applicability);
	}
}
