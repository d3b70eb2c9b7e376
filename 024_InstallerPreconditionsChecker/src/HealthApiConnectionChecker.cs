using System;
using System.IO;
using System.Linq;
using System.Net;
using InstallerPreconditionsChecker.Properties;

namespace InstallerPreconditionsChecker
{
    public static class HealthApiConnectionChecker
    {

        public static string PATH_INSTALLER_FOLDER = Settings.Default.InstallerFolderPath;

        public static bool isConnectionOk()
        {

            string taskDataFilePath = findPathToTaskDataFile();

            if (String.IsNullOrEmpty(taskDataFilePath))
            {
                Logger.WriteMessageToLogFile("Unable to find TaskData.xml file in " + PATH_INSTALLER_FOLDER + " folder.");

                return false;
            }

            string urlHealthCheckApi = findUrlOfHealthCheckApi(taskDataFilePath);

            if (urlHealthCheckApi == "Error")
            {
                return false;
            }

            string possibleErrorMessage = checkWebRequestToApi(urlHealthCheckApi);
            if (possibleErrorMessage != "OK")
            {
                Logger.WriteMessageToLogFile(possibleErrorMessage);

                return false;

            }

            return true;

        }

        private static string findPathToTaskDataFile()
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(PATH_INSTALLER_FOLDER);
            string result = String.Empty;

            foreach (DirectoryInfo dirInfo in directoryInfo.EnumerateDirectories().OrderByDescending(d => d.CreationTime))
            {
                if (dirInfo.Name.Contains("Installer-v"))
                {
                    string folderPathInstaller = dirInfo.FullName;

                    if (File.Exists(folderPathInstaller + "\\" + $"TaskData_Engine-Columbus.xml"))
                    {
                        result = folderPathInstaller + "\\" + $"TaskData_Engine-Columbus.xml";
                        break;
                    }
                    else if (File.Exists(folderPathInstaller + "\\" + $"TaskData_Truck-Eindhoven.xml"))
                    {
                        result = folderPathInstaller + "\\" + $"TaskData_Truck-Eindhoven.xml";
                        break;
                    }
                    else
                    {

                        result = folderPathInstaller + "\\" + $"TaskData.xml";
                        break;
                    }

                }
            }

            return result;

        }

        private static string findUrlOfHealthCheckApi(string taskDataFilePath)
        {

            if (taskDataFilePath.Contains("Eindhoven"))
            {
                return Settings.Default.urlHealthCheckApiEU;
            }

            if (taskDataFilePath.Contains("Columbus"))
            {
                return Settings.Default.urlHealthCheckApiNA;
            }

            return findUrlOfHealthCheckApiFromTaskData(taskDataFilePath);
        }

        private static string findUrlOfHealthCheckApiFromTaskData(string taskDataFilePath)
        {
            string content = ReadTextFile(taskDataFilePath);

            if (String.IsNullOrEmpty(content) || content.Contains("File not exist") || content.Contains("Error"))
            {
                Logger.WriteMessageToLogFile("Either TaskData.xml file doesn't exist or error in reading it.");
                return "Error";
            }

            if (content.Contains("_EU"))
            {
                return Settings.Default.urlHealthCheckApiEU;
            }
            else
            {
                if (content.Contains("_NA"))
                {
                    return Settings.Default.urlHealthCheckApiNA;
                }
                else
                {
                    Logger.WriteMessageToLogFile("Unable to determine if EU or NA variant from TaskData.xml file.");
                    return "Error";
                }
            }
        }

        private static String ReadTextFile(String filePathAndName)
        {
            if (!File.Exists(filePathAndName))
            {
                return "File not exist.";
            }

            String fileContent = String.Empty;

            StreamReader reader = new StreamReader(filePathAndName);

            try
            {
                fileContent = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception ex)
            {
                return "Error: " + ex.ToString();
            }

            return fileContent;

        }

        private static string checkWebRequestToApi(string urlHealthCheckApi)
        {
            HttpWebResponse response = null;

            try
            {
                var request = WebRequest.Create(urlHealthCheckApi);
                request.Proxy = WebRequest.GetSystemWebProxy();
                request.Proxy.Credentials = CredentialCache.DefaultCredentials;

                response = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception e)
            {
                string errorMsg = e.ToString();
                return errorMsg;

            }

            string httpResponseState = response.StatusCode.ToString();
            response.Close();

            return httpResponseState;

        }



    }

}
