namespace MISATIX.EVDATRA.VPDReporting.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LogFileTranslations {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LogFileTranslations() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MISATIX.EVDATRA.VPDReporting.Resources.LogFileTranslations", typeof(LogFileTranslations).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string DavieIVDiagnosticLogfile {
            get {
                return ResourceManager.GetString("DavieIVDiagnosticLogfile", resourceCulture);
            }
        }
        
        public static string DiagnosticContentPackageVersion {
            get {
                return ResourceManager.GetString("DiagnosticContentPackageVersion", resourceCulture);
            }
        }
        
        public static string FinishTime {
            get {
                return ResourceManager.GetString("FinishTime", resourceCulture);
            }
        }
        
        public static string LicenseID {
            get {
                return ResourceManager.GetString("LicenseID", resourceCulture);
            }
        }
        
        public static string log00DAVIE4 {
            get {
                return ResourceManager.GetString("log00DAVIE4", resourceCulture);
            }
        }
        
        public static string log00EndDate {
            get {
                return ResourceManager.GetString("log00EndDate", resourceCulture);
            }
        }
        
        public static string log00LastSuspendedDate {
            get {
                return ResourceManager.GetString("log00LastSuspendedDate", resourceCulture);
            }
        }
        
        public static string log00ReportIddetailedview {
            get {
                return ResourceManager.GetString("log00ReportIddetailedview", resourceCulture);
            }
        }
        
        public static string log00ReportIdsoftwareview {
            get {
                return ResourceManager.GetString("log00ReportIdsoftwareview", resourceCulture);
            }
        }
        
        public static string log00ReportIdstandardview {
            get {
                return ResourceManager.GetString("log00ReportIdstandardview", resourceCulture);
            }
        }
        
        public static string log00ReportView {
            get {
                return ResourceManager.GetString("log00ReportView", resourceCulture);
            }
        }
        
        public static string log00Session {
            get {
                return ResourceManager.GetString("log00Session", resourceCulture);
            }
        }
        
        public static string log00StartDate {
            get {
                return ResourceManager.GetString("log00StartDate", resourceCulture);
            }
        }
        
        public static string log01CompanyCategory {
            get {
                return ResourceManager.GetString("log01CompanyCategory", resourceCulture);
            }
        }
        
        public static string log01CompanyName {
            get {
                return ResourceManager.GetString("log01CompanyName", resourceCulture);
            }
        }
        
        public static string log01Davie {
            get {
                return ResourceManager.GetString("log01Davie", resourceCulture);
            }
        }
        
        public static string log01DiagnosticContent {
            get {
                return ResourceManager.GetString("log01DiagnosticContent", resourceCulture);
            }
        }
        
        public static string log01Hardware {
            get {
                return ResourceManager.GetString("log01Hardware", resourceCulture);
            }
        }
        
        public static string log01LicenceNumber {
            get {
                return ResourceManager.GetString("log01LicenceNumber", resourceCulture);
            }
        }
        
        public static string log01OS {
            get {
                return ResourceManager.GetString("log01OS", resourceCulture);
            }
        }
        
        public static string log01Role {
            get {
                return ResourceManager.GetString("log01Role", resourceCulture);
            }
        }
        
        public static string log01Software {
            get {
                return ResourceManager.GetString("log01Software", resourceCulture);
            }
        }
        
        public static string log01Title {
            get {
                return ResourceManager.GetString("log01Title", resourceCulture);
            }
        }
        
        public static string log01ToolsetPackage {
            get {
                return ResourceManager.GetString("log01ToolsetPackage", resourceCulture);
            }
        }
        
        public static string log01User {
            get {
                return ResourceManager.GetString("log01User", resourceCulture);
            }
        }
        
        public static string log01VcdLastSynchronisation {
            get {
                return ResourceManager.GetString("log01VcdLastSynchronisation", resourceCulture);
            }
        }
        
        public static string log01VCI {
            get {
                return ResourceManager.GetString("log01VCI", resourceCulture);
            }
        }
        
        public static string log01VciNumber {
            get {
                return ResourceManager.GetString("log01VciNumber", resourceCulture);
            }
        }
        
        public static string log02ChassisNumber {
            get {
                return ResourceManager.GetString("log02ChassisNumber", resourceCulture);
            }
        }
        
        public static string log02EngineHours {
            get {
                return ResourceManager.GetString("log02EngineHours", resourceCulture);
            }
        }
        
        public static string log02EngineNumber {
            get {
                return ResourceManager.GetString("log02EngineNumber", resourceCulture);
            }
        }
        
        public static string log02Mileage {
            get {
                return ResourceManager.GetString("log02Mileage", resourceCulture);
            }
        }
        
        public static string log02Model {
            get {
                return ResourceManager.GetString("log02Model", resourceCulture);
            }
        }
        
        public static string log02Title {
            get {
                return ResourceManager.GetString("log02Title", resourceCulture);
            }
        }
        
        public static string log03Clear {
            get {
                return ResourceManager.GetString("log03Clear", resourceCulture);
            }
        }
        
        public static string log03DateAndTime {
            get {
                return ResourceManager.GetString("log03DateAndTime", resourceCulture);
            }
        }
        
        public static string log03Description {
            get {
                return ResourceManager.GetString("log03Description", resourceCulture);
            }
        }
        
        public static string log03ECU {
            get {
                return ResourceManager.GetString("log03ECU", resourceCulture);
            }
        }
        
        public static string log03Readout {
            get {
                return ResourceManager.GetString("log03Readout", resourceCulture);
            }
        }
        
        public static string log03Reset {
            get {
                return ResourceManager.GetString("log03Reset", resourceCulture);
            }
        }
        
        public static string log03Result {
            get {
                return ResourceManager.GetString("log03Result", resourceCulture);
            }
        }
        
        public static string log03Title {
            get {
                return ResourceManager.GetString("log03Title", resourceCulture);
            }
        }
        
        public static string log03Update {
            get {
                return ResourceManager.GetString("log03Update", resourceCulture);
            }
        }
        
        public static string log04 {
            get {
                return ResourceManager.GetString("log04", resourceCulture);
            }
        }
        
        public static string log04ActiveDTCs {
            get {
                return ResourceManager.GetString("log04ActiveDTCs", resourceCulture);
            }
        }
        
        public static string log04Description {
            get {
                return ResourceManager.GetString("log04Description", resourceCulture);
            }
        }
        
        public static string log04ECU {
            get {
                return ResourceManager.GetString("log04ECU", resourceCulture);
            }
        }
        
        public static string log04ECUState {
            get {
                return ResourceManager.GetString("log04ECUState", resourceCulture);
            }
        }
        
        public static string log04InActiveDTCs {
            get {
                return ResourceManager.GetString("log04InActiveDTCs", resourceCulture);
            }
        }
        
        public static string log04PendingDTCs {
            get {
                return ResourceManager.GetString("log04PendingDTCs", resourceCulture);
            }
        }
        
        public static string log04Title {
            get {
                return ResourceManager.GetString("log04Title", resourceCulture);
            }
        }
        
        public static string log05Description {
            get {
                return ResourceManager.GetString("log05Description", resourceCulture);
            }
        }
        
        public static string log05DTC {
            get {
                return ResourceManager.GetString("log05DTC", resourceCulture);
            }
        }
        
        public static string log05ECU {
            get {
                return ResourceManager.GetString("log05ECU", resourceCulture);
            }
        }
        
        public static string log05First {
            get {
                return ResourceManager.GetString("log05First", resourceCulture);
            }
        }
        
        public static string log05Last {
            get {
                return ResourceManager.GetString("log05Last", resourceCulture);
            }
        }
        
        public static string log05Occurence {
            get {
                return ResourceManager.GetString("log05Occurence", resourceCulture);
            }
        }
        
        public static string log05Status {
            get {
                return ResourceManager.GetString("log05Status", resourceCulture);
            }
        }
        
        public static string log05Title {
            get {
                return ResourceManager.GetString("log05Title", resourceCulture);
            }
        }
        
        public static string log06First {
            get {
                return ResourceManager.GetString("log06First", resourceCulture);
            }
        }
        
        public static string log06Last {
            get {
                return ResourceManager.GetString("log06Last", resourceCulture);
            }
        }
        
        public static string log06NoFreezeFrameInfo {
            get {
                return ResourceManager.GetString("log06NoFreezeFrameInfo", resourceCulture);
            }
        }
        
        public static string log06Parameter {
            get {
                return ResourceManager.GetString("log06Parameter", resourceCulture);
            }
        }
        
        public static string log06PrePostInformation {
            get {
                return ResourceManager.GetString("log06PrePostInformation", resourceCulture);
            }
        }
        
        public static string log06Title {
            get {
                return ResourceManager.GetString("log06Title", resourceCulture);
            }
        }
        
        public static string log06Unit {
            get {
                return ResourceManager.GetString("log06Unit", resourceCulture);
            }
        }
        
        public static string log07 {
            get {
                return ResourceManager.GetString("log07", resourceCulture);
            }
        }
        
        public static string log07ComponentGroup {
            get {
                return ResourceManager.GetString("log07ComponentGroup", resourceCulture);
            }
        }
        
        public static string log07DownloadDuration {
            get {
                return ResourceManager.GetString("log07DownloadDuration", resourceCulture);
            }
        }
        
        public static string log07ECU {
            get {
                return ResourceManager.GetString("log07ECU", resourceCulture);
            }
        }
        
        public static string log07ECUSoftwareUpdate {
            get {
                return ResourceManager.GetString("log07ECUSoftwareUpdate", resourceCulture);
            }
        }
        
        public static string log07ExpiryDateOfSW {
            get {
                return ResourceManager.GetString("log07ExpiryDateOfSW", resourceCulture);
            }
        }
        
        public static string log07HardwareAndSoftwareVariantComparison {
            get {
                return ResourceManager.GetString("log07HardwareAndSoftwareVariantComparison", resourceCulture);
            }
        }
        
        public static string log07InECUAfterUpdate {
            get {
                return ResourceManager.GetString("log07InECUAfterUpdate", resourceCulture);
            }
        }
        
        public static string log07InECUBeforeUpdate {
            get {
                return ResourceManager.GetString("log07InECUBeforeUpdate", resourceCulture);
            }
        }
        
        public static string log07InVCD {
            get {
                return ResourceManager.GetString("log07InVCD", resourceCulture);
            }
        }
        
        public static string log07State {
            get {
                return ResourceManager.GetString("log07State", resourceCulture);
            }
        }
        
        public static string log07Title {
            get {
                return ResourceManager.GetString("log07Title", resourceCulture);
            }
        }
        
        public static string log07UpdateDuration {
            get {
                return ResourceManager.GetString("log07UpdateDuration", resourceCulture);
            }
        }
        
        public static string log07UpdateEndDateTime {
            get {
                return ResourceManager.GetString("log07UpdateEndDateTime", resourceCulture);
            }
        }
        
        public static string log07VehicleConfigurationLastChangeDate {
            get {
                return ResourceManager.GetString("log07VehicleConfigurationLastChangeDate", resourceCulture);
            }
        }
        
        public static string log08CustomerParameterSaveAndRestoreDateTime {
            get {
                return ResourceManager.GetString("log08CustomerParameterSaveAndRestoreDateTime", resourceCulture);
            }
        }
        
        public static string log08CustomerParameterSaveAndRestoreECU {
            get {
                return ResourceManager.GetString("log08CustomerParameterSaveAndRestoreECU", resourceCulture);
            }
        }
        
        public static string log08CustomerParameterSaveAndRestoreName {
            get {
                return ResourceManager.GetString("log08CustomerParameterSaveAndRestoreName", resourceCulture);
            }
        }
        
        public static string log08CustomerParameterSaveAndRestoreParameters {
            get {
                return ResourceManager.GetString("log08CustomerParameterSaveAndRestoreParameters", resourceCulture);
            }
        }
        
        public static string log08CustomerParameterSaveAndRestoreReadValue {
            get {
                return ResourceManager.GetString("log08CustomerParameterSaveAndRestoreReadValue", resourceCulture);
            }
        }
        
        public static string log08CustomerParameterSaveAndRestoreResult {
            get {
                return ResourceManager.GetString("log08CustomerParameterSaveAndRestoreResult", resourceCulture);
            }
        }
        
        public static string log08CustomerParameterSaveAndRestoreUnit {
            get {
                return ResourceManager.GetString("log08CustomerParameterSaveAndRestoreUnit", resourceCulture);
            }
        }
        
        public static string log08CustomerParameterSaveAndRestoreWriteValue {
            get {
                return ResourceManager.GetString("log08CustomerParameterSaveAndRestoreWriteValue", resourceCulture);
            }
        }
        
        public static string log08Title {
            get {
                return ResourceManager.GetString("log08Title", resourceCulture);
            }
        }
        
        public static string log09CustomerParameterSetName {
            get {
                return ResourceManager.GetString("log09CustomerParameterSetName", resourceCulture);
            }
        }
        
        public static string log09DateTime {
            get {
                return ResourceManager.GetString("log09DateTime", resourceCulture);
            }
        }
        
        public static string log09Parameters {
            get {
                return ResourceManager.GetString("log09Parameters", resourceCulture);
            }
        }
        
        public static string log09ProgrammingEndResult {
            get {
                return ResourceManager.GetString("log09ProgrammingEndResult", resourceCulture);
            }
        }
        
        public static string log09Title {
            get {
                return ResourceManager.GetString("log09Title", resourceCulture);
            }
        }
        
        public static string log09Unit {
            get {
                return ResourceManager.GetString("log09Unit", resourceCulture);
            }
        }
        
        public static string log09ValuePost {
            get {
                return ResourceManager.GetString("log09ValuePost", resourceCulture);
            }
        }
        
        public static string log09ValuePre {
            get {
                return ResourceManager.GetString("log09ValuePre", resourceCulture);
            }
        }
        
        public static string log10ChangedAndProgrammedCodes {
            get {
                return ResourceManager.GetString("log10ChangedAndProgrammedCodes", resourceCulture);
            }
        }
        
        public static string log10Code {
            get {
                return ResourceManager.GetString("log10Code", resourceCulture);
            }
        }
        
        public static string log10Date {
            get {
                return ResourceManager.GetString("log10Date", resourceCulture);
            }
        }
        
        public static string log10Description {
            get {
                return ResourceManager.GetString("log10Description", resourceCulture);
            }
        }
        
        public static string log10Result {
            get {
                return ResourceManager.GetString("log10Result", resourceCulture);
            }
        }
        
        public static string log10ResultInformation {
            get {
                return ResourceManager.GetString("log10ResultInformation", resourceCulture);
            }
        }
        
        public static string log10Title {
            get {
                return ResourceManager.GetString("log10Title", resourceCulture);
            }
        }
        
        public static string log10Unit {
            get {
                return ResourceManager.GetString("log10Unit", resourceCulture);
            }
        }
        
        public static string log10Value {
            get {
                return ResourceManager.GetString("log10Value", resourceCulture);
            }
        }
        
        public static string log10Value2 {
            get {
                return ResourceManager.GetString("log10Value2", resourceCulture);
            }
        }
        
        public static string log11Title {
            get {
                return ResourceManager.GetString("log11Title", resourceCulture);
            }
        }
        
        public static string log12Date {
            get {
                return ResourceManager.GetString("log12Date", resourceCulture);
            }
        }
        
        public static string log12Description {
            get {
                return ResourceManager.GetString("log12Description", resourceCulture);
            }
        }
        
        public static string log12Result {
            get {
                return ResourceManager.GetString("log12Result", resourceCulture);
            }
        }
        
        public static string log12ResultInformation {
            get {
                return ResourceManager.GetString("log12ResultInformation", resourceCulture);
            }
        }
        
        public static string log12Title {
            get {
                return ResourceManager.GetString("log12Title", resourceCulture);
            }
        }
        
        public static string log12Value1 {
            get {
                return ResourceManager.GetString("log12Value1", resourceCulture);
            }
        }
        
        public static string logAction {
            get {
                return ResourceManager.GetString("logAction", resourceCulture);
            }
        }
        
        public static string logActiveDTCs {
            get {
                return ResourceManager.GetString("logActiveDTCs", resourceCulture);
            }
        }
        
        public static string logBehaviorVariant {
            get {
                return ResourceManager.GetString("logBehaviorVariant", resourceCulture);
            }
        }
        
        public static string logBehaviourVariant {
            get {
                return ResourceManager.GetString("logBehaviourVariant", resourceCulture);
            }
        }
        
        public static string logChassisNumber {
            get {
                return ResourceManager.GetString("logChassisNumber", resourceCulture);
            }
        }
        
        public static string logCode {
            get {
                return ResourceManager.GetString("logCode", resourceCulture);
            }
        }
        
        public static string logCompanyCategory {
            get {
                return ResourceManager.GetString("logCompanyCategory", resourceCulture);
            }
        }
        
        public static string logCompanyName {
            get {
                return ResourceManager.GetString("logCompanyName", resourceCulture);
            }
        }
        
        public static string logComponentGroup {
            get {
                return ResourceManager.GetString("logComponentGroup", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameters {
            get {
                return ResourceManager.GetString("logcpCustomerParameters", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreDateTime {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreDateTime", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreECU {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreECU", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreName {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreName", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreParameters {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreParameters", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreReadValue {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreReadValue", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreResult {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreResult", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreUnit {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreUnit", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreValue {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreValue", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSaveAndRestoreWriteValue {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSaveAndRestoreWriteValue", resourceCulture);
            }
        }
        
        public static string logcpCustomerParameterSetName {
            get {
                return ResourceManager.GetString("logcpCustomerParameterSetName", resourceCulture);
            }
        }
        
        public static string logcpCustomerParametersSaveAndRestore {
            get {
                return ResourceManager.GetString("logcpCustomerParametersSaveAndRestore", resourceCulture);
            }
        }
        
        public static string logcpDateTime {
            get {
                return ResourceManager.GetString("logcpDateTime", resourceCulture);
            }
        }
        
        public static string logcpParameters {
            get {
                return ResourceManager.GetString("logcpParameters", resourceCulture);
            }
        }
        
        public static string logcpProgrammingEndResult {
            get {
                return ResourceManager.GetString("logcpProgrammingEndResult", resourceCulture);
            }
        }
        
        public static string logcpUnit {
            get {
                return ResourceManager.GetString("logcpUnit", resourceCulture);
            }
        }
        
        public static string logcpValuePost {
            get {
                return ResourceManager.GetString("logcpValuePost", resourceCulture);
            }
        }
        
        public static string logcpValuePre {
            get {
                return ResourceManager.GetString("logcpValuePre", resourceCulture);
            }
        }
        
        public static string logDate {
            get {
                return ResourceManager.GetString("logDate", resourceCulture);
            }
        }
        
        public static string logDAVIE {
            get {
                return ResourceManager.GetString("logDAVIE", resourceCulture);
            }
        }
        
        public static string logDAVIE_TOOL_INFORMATION {
            get {
                return ResourceManager.GetString("logDAVIE_TOOL_INFORMATION", resourceCulture);
            }
        }
        
        public static string logDAVIE4 {
            get {
                return ResourceManager.GetString("logDAVIE4", resourceCulture);
            }
        }
        
        public static string logDAVIE4DiagnosticLogfile {
            get {
                return ResourceManager.GetString("logDAVIE4DiagnosticLogfile", resourceCulture);
            }
        }
        
        public static string logDescription {
            get {
                return ResourceManager.GetString("logDescription", resourceCulture);
            }
        }
        
        public static string logDiagnosticContent {
            get {
                return ResourceManager.GetString("logDiagnosticContent", resourceCulture);
            }
        }
        
        public static string logDownloadDuration {
            get {
                return ResourceManager.GetString("logDownloadDuration", resourceCulture);
            }
        }
        
        public static string logDownloadID {
            get {
                return ResourceManager.GetString("logDownloadID", resourceCulture);
            }
        }
        
        public static string logDTC1 {
            get {
                return ResourceManager.GetString("logDTC1", resourceCulture);
            }
        }
        
        public static string logDtcCode {
            get {
                return ResourceManager.GetString("logDtcCode", resourceCulture);
            }
        }
        
        public static string logECU {
            get {
                return ResourceManager.GetString("logECU", resourceCulture);
            }
        }
        
        public static string logECU1 {
            get {
                return ResourceManager.GetString("logECU1", resourceCulture);
            }
        }
        
        public static string logECUSoftwareUpdate {
            get {
                return ResourceManager.GetString("logECUSoftwareUpdate", resourceCulture);
            }
        }
        
        public static string logECUState {
            get {
                return ResourceManager.GetString("logECUState", resourceCulture);
            }
        }
        
        public static string logEndDate {
            get {
                return ResourceManager.GetString("logEndDate", resourceCulture);
            }
        }
        
        public static string logEngineNumber {
            get {
                return ResourceManager.GetString("logEngineNumber", resourceCulture);
            }
        }
        
        public static string logExpiryDateOfSW {
            get {
                return ResourceManager.GetString("logExpiryDateOfSW", resourceCulture);
            }
        }
        
        public static string logFilename {
            get {
                return ResourceManager.GetString("logFilename", resourceCulture);
            }
        }
        
        public static string logFileTitle {
            get {
                return ResourceManager.GetString("logFileTitle", resourceCulture);
            }
        }
        
        public static string logFileView {
            get {
                return ResourceManager.GetString("logFileView", resourceCulture);
            }
        }
        
        public static string logFirst {
            get {
                return ResourceManager.GetString("logFirst", resourceCulture);
            }
        }
        
        public static string logFirstTimestampInfo {
            get {
                return ResourceManager.GetString("logFirstTimestampInfo", resourceCulture);
            }
        }
        
        public static string logFOOTER {
            get {
                return ResourceManager.GetString("logFOOTER", resourceCulture);
            }
        }
        
        public static string logHardware {
            get {
                return ResourceManager.GetString("logHardware", resourceCulture);
            }
        }
        
        public static string logHardwareAndSoftwareVariantComparison {
            get {
                return ResourceManager.GetString("logHardwareAndSoftwareVariantComparison", resourceCulture);
            }
        }
        
        public static string logHEADER {
            get {
                return ResourceManager.GetString("logHEADER", resourceCulture);
            }
        }
        
        public static string logHelpdeskLogFile {
            get {
                return ResourceManager.GetString("logHelpdeskLogFile", resourceCulture);
            }
        }
        
        public static string logInActiveDTCs {
            get {
                return ResourceManager.GetString("logInActiveDTCs", resourceCulture);
            }
        }
        
        public static string logInECUAfterUpdate {
            get {
                return ResourceManager.GetString("logInECUAfterUpdate", resourceCulture);
            }
        }
        
        public static string logInECUBeforeUpdate {
            get {
                return ResourceManager.GetString("logInECUBeforeUpdate", resourceCulture);
            }
        }
        
        public static string logInVCD {
            get {
                return ResourceManager.GetString("logInVCD", resourceCulture);
            }
        }
        
        public static string logLamp {
            get {
                return ResourceManager.GetString("logLamp", resourceCulture);
            }
        }
        
        public static string logLast {
            get {
                return ResourceManager.GetString("logLast", resourceCulture);
            }
        }
        
        public static string logLastOnline {
            get {
                return ResourceManager.GetString("logLastOnline", resourceCulture);
            }
        }
        
        public static string logLicenseNumber {
            get {
                return ResourceManager.GetString("logLicenseNumber", resourceCulture);
            }
        }
        
        public static string logLogfileFilename {
            get {
                return ResourceManager.GetString("logLogfileFilename", resourceCulture);
            }
        }
        
        public static string logLogFileHeader {
            get {
                return ResourceManager.GetString("logLogFileHeader", resourceCulture);
            }
        }
        
        public static string logMECHANIC_TEST_PLAN {
            get {
                return ResourceManager.GetString("logMECHANIC_TEST_PLAN", resourceCulture);
            }
        }
        
        public static string logMechanicTestPlan {
            get {
                return ResourceManager.GetString("logMechanicTestPlan", resourceCulture);
            }
        }
        
        public static string logMileage {
            get {
                return ResourceManager.GetString("logMileage", resourceCulture);
            }
        }
        
        public static string logModel {
            get {
                return ResourceManager.GetString("logModel", resourceCulture);
            }
        }
        
        public static string logNoValidRun {
            get {
                return ResourceManager.GetString("logNoValidRun", resourceCulture);
            }
        }
        
        public static string logOccurenceCount {
            get {
                return ResourceManager.GetString("logOccurenceCount", resourceCulture);
            }
        }
        
        public static string logOccurrence {
            get {
                return ResourceManager.GetString("logOccurrence", resourceCulture);
            }
        }
        
        public static string logOS {
            get {
                return ResourceManager.GetString("logOS", resourceCulture);
            }
        }
        
        public static string logOverviewPerformedTests {
            get {
                return ResourceManager.GetString("logOverviewPerformedTests", resourceCulture);
            }
        }
        
        public static string logPageBreak {
            get {
                return ResourceManager.GetString("logPageBreak", resourceCulture);
            }
        }
        
        public static string logPC {
            get {
                return ResourceManager.GetString("logPC", resourceCulture);
            }
        }
        
        public static string logPCMAC {
            get {
                return ResourceManager.GetString("logPCMAC", resourceCulture);
            }
        }
        
        public static string logPendingDTCs {
            get {
                return ResourceManager.GetString("logPendingDTCs", resourceCulture);
            }
        }
        
        public static string logPerformedTest {
            get {
                return ResourceManager.GetString("logPerformedTest", resourceCulture);
            }
        }
        
        public static string logPlaceHolder {
            get {
                return ResourceManager.GetString("logPlaceHolder", resourceCulture);
            }
        }
        
        public static string logQUICK_CHECK_DETAILS {
            get {
                return ResourceManager.GetString("logQUICK_CHECK_DETAILS", resourceCulture);
            }
        }
        
        public static string logQUICK_CHECK_FREEZE_FRAME_FIRST_LAST {
            get {
                return ResourceManager.GetString("logQUICK_CHECK_FREEZE_FRAME_FIRST_LAST", resourceCulture);
            }
        }
        
        public static string logQUICK_CHECK_FREEZE_FRAME_PRE_POST {
            get {
                return ResourceManager.GetString("logQUICK_CHECK_FREEZE_FRAME_PRE_POST", resourceCulture);
            }
        }
        
        public static string logQUICK_CHECK_SUMMARY {
            get {
                return ResourceManager.GetString("logQUICK_CHECK_SUMMARY", resourceCulture);
            }
        }
        
        public static string logQuickCheckReadDateAndTime {
            get {
                return ResourceManager.GetString("logQuickCheckReadDateAndTime", resourceCulture);
            }
        }
        
        public static string logQuickCheckSummary {
            get {
                return ResourceManager.GetString("logQuickCheckSummary", resourceCulture);
            }
        }
        
        public static string logReportIdCompleteView {
            get {
                return ResourceManager.GetString("logReportIdCompleteView", resourceCulture);
            }
        }
        
        public static string logReportIdCustomerWorkOrder {
            get {
                return ResourceManager.GetString("logReportIdCustomerWorkOrder", resourceCulture);
            }
        }
        
        public static string logReportIdDtcOverview {
            get {
                return ResourceManager.GetString("logReportIdDtcOverview", resourceCulture);
            }
        }
        
        public static string logReportIdSoftwareOverview {
            get {
                return ResourceManager.GetString("logReportIdSoftwareOverview", resourceCulture);
            }
        }
        
        public static string logReportIdTestLogfile {
            get {
                return ResourceManager.GetString("logReportIdTestLogfile", resourceCulture);
            }
        }
        
        public static string logReportViewerVersion {
            get {
                return ResourceManager.GetString("logReportViewerVersion", resourceCulture);
            }
        }
        
        public static string logResult {
            get {
                return ResourceManager.GetString("logResult", resourceCulture);
            }
        }
        
        public static string logResultInformation {
            get {
                return ResourceManager.GetString("logResultInformation", resourceCulture);
            }
        }
        
        public static string logRole {
            get {
                return ResourceManager.GetString("logRole", resourceCulture);
            }
        }
        
        public static string logSessionReport {
            get {
                return ResourceManager.GetString("logSessionReport", resourceCulture);
            }
        }
        
        public static string logSessionStarted {
            get {
                return ResourceManager.GetString("logSessionStarted", resourceCulture);
            }
        }
        
        public static string logSoftware {
            get {
                return ResourceManager.GetString("logSoftware", resourceCulture);
            }
        }
        
        public static string logSoftwareDownloadECU {
            get {
                return ResourceManager.GetString("logSoftwareDownloadECU", resourceCulture);
            }
        }
        
        public static string logSoftwareUpdateECU {
            get {
                return ResourceManager.GetString("logSoftwareUpdateECU", resourceCulture);
            }
        }
        
        public static string logStartDate {
            get {
                return ResourceManager.GetString("logStartDate", resourceCulture);
            }
        }
        
        public static string logState {
            get {
                return ResourceManager.GetString("logState", resourceCulture);
            }
        }
        
        public static string logSuspendedDate {
            get {
                return ResourceManager.GetString("logSuspendedDate", resourceCulture);
            }
        }
        
        public static string logTableTemplateOneTitle1 {
            get {
                return ResourceManager.GetString("logTableTemplateOneTitle1", resourceCulture);
            }
        }
        
        public static string logTargetQuickCheck {
            get {
                return ResourceManager.GetString("logTargetQuickCheck", resourceCulture);
            }
        }
        
        public static string logTime {
            get {
                return ResourceManager.GetString("logTime", resourceCulture);
            }
        }
        
        public static string logTODO {
            get {
                return ResourceManager.GetString("logTODO", resourceCulture);
            }
        }
        
        public static string logToolsetPackage {
            get {
                return ResourceManager.GetString("logToolsetPackage", resourceCulture);
            }
        }
        
        public static string logUnit {
            get {
                return ResourceManager.GetString("logUnit", resourceCulture);
            }
        }
        
        public static string logUpdateDuration {
            get {
                return ResourceManager.GetString("logUpdateDuration", resourceCulture);
            }
        }
        
        public static string logUpdateEndDateTime {
            get {
                return ResourceManager.GetString("logUpdateEndDateTime", resourceCulture);
            }
        }
        
        public static string logUpdateID {
            get {
                return ResourceManager.GetString("logUpdateID", resourceCulture);
            }
        }
        
        public static string logUser {
            get {
                return ResourceManager.GetString("logUser", resourceCulture);
            }
        }
        
        public static string logValue {
            get {
                return ResourceManager.GetString("logValue", resourceCulture);
            }
        }
        
        public static string logValue1 {
            get {
                return ResourceManager.GetString("logValue1", resourceCulture);
            }
        }
        
        public static string logValue2 {
            get {
                return ResourceManager.GetString("logValue2", resourceCulture);
            }
        }
        
        public static string logVariantComparison {
            get {
                return ResourceManager.GetString("logVariantComparison", resourceCulture);
            }
        }
        
        public static string logVCDLastSynchronisation {
            get {
                return ResourceManager.GetString("logVCDLastSynchronisation", resourceCulture);
            }
        }
        
        public static string logVCI {
            get {
                return ResourceManager.GetString("logVCI", resourceCulture);
            }
        }
        
        public static string logVCINumber {
            get {
                return ResourceManager.GetString("logVCINumber", resourceCulture);
            }
        }
        
        public static string logVEHICLE_INFORMATION {
            get {
                return ResourceManager.GetString("logVEHICLE_INFORMATION", resourceCulture);
            }
        }
        
        public static string logVehicleConfigurationLastChangeDate {
            get {
                return ResourceManager.GetString("logVehicleConfigurationLastChangeDate", resourceCulture);
            }
        }
        
        public static string logVehicleIdentification {
            get {
                return ResourceManager.GetString("logVehicleIdentification", resourceCulture);
            }
        }
        
        public static string o {
            get {
                return ResourceManager.GetString("o", resourceCulture);
            }
        }
        
        public static string r {
            get {
                return ResourceManager.GetString("r", resourceCulture);
            }
        }
        
        public static string ResumedSessionTime {
            get {
                return ResourceManager.GetString("ResumedSessionTime", resourceCulture);
            }
        }
        
        public static string SingleSessionYN {
            get {
                return ResourceManager.GetString("SingleSessionYN", resourceCulture);
            }
        }
        
        public static string StartTime {
            get {
                return ResourceManager.GetString("StartTime", resourceCulture);
            }
        }
        
        public static string ToolsetSoftwarePackageVersion {
            get {
                return ResourceManager.GetString("ToolsetSoftwarePackageVersion", resourceCulture);
            }
        }
        
        public static string UserID {
            get {
                return ResourceManager.GetString("UserID", resourceCulture);
            }
        }
        
        public static string UserRole {
            get {
                return ResourceManager.GetString("UserRole", resourceCulture);
            }
        }
    }
}
