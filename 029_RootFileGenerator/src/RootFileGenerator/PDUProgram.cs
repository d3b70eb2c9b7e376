/*
 * Adds or removes a D-PDU API entry in the root XML file and keeps the related machine-wide
 * registry values in step. CreatePDU, CreateRP1210 and RemoveRP1210 all call PduApiRootXmlParser
 * with flags that pick simulator or RP1210 and install or remove. For the simulator, that method
 * first writes or deletes its registry values. It then reads the root file path from the registry
 * and loads that file with ParseRDF, or registers a new path and starts from an empty root. Next
 * it separates this product's entries and placeholder records from the other entries. Finally it
 * writes the file back with WriteRDF, or deletes the file and any keys left empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using Microsoft.Win32;
using System.Security.Permissions;

namespace RootFileGenerator
{
    #region Simulator Registry Keys

    /// <summary>
    /// Value names and data that the simulator install writes under the root-file key and the
    /// pass-thru key. The parser sets and deletes values by these same names, so renaming one would
    /// leave values written by an earlier install behind.
    /// </summary>
    class RDF_Simulator_Registry
    {
        public const String SimulatorDefaultFilenameValue = "Simulator Default Filename";
        public const String SimulatorDefaultFilename = "PSVSim.txt";

        public const String SimulatorShortNameValue = "Simulator Shortname";
        public const String SimulatorShortname = "MISATIX_DAVIE4_Simulator";

        public const String SimulatorFilesValue = "Simulator Files";
        public const String SimulatorFiles = "";


        /// <summary>
        /// Names of the pass-thru values written under the second supplier key: a DLL path, a log
        /// folder, and a DWORD id that install sets to 0.
        /// </summary>
        public const String PassThruDllString = "Pass-Thru DLL";
        public const String PassThruLogString = "Pass-Thru Log Path";
        public const String PassThruIdString = "Pass-Thru Debug ID";

    }
    #endregion

    #region Main/Root Registry Entries

    /// <summary>
    /// Full registry paths that include the hive prefix. Registry.GetValue and SetValue take them
    /// whole, while the removal helpers strip the prefix before opening subkeys of LocalMachine.
    /// </summary>
    class RDF_Registry
    {
        public const String D_PDU_API_RootFile_Key_x86 = @"HKEY_LOCAL_MACHINE\SOFTWARE\D-PDU API";
        public const String D_PDU_API_RootFile_Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\D-PDU API";
        /// <summary>
        /// Holds the path of the root XML file; when this value is absent, the parser takes it that
        /// no root file exists yet.
        /// </summary>
        public const String RootFileValue = "Root File";

        public const String RENTADEX_Key_x86 = @"HKEY_LOCAL_MACHINE\SOFTWARE\RENTADEX";
        public const String RENTADEX_D_PDU_API_Key_x86 = @"HKEY_LOCAL_MACHINE\SOFTWARE\RENTADEX\D-PDU API";
    }

  

    #endregion

    #region Syrario Driver Registry Keys

    /// <summary>
    /// Value names read from the installed driver key by build_TDS_RDF_Entry_from_Registry.
    /// </summary>
    class RDF_Syrario_Registry
    {
        public const String RDF_Syrario_Registry_x86 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Syrario\D-PDU API";

        public const String InstalledPath = "InstalledPath";
        public const String SUPPLIER_NAME = "SUPPLIER_NAME";
        public const String ROOT_DESCRIPTION_FILE_URI = "ROOT_DESCRIPTION_FILE_URI";
        public const String MODULE_DESCRIPTION_FILE_URI = "MODULE_DESCRIPTION_FILE_URI";
        public const String LIBRARY_FILE_URI = "LIBRARY_FILE_URI";
        public const String LOADER_FILE_URI = "LOADER_FILE_URI";
        public const String CABLE_DESCRIPTION_FILE_URI = "CABLE_DESCRIPTION_FILE_URI";
        public const String DESCRIPTION = "DESCRIPTION";
        public const String SHORT_NAME = "SHORT_NAME";
    }

    /// <summary>
    /// Fixed values for the simulator entry. The parser treats an entry as already installed when
    /// its supplier name (either of the two here) and its description match. Changing these values
    /// means earlier entries are no longer recognised and get duplicated.
    /// </summary>
    class RDF_Syrario_Default
    {
        public const String SUPPLIER_NAME = "Syrario D.S. Ltd.";
        public const String SIMULATOR_SUPPLIER_NAME = "RENTADEX_Simulation";
        public const String MODULE_DESCRIPTION_FILE_URI = "MDF_Simulator_Syrario.xml";
        public const String LIBRARY_FILE_URI = "DPDUAPISimulator.dll";
        public const String LOGGER_FILE_URI = "PDUAPI_Logger.dll";
        public const String CABLE_DESCRIPTION_FILE_URI = "CDF_Simulator_Syrario.xml";
        public const String DESCRIPTION = "Syrario PSV";
        public const String SHORT_NAME = "MISATIX_DAVIE4_Simulator";
        /// <summary>
        /// Appended to the root folder by plain concatenation when no root file is registered, so
        /// the folder must already end with a separator.
        /// </summary>
        public const string PDU_API_ROOT_FILE = "pdu_api_root.xml";
        public const String Syrario_D_PDU_API = "Syrario_D_PDU_API";
    }

    /// <summary>
    /// Fixed values for the RP1210 entry, matched by supplier name and description in the same way.
    /// </summary>
    class RDF_Syrario_RP1210
    {
        public const String SUPPLIER_NAME = "Syrario D.S. Ltd.";
        public const String MODULE_DESCRIPTION_FILE_URI = "MDF_Syrario.xml";
        public const String LIBRARY_FILE_URI = "PDUAPI_Syrario.dll";
        public const String CABLE_DESCRIPTION_FILE_URI = "CDF_Syrario.xml";
        public const String DESCRIPTION = "Syrario";
        public const String SHORT_NAME = "Syrario_D_PDU_API_00_002_0221";
        public const string PDU_API_ROOT_FILE = "pdu_api_root.xml";

    }
    #endregion

    public class PDUProgram
    {
        /// <summary>
        /// Prefix put on the installer path to form entry URIs. ParseRDF, WriteRDF, DeleteRDF and
        /// the pass-thru path strip it again with a plain Replace: for example C:\Inst\ becomes
        /// file:/C:/Inst/ and then C:/Inst/.
        /// </summary>
        const string fileUri = @"file:/";

        /// <summary>
        /// Short name of the placeholder record; records with this name are dropped whenever the
        /// file is rewritten.
        /// </summary>
        const String Syrario_D_PDU_API = "Syrario_D_PDU_API";

        #region Build RDF Entry
        /// <summary>
        /// Builds the simulator entry. installerPath must already be in file:/ form with a trailing
        /// slash, because file names are appended directly. The library URI uses the logger DLL
        /// name; LIBRARY_FILE_URI goes to the pass-thru registry value instead.
        /// </summary>
        static MVCI_PDU_API build_default_TDS_RDF_Entry(String installerPath)
        {
            MVCI_PDU_API entry = new MVCI_PDU_API();
            entry.MODULE_DESCRIPTION_FILE = new MODULE_DESCRIPTION_FILE();
            entry.LIBRARY_FILE = new LIBRARY_FILE();
            entry.CABLE_DESCRIPTION_FILE = new CABLE_DESCRIPTION_FILE();

            entry.SHORT_NAME = RDF_Syrario_Default.SHORT_NAME;
            entry.SUPPLIER_NAME = RDF_Syrario_Default.SIMULATOR_SUPPLIER_NAME;
            
            // These checks test constants, so with the current values both URIs are set. If a
            // constant were emptied, its URI would stay null and XmlSerializer would leave that
            // attribute out.
            if (string.IsNullOrEmpty(RDF_Syrario_Default.MODULE_DESCRIPTION_FILE_URI) == false)
            {
                entry.MODULE_DESCRIPTION_FILE.URI = installerPath + RDF_Syrario_Default.MODULE_DESCRIPTION_FILE_URI;
            }
            entry.LIBRARY_FILE.URI = installerPath + RDF_Syrario_Default.LOGGER_FILE_URI;
            if (string.IsNullOrEmpty(RDF_Syrario_Default.CABLE_DESCRIPTION_FILE_URI) == false)
            {
                entry.CABLE_DESCRIPTION_FILE.URI = installerPath + RDF_Syrario_Default.CABLE_DESCRIPTION_FILE_URI;
            }
            entry.DESCRIPTION = RDF_Syrario_Default.DESCRIPTION;
            return entry;
        }

        /// <summary>
        /// Same shape as the simulator builder, but it uses the RP1210 constants, including the
        /// RP1210 library DLL for LIBRARY_FILE.
        /// </summary>
        static MVCI_PDU_API build_Rp1210_TDS_RDF_Entry(String installerPath)
        {
            MVCI_PDU_API entry = new MVCI_PDU_API();
            entry.MODULE_DESCRIPTION_FILE = new MODULE_DESCRIPTION_FILE();
            entry.LIBRARY_FILE = new LIBRARY_FILE();
            entry.CABLE_DESCRIPTION_FILE = new CABLE_DESCRIPTION_FILE();

            entry.SHORT_NAME = RDF_Syrario_RP1210.SHORT_NAME;
            entry.SUPPLIER_NAME = RDF_Syrario_RP1210.SUPPLIER_NAME;
            if (string.IsNullOrEmpty(RDF_Syrario_RP1210.MODULE_DESCRIPTION_FILE_URI) == false)
            {
                entry.MODULE_DESCRIPTION_FILE.URI = installerPath + RDF_Syrario_RP1210.MODULE_DESCRIPTION_FILE_URI;
            }
            entry.LIBRARY_FILE.URI = installerPath + RDF_Syrario_RP1210.LIBRARY_FILE_URI;
            if (string.IsNullOrEmpty(RDF_Syrario_RP1210.CABLE_DESCRIPTION_FILE_URI) == false)
            {
                entry.CABLE_DESCRIPTION_FILE.URI = installerPath + RDF_Syrario_RP1210.CABLE_DESCRIPTION_FILE_URI;
            }
            entry.DESCRIPTION = RDF_Syrario_RP1210.DESCRIPTION;
            return entry;
        }

        /// <summary>
        /// Builds an entry from values stored under the installed driver key, and returns null when
        /// InstalledPath is absent.
        /// </summary>
        static MVCI_PDU_API build_TDS_RDF_Entry_from_Registry()
        {
            MVCI_PDU_API entry = new MVCI_PDU_API();
            entry.MODULE_DESCRIPTION_FILE = new MODULE_DESCRIPTION_FILE();
            entry.LIBRARY_FILE = new LIBRARY_FILE();
            entry.CABLE_DESCRIPTION_FILE = new CABLE_DESCRIPTION_FILE();

            String installedDir = (String)Registry.GetValue(RDF_Syrario_Registry.RDF_Syrario_Registry_x86,
                RDF_Syrario_Registry.InstalledPath, null);

            // Registry.GetValue returns null when the key or value is missing, so a missing
            // install path stops here before any other value is read.
            if (installedDir == null)
            {
                return null;
            }

            entry.SHORT_NAME = (String)Registry.GetValue(RDF_Syrario_Registry.RDF_Syrario_Registry_x86,
                RDF_Syrario_Registry.SHORT_NAME, null);
            entry.SUPPLIER_NAME = (String)Registry.GetValue(RDF_Syrario_Registry.RDF_Syrario_Registry_x86,
                RDF_Syrario_Registry.SUPPLIER_NAME, null);
            // Each URI is the install directory plus the stored file name. A missing value
            // concatenates as an empty string, which leaves only the directory.
            entry.MODULE_DESCRIPTION_FILE.URI = installedDir +
                (String)Registry.GetValue(RDF_Syrario_Registry.RDF_Syrario_Registry_x86,
                RDF_Syrario_Registry.MODULE_DESCRIPTION_FILE_URI, null);
            // The library URI is taken from the loader value, not from LIBRARY_FILE_URI.
            entry.LIBRARY_FILE.URI = installedDir +
                (String)Registry.GetValue(RDF_Syrario_Registry.RDF_Syrario_Registry_x86,
                RDF_Syrario_Registry.LOADER_FILE_URI, null);
            entry.CABLE_DESCRIPTION_FILE.URI = installedDir +
                (String)Registry.GetValue(RDF_Syrario_Registry.RDF_Syrario_Registry_x86,
                RDF_Syrario_Registry.CABLE_DESCRIPTION_FILE_URI, null);
            entry.DESCRIPTION = (String)Registry.GetValue(RDF_Syrario_Registry.RDF_Syrario_Registry_x86,
                RDF_Syrario_Registry.DESCRIPTION, null);
            return entry;
        }
        #endregion
        #region Base XML Editing
        /// <summary>
        /// Loads the root file into the object model. Any exception during deserialization yields
        /// null, which the parser treats as fatal: it stops without writing anything.
        /// </summary>
        static MVCI_PDU_API_ROOT ParseRDF(String fileName)
        {

            // Stripping the file:/ prefix turns a URI-form path into a local one; a path without
            // the prefix is only trimmed.
            fileName = fileName.Replace(fileUri, "").Trim();
            XmlTextReader reader = new XmlTextReader(fileName);
            if (reader == null)
            {
                return null;
            }
            // With XmlResolver cleared, the reader does not fetch external DTDs or entities that
            // the file refers to.
            reader.XmlResolver = null;
            XmlSerializer mySerializer = new
             XmlSerializer(typeof(MVCI_PDU_API_ROOT));
            MVCI_PDU_API_ROOT myObject = null;
            try
            {
                myObject = (MVCI_PDU_API_ROOT)mySerializer.Deserialize(reader);
            }
            catch (Exception)
            {
                myObject = null;
            }
            finally
            {
                // Closing in finally releases the file whether or not deserialization succeeded.
                reader.Close();
            }
            return myObject;
        }
        /// <summary>
        /// Overwrites the whole file with indented UTF-8 XML of the given root. Permission and IO
        /// exceptions are not caught here, so they reach the caller and stop the parser before any
        /// later step runs.
        /// </summary>
        static void WriteRDF(String fileName, MVCI_PDU_API_ROOT rdf)
        {
            fileName = fileName.Replace(fileUri, "").Trim();
            XmlSerializer mySerializer = new
             XmlSerializer(typeof(MVCI_PDU_API_ROOT));
            FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.AllAccess, fileName);
            permission.AddPathList(FileIOPermissionAccess.Read | FileIOPermissionAccess.Write, fileName);

            permission.Demand();
            XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            mySerializer.Serialize(writer, rdf);
            writer.Close();
        }

        /// <summary>
        /// Returns a fresh root whose constructor sets MVCI_PART2_STANDARD_VERSION to the schema
        /// default; its entry array is null.
        /// </summary>
        static MVCI_PDU_API_ROOT CreateEmptyRDF()
        {
            return new MVCI_PDU_API_ROOT();
        }

        #endregion

        #region System Helper Functions
        static string ConvertUriToPath(String fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    Uri uri = new Uri(fileName);
                    return uri.AbsoluteUri;
                }
                catch { }
            }
            return fileName;
        }

        /// <summary>
        /// Deletes the root file after stripping the prefix and returns false on any exception
        /// instead of throwing. File.Delete does not throw for a file that is already gone.
        /// </summary>
        static bool DeleteRDF(String fileName)
        {
            bool bSuccess = true;
            try
            {

                fileName = fileName.Replace(fileUri, "").Trim();
                FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.AllAccess, fileName);
                permission.AddPathList(FileIOPermissionAccess.Read | FileIOPermissionAccess.Write, fileName);

                permission.Demand();
                System.IO.File.Delete(fileName);
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Deletes an HKLM key only when it holds no values, so a key still carrying another
        /// product's values survives. Any failure returns false, including a missing key
        /// (OpenSubKey gives null) or a key that still has subkeys.
        /// </summary>
        static bool RemoveRegistryEntry(String regKeyName)
        {
            bool bSuccess = true;
            RegistryKey keyToDelete = null;
            int valuecount = 0;
            try
            {
                RegistryPermission permission = new RegistryPermission(RegistryPermissionAccess.AllAccess, regKeyName);
                permission.AddPathList(RegistryPermissionAccess.Read | RegistryPermissionAccess.Write, regKeyName);

                permission.Demand();
                // The hive prefix is cut off because OpenSubKey takes a path relative to
                // LocalMachine, so the argument must begin with exactly that prefix.
                keyToDelete = Registry.LocalMachine.OpenSubKey(regKeyName.Substring("HKEY_LOCAL_MACHINE\\".Length), true);
                valuecount = keyToDelete.ValueCount;
                keyToDelete.Close();
                // For example, the parent supplier key holds no values of its own. Once its child
                // key has been deleted it has no subkeys either, so it is removed.
                if (valuecount == 0)
                {

                    Registry.LocalMachine.DeleteSubKey(regKeyName.Substring("HKEY_LOCAL_MACHINE\\".Length), false);
                }
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Deletes one named value from an HKLM key. A missing key or value counts as success,
        /// because the null key is skipped and DeleteValue is told not to throw.
        /// </summary>
        static bool RemoveSimulatorRegistryEntries(String regKeyName, String regValue)
        {
            bool bSuccess = true;
            RegistryKey keyToDelete = null;
            try
            {

                RegistryPermission permission = new RegistryPermission(RegistryPermissionAccess.AllAccess, regKeyName);
                permission.AddPathList(RegistryPermissionAccess.AllAccess, regKeyName);

                permission.Demand();
                keyToDelete = Registry.LocalMachine.OpenSubKey(regKeyName.Substring("HKEY_LOCAL_MACHINE\\".Length), true);
                if (keyToDelete != null)
                {
                    keyToDelete.DeleteValue(regValue, false);
                }
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                // Releases the key handle on both the success and the failure path.
                if (keyToDelete != null)
                {
                    keyToDelete.Close();
                    keyToDelete = null;
                }
            }

            return bSuccess;
        }
        #endregion
        /// <summary>
        /// Passes only the RP1210 flag, so the parser always installs, whatever the third argument
        /// is.
        /// </summary>
        public static void CreateRP1210(String installerPath, String pduapiRootFolder, bool removeSyrarioFromRDF = false)
        {
            PduApiRootXmlParser(installerPath, pduapiRootFolder, true);
        }


        /// <summary>
        /// Passes removeSyrarioFromRDF through, true by default, so the parser removes the RP1210
        /// entry; passing false installs it instead.
        /// </summary>
        public static void RemoveRP1210(String installerPath, String pduapiRootFolder, bool removeSyrarioFromRDF = true)
        {
            PduApiRootXmlParser(installerPath, pduapiRootFolder, true, removeSyrarioFromRDF);
        }

        /// <summary>
        /// Maps Environment.OSVersion to a short Windows name by platform and version numbers. For
        /// example, NT 6.0 gives "Vista" and any other 6.x gives "7"; major versions that are not
        /// listed give an empty string.
        /// </summary>
        static string getOSInfo()
        {
            //Get Operating system information.
            OperatingSystem os = Environment.OSVersion;
            //Get version information about the os.
            Version vs = os.Version;

            //Variable to hold our return value
            string operatingSystem = "";

            if (os.Platform == PlatformID.Win32Windows)
            {
                //This is a pre-NT version of Windows
                switch (vs.Minor)
                {
                    case 0:
                        operatingSystem = "95";
                        break;
                    case 10:
                        operatingSystem = vs.Revision.ToString() == "2222A" ? "98SE" : "98";
                        break;
                    case 90:
                        operatingSystem = "Me";
                        break;
                    default:
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                switch (vs.Major)
                {
                    case 3:
                        operatingSystem = "NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "NT 4.0";
                        break;
                    case 5:
                        operatingSystem = vs.Minor == 0 ? "2000" : "XP";
                        break;
                    case 6:
                        operatingSystem = vs.Minor == 0 ? "Vista" : "7";
                        break;
                    default:
                        break;
                }

            }

            return operatingSystem;
        }
        /// <summary>
        /// Three modes follow from the flags: simulator install (bRp1210 false), RP1210 install
        /// (bRp1210 true), and removal of either kind when removeSyrarioFromRDF is true. The order
        /// is fixed: registry values first, then loading the root file, filtering entries, and
        /// finally writing or deleting.
        /// </summary>
        static void PduApiRootXmlParser(String installerPath, String pduapiRootFolder1, bool bRp1210, bool removeSyrarioFromRDF = false)
        {
            bool bInstalled = false;
            // The installer folder becomes a URI, for example C:\Inst\ becomes file:/C:/Inst/.
            // Entry URIs and the later prefix stripping both depend on this form.
            if (!removeSyrarioFromRDF)
            {
                installerPath = fileUri + installerPath.Replace("\\", "/");

                // Only the simulator install writes these values; an RP1210 install touches the
                // registry only for the root-file value further down.
                if (!bRp1210)
                {
                    // Set Simulator Registry Entries

                    Registry.SetValue(RDF_Registry.D_PDU_API_RootFile_Key_x86,
                        RDF_Simulator_Registry.SimulatorDefaultFilenameValue,
                        RDF_Simulator_Registry.SimulatorDefaultFilename);

                    Registry.SetValue(RDF_Registry.D_PDU_API_RootFile_Key_x86,
                        RDF_Simulator_Registry.SimulatorShortNameValue,
                        RDF_Simulator_Registry.SimulatorShortname);

                    getOSInfo();
                    // The simulator file and log folders live under the machine-wide application
                    // data folder and end with a backslash.
                    string pathtoappdata = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    string psvSetupDir = pathtoappdata + "\\DAVIE4\\D-PDU API Simulator\\.psvsim\\";

                    Registry.SetValue(RDF_Registry.D_PDU_API_RootFile_Key_x86,
                        RDF_Simulator_Registry.SimulatorFilesValue,
                        psvSetupDir);

                    // Set Pass-Thru Registry Entries
                    string installDrive = installerPath.Replace(fileUri, "").Trim();

                    // installDrive is the installer URI with file:/ removed, so its slashes stay
                    // forward: for example C:/Inst/ followed by the DLL name.
                    Registry.SetValue(RDF_Registry.RENTADEX_D_PDU_API_Key_x86,
                        RDF_Simulator_Registry.PassThruDllString,
                        installDrive + RDF_Syrario_Default.LIBRARY_FILE_URI);

                    string psvLogDir = pathtoappdata + "\\DAVIE4\\D-PDU API Simulator\\.psvlog\\";

                    Registry.SetValue(RDF_Registry.RENTADEX_D_PDU_API_Key_x86,
                        RDF_Simulator_Registry.PassThruLogString,
                        psvLogDir);

                    // The debug id is stored as DWORD 0 rather than a string, so the value kind
                    // has to be given explicitly.
                    Registry.SetValue(RDF_Registry.RENTADEX_D_PDU_API_Key_x86,
                        RDF_Simulator_Registry.PassThruIdString,
                        0, RegistryValueKind.DWord);
                }
            }
            else if (!bRp1210)
            {
                // Delete Simulator Registry Entries
                RemoveSimulatorRegistryEntries(RDF_Registry.D_PDU_API_RootFile_Key_x86,
                    RDF_Simulator_Registry.SimulatorDefaultFilenameValue);
                // Removal clears the same six values that install sets. Each call tolerates a
                // missing value, so removal can run even after a partial install.
                RemoveSimulatorRegistryEntries(RDF_Registry.D_PDU_API_RootFile_Key_x86,
                    RDF_Simulator_Registry.SimulatorShortNameValue);
                RemoveSimulatorRegistryEntries(RDF_Registry.D_PDU_API_RootFile_Key_x86,
                    RDF_Simulator_Registry.SimulatorFilesValue);

                // Delete Pass-Thru Registry Entries
                RemoveSimulatorRegistryEntries(RDF_Registry.RENTADEX_D_PDU_API_Key_x86,
                    RDF_Simulator_Registry.PassThruDllString);
                RemoveSimulatorRegistryEntries(RDF_Registry.RENTADEX_D_PDU_API_Key_x86,
                    RDF_Simulator_Registry.PassThruLogString);
                RemoveSimulatorRegistryEntries(RDF_Registry.RENTADEX_D_PDU_API_Key_x86,
                    RDF_Simulator_Registry.PassThruIdString);
            }

            // new_entries collects the existing entries that are neither this product's nor
            // placeholders.
            MVCI_PDU_API_ROOT rdf = null;
            List<MVCI_PDU_API> new_entries = new List<MVCI_PDU_API>();
            String rootRDF_file;

            rootRDF_file = (String)Registry.GetValue(RDF_Registry.D_PDU_API_RootFile_Key_x86,
                    RDF_Registry.RootFileValue, null);

            // GetValue returns null when the key or value is missing, which here means no root
            // file has been registered.
            if (rootRDF_file == null)
            {
                System.Diagnostics.Trace.WriteLine("HKEY_LOCAL_MACHINE\\SOFTWARE\\D-PDU API does not exist");
                if (removeSyrarioFromRDF == false)
                {
                    // A new root path is the trimmed folder plus the file name and is registered
                    // right away; the empty root gets written later by the install branch.
                    String pduapiRootFolder = pduapiRootFolder1.Trim();
                    rootRDF_file = pduapiRootFolder + RDF_Syrario_Default.PDU_API_ROOT_FILE;
                    Registry.SetValue(RDF_Registry.D_PDU_API_RootFile_Key_x86, RDF_Registry.RootFileValue,
                        rootRDF_file);
                    rdf = CreateEmptyRDF();
                }
                else
                {
                    // Removing with no registered root file leaves nothing to edit, so the key
                    // cleanup below is skipped as well.
                    return;
                }
            }
            else
            {

                // A missing or unparseable file ends the run with a console message before
                // anything is written or deleted.
                rdf = ParseRDF(rootRDF_file);
                if (rdf != null)
                {
                    // A root with no entries leaves bInstalled false and new_entries empty.
                    if (rdf.MVCI_PDU_API != null)
                    {
                        String supplierName = RDF_Syrario_Default.SUPPLIER_NAME;
                        String simSupplierName = RDF_Syrario_Default.SIMULATOR_SUPPLIER_NAME;
                        String tdsDescription = RDF_Syrario_Default.DESCRIPTION;
                        // RP1210 mode swaps in its own supplier name and description. The
                        // simulator supplier name stays a second match, so in either mode an entry
                        // with that supplier and the mode's description counts as installed.
                        if (bRp1210)
                        {
                            supplierName = RDF_Syrario_RP1210.SUPPLIER_NAME;
                            tdsDescription = RDF_Syrario_RP1210.DESCRIPTION;
                        }
                        foreach (MVCI_PDU_API entry in rdf.MVCI_PDU_API)
                        {
                            // Matching entries and placeholders are left out of new_entries, so
                            // rewriting the file from it drops them. For example, entries A
                            // (other), B (this product) and P (placeholder) give new_entries = [A]
                            // and bInstalled true.
                            if ((entry.SUPPLIER_NAME == supplierName) && (entry.DESCRIPTION == tdsDescription))
                            {
                                bInstalled = true;
                            }
                            else if ((entry.SUPPLIER_NAME == simSupplierName) && (entry.DESCRIPTION == tdsDescription))
                            {
                                bInstalled = true;
                            }
                            else if (entry.SHORT_NAME != Syrario_D_PDU_API)//don't save loaders if blank record has been added as placeholder
                            {
                                new_entries.Add(entry);

                            }
                        }
                    }
                }
                else
                {
                    Console.WriteLine("FATAL Error: RDF could not be parsed (Does not match schema or is not present)");
                    return;
                }
            }

            // Not yet installed, so a fresh entry is appended. The list is rebuilt from the parsed
            // array minus placeholders; with nothing matched, that equals new_entries.
            if (bInstalled == false && (removeSyrarioFromRDF == false))
            {
                MVCI_PDU_API tdsEntry = null;

                if (tdsEntry == null)
                {
                    if (bRp1210)
                    {
                        tdsEntry = build_Rp1210_TDS_RDF_Entry(installerPath);
                    }
                    else
                    {
                        tdsEntry = build_default_TDS_RDF_Entry(installerPath);
                    }
                }

                if (rdf.MVCI_PDU_API != null)
                {
                    // Two copies are kept because the loop enumerates one while removing from the
                    // other; removing from the list being enumerated would throw.
                    List<MVCI_PDU_API> copy_of_rdflist = ((IEnumerable<MVCI_PDU_API>)rdf.MVCI_PDU_API).ToList<MVCI_PDU_API>();


                    //Remove placeholder record to PDU_API_Root.xml where the short name is "Syrario_D_PDU_API"
                    List<MVCI_PDU_API> copy_of_rdflist2 = ((IEnumerable<MVCI_PDU_API>)rdf.MVCI_PDU_API).ToList<MVCI_PDU_API>();
                    if (copy_of_rdflist != null)
                    {
                        foreach (MVCI_PDU_API api in copy_of_rdflist)
                        {
                            if (api.SHORT_NAME == Syrario_D_PDU_API)
                            {
                                copy_of_rdflist2.Remove(api);
                            }
                        }
                    }


                    new_entries = copy_of_rdflist2;
                }

                // For example, a new root file gets a single entry, while an existing file holding
                // A and a placeholder becomes A plus the new entry.
                new_entries.Add(tdsEntry);

                rdf.MVCI_PDU_API = new_entries.ToArray();
                // WriteRDF replaces the whole file, so this array becomes the file's complete
                // content.
                WriteRDF(rootRDF_file, rdf);
            }
            else
            {

                // This product's entry is either removed or replaced here; a removal that matched
                // nothing changes neither the file nor the keys.
                if (bInstalled)
                {
                    if (removeSyrarioFromRDF == true)
                    {
                        // When no other entries remain, the root-file value is dropped and the
                        // file deleted rather than writing an empty list.
                        if (new_entries.Count == 0)
                        {
                            RemoveSimulatorRegistryEntries(RDF_Registry.D_PDU_API_RootFile_Key_x86,
                                RDF_Registry.RootFileValue);
                            DeleteRDF(rootRDF_file);
                        }
                        else
                        {
                            rdf.MVCI_PDU_API = new_entries.ToArray();
                            WriteRDF(rootRDF_file, rdf);
                        }

                        // The child supplier key is tried before its parent so the parent can be
                        // found empty. Each key is deleted only if it holds no values.
                        RemoveRegistryEntry(RDF_Registry.D_PDU_API_RootFile_Key_x86);
                        RemoveRegistryEntry(RDF_Registry.RENTADEX_D_PDU_API_Key_x86);
                        RemoveRegistryEntry(RDF_Registry.RENTADEX_Key_x86);
                        
                        return;
                    }

                    // A reinstall: old matching entries were already filtered out, so appending
                    // one fresh entry replaces them instead of duplicating them, for example [A,
                    // old] becomes [A, new].
                    MVCI_PDU_API tdsEntry = null;
                    if (bRp1210)
                    {
                        tdsEntry = build_Rp1210_TDS_RDF_Entry(installerPath);
                    }
                    else
                    {
                        tdsEntry = build_default_TDS_RDF_Entry(installerPath);
                    }
                    new_entries.Add(tdsEntry);
                    rdf.MVCI_PDU_API = new_entries.ToArray();
                    WriteRDF(rootRDF_file, rdf);
                }
            }
        }

        /// <summary>
        /// Simulator entry point: removeSyrarioFromRDF true removes the simulator values and entry,
        /// false installs them.
        /// </summary>
        public static void CreatePDU(String installerPath, String pduapiRootFolder, bool removeSyrarioFromRDF = false)
        {
            PduApiRootXmlParser(installerPath, pduapiRootFolder, false, removeSyrarioFromRDF);
        }

    }
}
