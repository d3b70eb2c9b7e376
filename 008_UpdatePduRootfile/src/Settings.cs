using System;
using System.IO;
using System.Runtime;
using Microsoft.Win32;

namespace UpdatePduRootfile
{
    internal class Settings
    {
        internal const string IDString = "<SHORT_NAME>MISATIX_DAVIE4_Simulator</SHORT_NAME>";
        internal const string PDURegpath = @"SOFTWARE\D-PDU API\";
        internal const string PDURegname = @"Root File";
        internal const string PDUFileHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                                            "<MVCI_PDU_API_ROOT xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" MVCI_PART2_STANDARD_VERSION=\"2.2.0\">\n";
        internal const string PDUFileFooter = "</MVCI_PDU_API_ROOT>";
      
        public string PduRootFilePath { get; internal set; }
 
        public string ProgramFilesPDUAPIPath
        {
            get
            {
                if (Environment.Is64BitProcess || !Environment.Is64BitOperatingSystem)
                {
                    return @"C:\Program Files\D-PDU API\pdu_api_root.xml";
                }
                return @"C:\Program Files (x86)\D-PDU API\pdu_api_root.xml";
            }
        }
       
        public Settings()
        {
            ShowInfo();
        }
        /// <summary>
        /// This method inserts new PDU entries into the D-PDU Api root file if they
        /// are missing. The fragment takes the place of the file footer.
        /// </summary>
        internal void FixPDURootFile()
        {
            Console.WriteLine("Installing D_PDU root entries");
            GetPduRootPathFromRegistry();
            // we now know the path to the pdu root file, 
            CreateDefaultPduRootFileIfNeeded();
            AddDefaultPDUEntriesIfNeeded();
        }

        private void AddDefaultPDUEntriesIfNeeded()
        {
            var pduTxt = File.ReadAllText(PduRootFilePath);
            if (pduTxt.Contains(IDString))
            {
                Console.WriteLine("File: " + PduRootFilePath + " already contains MisatixPDUSimulator entry(ies). No ac");
            }
            else
            {
                Console.WriteLine("File: " + PduRootFilePath + " does not contain MisatixPDUSimulator entry(ies) add them");
                // we need to add the default MISATIX PDU api root file fragment to the existing file
                var PDUfragment = File.ReadAllText(GetPDUFragmentPath());
                // construct the new file text 
                var newPDUText = AddDefaultPDUEntries(pduTxt, PDUfragment);
                File.WriteAllText(PduRootFilePath, newPDUText);

            }
        }
        /// <summary>
        /// Only called during uninstall
        /// </summary>
        private void RemovePDUEntriesForUnInstall()
        {
            var pduTxt = File.ReadAllText(PduRootFilePath);
            if (pduTxt.Contains(IDString))
            {
                Console.WriteLine("File: " + PduRootFilePath + " contains MisatixPDUSimulator entry(ies). Remove them");
                // we need to remove default simulator
                var PDUfragment = File.ReadAllText(GetPDUFragmentPath());
                var newPDUText = RemoveDefaultPDUEntries(pduTxt, PDUfragment);
                newPDUText = RecoverPDUFooterIfNeeded(newPDUText);
                File.WriteAllText(PduRootFilePath, newPDUText);
            }
            else
            {
                Console.WriteLine("File: " + PduRootFilePath +
                                  " does not contain '<SHORT_NAME>MISATIX_DAVIE4_Simulator</SHORT_NAME> , this was unexpected as we are uninstalling");

            }
        }
        /// <summary>
        /// If we deleted the PDU footer 
        /// </summary>
        private static string RecoverPDUFooterIfNeeded(string newPDUText)
        {
            if (!newPDUText.Contains(PDUFileFooter))
            {
                newPDUText += PDUFileFooter;
            }
            return newPDUText;
        }

        private string AddDefaultPDUEntries(string pduTxt, string PDUfragment)
        {
            return pduTxt.Replace(PDUFileFooter, PDUfragment);
        }

        private string RemoveDefaultPDUEntries(string pduTxt, string PDUfragment)
        {
            if (pduTxt.Contains(PDUfragment)) // remove first time
            {
                return pduTxt.Replace(PDUfragment, "");
            }
            Console.WriteLine("Could not find '" + PDUfragment + "' in '" + pduTxt + "' ");
            return pduTxt;
        }

        public void ShowInfo()
        {
            Console.WriteLine("OS/CPU arch      : "+ (Environment.Is64BitOperatingSystem?"64 bit":"32 bit"));
            Console.WriteLine("Process runs as  : " + (Environment.Is64BitProcess ? "64 bit" : "32 bit"));

        }

        public string GetPDUApiRootFilePath()
        {
            using (RegistryKey rkPath = Registry.LocalMachine.OpenSubKey(PDURegpath))
            {
                if (rkPath == null) // W64/W32 Process is not able to find this key
                {
                    return null;
                }
                String val = (string)rkPath.GetValue(PDURegname);
                return val;
            }
        }

