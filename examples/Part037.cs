using System;
using System.Globalization;
using MISATIX.EVDATRA.VPDReporting.Resources;

namespace Examples
{
    // 037 VPDReporting.Resources: Examples.exe 037 [culture]: captions read through the typed properties.
    public static class Part037
    {
        public static int Run(string[] args)
        {
            if (args.Length > 0)
                LogFileTranslations.Culture = PCIPMCI2Translations.Culture = new CultureInfo(args[0]);
            Console.WriteLine("LogFileTranslations.DavieIVDiagnosticLogfile = " + LogFileTranslations.DavieIVDiagnosticLogfile);
            Console.WriteLine("LogFileTranslations.log00ReportIddetailedview = " + LogFileTranslations.log00ReportIddetailedview);
            Console.WriteLine("LogFileTranslations.StartTime = " + LogFileTranslations.StartTime);
            Console.WriteLine("PCIPMCI2Translations.ActualVehicleDistance = " + PCIPMCI2Translations.ActualVehicleDistance);
            Console.WriteLine("PCIPMCI2Translations.VehicleInformation = " + PCIPMCI2Translations.VehicleInformation);
            return 0;
        }
    }
}
