using System.Text;
using System.Net.NetworkInformation;
using System.Management;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Collections;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    public static class Hardware
    {
        private static string mId;

        public static string Id
        {
            get { if (mId == null) { mId = DetermineHardwareID(); } return mId; }
        }

        internal static void ClearCache()
        {
            mId = null;
        }

        private static string DetermineHardwareID()
        {
            return GetHash((GetCPUID() + GetMotherBoardID() + GetBIOSSerial()));
        }

        private static string GetCPUID()
        {
            string cpuID = string.Empty;
            if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
            {
                // Off Windows: vendor, family, model and stepping (or the ARM part fields) of the first processor.
                string[] keys = { "vendor_id", "cpu family", "model", "stepping", "CPU implementer", "CPU architecture", "CPU variant", "CPU part", "CPU revision" };
                foreach (string line in ReadOffWindows("/proc/cpuinfo").Split('\n'))
                {
                    if (line.Trim().Length == 0 && cpuID.Length > 0) break;
                    string[] kv = line.Split(':');
                    if (kv.Length == 2 && System.Array.IndexOf(keys, kv[0].Trim()) >= 0) cpuID += kv[1].Trim();
                }
                return cpuID;
            }

            ManagementClass mc = new ManagementClass("Win32_Processor");
            foreach (ManagementObject mo in mc.GetInstances())
            {
                if (cpuID == string.Empty)
                {
                    cpuID = mo.Properties["ProcessorId"].Value.ToString();
                }
            }
            return cpuID;
        }

        private static string GetMotherBoardID()
        {
            if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
                return ReadOffWindows("/sys/class/dmi/id/board_serial");
            ManagementClass mbs = new ManagementClass("Win32_BaseBoard");
            ManagementObjectCollection mbsList = mbs.GetInstances();

            try
            {
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = mbsList.GetEnumerator();
                enumerator.MoveNext();
                ManagementObject mo = (ManagementObject)enumerator.Current;
                return mo.Properties["SerialNumber"].Value.ToString();
            }
            catch
            {
            }
            return string.Empty;
        }

        private static string ReadOffWindows(string path)
        {
            try { return System.IO.File.ReadAllText(path).Trim(); }
            catch { return string.Empty; }
        }

        private static string GetMacAddress()
        {
            string MacAddress = "";
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                PhysicalAddress address = adapter.GetPhysicalAddress();
                MacAddress += address.ToString();
            }
            return MacAddress;
        }

        private static string GetWindowsProductKey()
        {
            string productID = string.Empty;
            byte[] digitalProductId = null;
            RegistryKey rk = null;

            rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", false);

            if (rk != null)
            {
                digitalProductId = rk.GetValue("DigitalProductId") as byte[];
                rk.Close();
            }

            if (digitalProductId != null)
            {
                productID = DecodeProductKey(digitalProductId);
            }

            return productID;
        }

        public static string GetHardDiskSerial()
        {
            if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
            {
                // Off Windows: the first volume id the system lists.
                string[] ids = System.IO.Directory.Exists("/dev/disk/by-uuid") ? System.IO.Directory.GetFileSystemEntries("/dev/disk/by-uuid") : new string[0];
                System.Array.Sort(ids);
                return ids.Length > 0 ? System.IO.Path.GetFileName(ids[0]) : string.Empty;
            }
            ManagementObjectSearcher theSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk");

            foreach (ManagementObject currentObj in theSearcher.Get())
            {
                try
                {
                    string wmiData = currentObj.GetPropertyValue("VolumeSerialNumber").ToString();
                    return wmiData;
                }
                catch
                {
                }
            }
            return string.Empty;
        }

        public static string GetBIOSSerial()
        {
            if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
                return ReadOffWindows("/sys/class/dmi/id/product_serial");
            ManagementObjectSearcher theSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");

            foreach (ManagementObject currentObj in theSearcher.Get())
            {
                try
                {
                    string wmiData = currentObj.GetPropertyValue("SerialNumber").ToString();
                    return wmiData;
                }
                catch
                {
                }
            }
            return string.Empty;
        }

        private static string DecodeProductKey(byte[] digitalProductId)
        {
            char[] digits = new char[] {'B', 'C', 'D', 'F', 'G', 'H', 'J', 
                                        'K', 'M', 'P', 'Q', 'R', 'T', 'V', 
                                        'W', 'X', 'Y', '2', '3', '4', '6', 
                                        '7', '8', '9'};
            char[] decodedChars = new char[29];
            ArrayList listOfBS = new ArrayList();

            //Offset of first part of Product Key (the serial number asked during installation) is 52,
            for (int i = 52; i <= 67; i++)
            {
                listOfBS.Add(digitalProductId[i]);
            }

            for (int i = 28; i >= 0; i--)
            {
                if ((i + 1) % 6 == 0)
                {
                    decodedChars[i] = '-';
                }
                else
                {
                    int remainder = 0;
                    for (int j = 14; j >= 0; j--)
                    {
                        int Quo = ((remainder << 8) | (byte)listOfBS[j]);
                        listOfBS[j] = (byte)(Quo / 24);
                        remainder = Quo % 24;
                        decodedChars[i] = digits[remainder];
                    }
                }
            }

            return new string(decodedChars);
        }

        private static string GetHash(string s)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] bytes = encoding.GetBytes(s);
            provider.ComputeHash(bytes);
            return GetHexString(provider.ComputeHash(bytes));
        }

        private static string GetHexString(byte[] bt)
        {
            string hexString = string.Empty;

            for (int i = 0; i < bt.Length; i++)
            {
                byte b = bt[i];
                int n, n1, n2;
                n = (int)b;
                n1 = n & 15;
                n2 = (n >> 4) & 15;

                if (n2 > 9)
                {
                    hexString += ((char)(n2 - 10 + (int)'A')).ToString();
                }
                else
                {
                    hexString += n2.ToString();
                }

                if (n1 > 9)
                {
                    hexString += ((char)(n1 - 10 + (int)'A')).ToString();
                }
                else
                {
                    hexString += n1.ToString();
                }

                if ((i + 1) != bt.Length && (i + 1) % 2 == 0)
                {
                    hexString += "-";
                }
            }
            return hexString;
        }

    }
}