        public void GetPduRootPathFromRegistry()
        {
            this.PduRootFilePath = GetPDUApiRootFilePath();

            if (this.PduRootFilePath == null)
            {
                Console.WriteLine("Key not found KEY_LOCAL_MACHINE");
                CreatePduRootPathInRegistryIfNeeded();                // if we have the registry rights, we will create it...
                this.PduRootFilePath = GetPDUApiRootFilePath(); ; // right value;
            }
            if (this.PduRootFilePath == null) // no valid key found, try to update
            {
                // not recoverable
                throw new Exception("Could not create registry key:" + PDURegpath);
            }

            Console.WriteLine("Key found, value = " + this.PduRootFilePath);
        }

        //Check, if the referenced file exists and it is not empty.
        //If none of these conditions is met, a new default one is created.
        private void CreateDefaultPduRootFileIfNeeded()
        {
            if (PduRootFilePath == null)
            {
                throw new Exception("PduRootFilePath is null");
            }
            bool needsRecreation = File.Exists(PduRootFilePath);
            if (needsRecreation) 
            { 
                if ((new FileInfo(PduRootFilePath).Length < 200)) // file exits is shorter than an empty pdu root file, delete it
                {
                    File.Delete(PduRootFilePath);
                    if (File.Exists(PduRootFilePath))
                    {
                        throw new Exception("Could not delete corrupt file: " + PduRootFilePath);
                    }
                    needsRecreation = false; // no file, recreate it outside the if-block
                }
            }
            if (!needsRecreation)
            {
                CreateDefaultEmptyPduRootFile(PduRootFilePath);
            }
        }

        /// <summary>
        /// Creates or fails
        /// </summary>
        /// <param name="targetpduRootFilePath"> 
        /// The pathname of the recreated PDU entry
        /// </param>
        private void CreateDefaultEmptyPduRootFile(string targetpduRootFilePath)
        {
            try
            {
                // Construct a FileInfo for given file pathname.
                FileInfo file = new FileInfo(targetpduRootFilePath);
                Directory.CreateDirectory(file.DirectoryName);
                // create file, replace if it already exists
                File.WriteAllText(targetpduRootFilePath, PDUFileHeader);
                File.AppendAllText(targetpduRootFilePath, PDUFileFooter);
                
            }
            catch (Exception ex)
            {
                Console.WriteLine("CreateDefaultEmptyPduRootFileS: defaultPduRootFilePath"+ targetpduRootFilePath + "  exception:  " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// This wants to find a resource fragment:
        /// </summary>
        private static string GetPDUFragmentPath()
        {
            string filename = "pdu_api_root.default_32bit.xml";
            if (Environment.Is64BitProcess)
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    filename = "pdu_api_root.default_64bit.xml"; // this is a 64 bit process running on a 64 bit os
                }
                else
                {
                    throw new Exception("Invalid platform: 64 bit executable process on 32 Bit Windows OS");
                }
            }
            else
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    filename = "pdu_api_root.default_32bitx64.xml";
                }
                else
                {
                    filename = "pdu_api_root.default_32bit.xml";
                }
            }

            return AppDomain.CurrentDomain.BaseDirectory + filename;
        }

        /// <summary>
        /// A process mode might decide to hide it from the registry read... 
        /// </summary>
        private bool CreatePduRootPathInRegistryIfNeeded()
        {
            var OK = false;
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PDURegpath))
                {
                    key.SetValue(PDURegname, ProgramFilesPDUAPIPath);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
                if (Environment.Is64BitProcess)
                {
                    if (Environment.Is64BitOperatingSystem)
                {
                    Console.WriteLine(@"Created key (64 Bit), actual location is:  HKLM\SOFTWARE\D-PDU API\Root File");
                    OK = true;
                    }
                    else
                    {
                    Console.WriteLine(@"This is an unsupported system (64 bit Process on 32 bit OS");
                    OK = false;
                    }
                }
                else
                {
                    
                   if (Environment.Is64BitOperatingSystem)
                   {
                    Console.WriteLine(@"Created key, (32 bit process on 64 bit OS) actual location is:  HKLM\SOFTWARE\WOW6432Node\D-PDU API\Root File");
                    OK = true;
                   }
                   else
                    {
                    Console.WriteLine(@"Created key (32 bit), actual location is:  HKLM\SOFTWARE\D-PDU API\Root File");
                    OK = true;
                    }
                }

            return OK;
        }
        /// <summary>
        /// Removes the Misatix DPU API Tool Simulator from the D-PDU Api root file if they are there for uninstalling
        /// </summary>
        internal void UninstallPDURootEntry()
        {
            Console.WriteLine("Uninstalling D_PDU root entries");
            PduRootFilePath = GetPDUApiRootFilePath();
            if (PduRootFilePath != null)
            {
                RemovePDUEntriesForUnInstall();
            }
            Console.WriteLine("Done uninstalling D_PDU root entries");
        }
    }
}
