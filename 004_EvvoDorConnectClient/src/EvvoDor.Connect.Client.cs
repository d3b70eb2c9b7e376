namespace EvvoDor.Connect.Client {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///Implementation of the LACLib10.Notification V8 OCX interface.
    ///This interface allows you to view the properties of an available update, download the 
    ///update, execute the update, and cancel a download.
    ///</summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("23BF34E5-5C31-49CF-BB68-1EEE96EAC0A2")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface INotification6 {
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
        System.Array GetAuthenticationParameters();
        
        int Authenticate([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object values, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object response);
        
        void AutoAuthenticate();
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetProperty([System.Runtime.InteropServices.In()] NotificationProperty property);
        
        void SetProperty([System.Runtime.InteropServices.In()] NotificationProperty property, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string value);
        
        bool IsNextUse();
        
        bool IsUpdate();
        
        bool IsMessage();
        
        bool Download([System.Runtime.InteropServices.In()] bool cilent, [System.Runtime.InteropServices.In()] bool background, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string destination = "");
        
        void Execute();
        
        void DownloadAndExecute();
        
        bool IsDownloadInProgress();
        
        void CancelUpdate();
        
        void SetComplete([System.Runtime.InteropServices.In()] bool deleteLocalFile);
        
        void SetLauncherInterface([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ILauncher pLauncher);
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetDownloadErrorDescription([System.Runtime.InteropServices.In()] int languageID = 1033);
        
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        bool __ScheduleDownload();
    }
    
    /// <summary>
    ///Implementation of the LACLib10.Notification V9 OCX interface.
    ///This interface allows you to view the properties of an available update, download the 
    ///update, execute the update, and cancel a download.
    ///</summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("12A9C800-E7AE-4CF1-8D42-BD30AEE223A1")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface INotification7 : INotification6 {
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
        new System.Array GetAuthenticationParameters();
        
        new int Authenticate([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object values, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object response);
        
        new void AutoAuthenticate();
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        new string GetProperty([System.Runtime.InteropServices.In()] NotificationProperty property);
        
        new void SetProperty([System.Runtime.InteropServices.In()] NotificationProperty property, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string value);
        
        new bool IsNextUse();
        
        new bool IsUpdate();
        
        new bool IsMessage();
        
        new bool Download([System.Runtime.InteropServices.In()] bool cilent, [System.Runtime.InteropServices.In()] bool background, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string destination = "");
        
        new void Execute();
        
        new void DownloadAndExecute();
        
        new bool IsDownloadInProgress();
        
        new void CancelUpdate();
        
        new void SetComplete([System.Runtime.InteropServices.In()] bool deleteLocalFile);
        
        new void SetLauncherInterface([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ILauncher pLauncher);
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        new string GetDownloadErrorDescription([System.Runtime.InteropServices.In()] int languageID = 1033);
        
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        new bool __ScheduleDownload();
        
        void PauseDownload();
    }
    
    /// <summary>
    ///Implementation of the LACLib10.Notification V10 OCX interface.
    ///This interface allows you to view the properties of an available update, download the 
    ///update, execute the update, and cancel a download.
    ///</summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("DEE09E96-C89C-4D02-9972-7358898EC5E1")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface INotification8 : INotification7, INotification6 {
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_VARIANT)]
        new System.Array GetAuthenticationParameters();
        
        new int Authenticate([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object values, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object response);
        
        new void AutoAuthenticate();
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        new string GetProperty([System.Runtime.InteropServices.In()] NotificationProperty property);
        
        new void SetProperty([System.Runtime.InteropServices.In()] NotificationProperty property, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string value);
        
        new bool IsNextUse();
        
        new bool IsUpdate();
        
        new bool IsMessage();
        
        new bool Download([System.Runtime.InteropServices.In()] bool cilent, [System.Runtime.InteropServices.In()] bool background, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string destination = "");
        
        new void Execute();
        
        new void DownloadAndExecute();
        
        new bool IsDownloadInProgress();
        
        new void CancelUpdate();
        
        new void SetComplete([System.Runtime.InteropServices.In()] bool deleteLocalFile);
        
        new void SetLauncherInterface([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ILauncher pLauncher);
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        new string GetDownloadErrorDescription([System.Runtime.InteropServices.In()] int languageID = 1033);
        
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        new bool __ScheduleDownload();
        
        new void PauseDownload();
        
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string QueryValue([System.Runtime.InteropServices.In()] UpdateProperty property);
        
        bool ScheduleDownload();
    }
    
    /// <summary>
    ///Implementation of the LACLib10.NotificationCollection OCX interface.
    ///This interface is returned once any enter method, such as Interface or Update, is called.
    ///</summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("492AC25A-2465-4C47-98E4-5A91CF0B0C8F")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface INotificationCollection : System.Collections.IEnumerable {
        
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int Count {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        object this[[System.Runtime.InteropServices.In()] int index] {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler" +
            ", CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d" +
            "50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    ///Indicates how an installation change should be registered in the registry.
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("05EE2B13-F3B1-4165-8152-D8E579F337C4")]
    public enum RegistrationType {
        
        REGISTER_ALLUSERS = 0,
        
        /// <summary>
        ///<para>The installation change is stored in the HKEY_CURRENT_USER hive of the system registry.</para>
        ///<para>The user settings are stored in the HKCU\Software\Dalmevo\Updates
        ///registry key.</para>
        ///</summary>
        REGISTER_USER_ROAMING = 1,
        
        /// <summary>
        ///<para>The user settings are stored in the HKLM\Software\Dalmevo\Updates registry key.</para>
        ///<para>Note: For Windows 95/98 operating systems, the settings are stored at HKU\Software\Dalmevo\Updates.</para>
        ///</summary>
        REGISTER_USER_LOCAL = 2,
    }
    
    /// <summary>
    ///Indicates the language code.
    ///</summary>
    [System.Runtime.InteropServices.GuidAttribute("F44DFA35-83D4-459B-AE0C-41A8CCC2C16E")]
    public enum LanguageCode {
        
        /// <summary>
        ///Basque.
        ///</summary>
        Basque = 1069,
        
        /// <summary>
        ///Bulgarian.
        ///</summary>
        Bulgarian = 1026,
        
        /// <summary>
        ///Catalan.
        ///</summary>
        Catalan = 1027,
        
        /// <summary>
        ///Chinese-Simplified.
        ///</summary>
        ChineseSimplified = 2052,
        
        /// <summary>
        ///Chinese-Traditional.
        ///</summary>
        ChineseTraditional = 1028,
        
        /// <summary>
        ///Croatian.
        ///</summary>
        Croatian = 1050,
        
        /// <summary>
        ///Czech.
        ///</summary>
        Czech = 1029,
        
        /// <summary>
        ///Danish.
        ///</summary>
        Danish = 1030,
        
        /// <summary>
        ///Dutch.
        ///</summary>
        Dutch = 1043,
        
        /// <summary>
        ///English.
        ///</summary>
        English = 1033,
        
        /// <summary>
        ///Finnish.
        ///</summary>
        Finnish = 1035,
        
        /// <summary>
        ///French Canada.
        ///</summary>
        FrenchCanada = 3084,
        
        /// <summary>
        ///French France.
        ///</summary>
        FrenchFrance = 1036,
        
        /// <summary>
        ///German.
        ///</summary>
        German = 1031,
        
        /// <summary>
        ///Greek.
        ///</summary>
        Greek = 1032,
        
        /// <summary>
        ///Hungarian.
        ///</summary>
        Hungarian = 1038,
        
        /// <summary>
        ///Indonesian.
        ///</summary>
        Indonesian = 1057,
        
        /// <summary>
        ///Italian.
        ///</summary>
        Italian = 1040,
        
        /// <summary>
        ///Japanese.
        ///</summary>
        Japanese = 1041,
        
        /// <summary>
        ///Korean.
        ///</summary>
        Korean = 1042,
        
        /// <summary>
        ///Norwegian.
        ///</summary>
        Norwegian = 1044,
        
        /// <summary>
        ///Polish.
        ///</summary>
        Polish = 1045,
        
        /// <summary>
        ///Brazilian Portuguese.
        ///</summary>
        PortugueseBrazil = 1046,
        
        /// <summary>
        ///Portuguese Portugal.
        ///</summary>
        PortuguesePortugal = 2070,
        
        /// <summary>
        ///Romanian.
        ///</summary>
        Romanian = 1048,
        
        /// <summary>
        ///Russian.
        ///</summary>
        Russian = 1049,
        
        /// <summary>
        ///Serbian Cyrillic.
        ///</summary>
        SerbianCyrillic = 2074,
        
        /// <summary>
        ///Slovak.
        ///</summary>
        Slovak = 1051,
        
        /// <summary>
        ///Slovenian.
        ///</summary>
        Slovenian = 1060,
        
        /// <summary>
        ///Spanish.
        ///</summary>
        Spanish = 1034,
        
        /// <summary>
        ///Swedish.
        ///</summary>
        Swedish = 1053,
        
        /// <summary>
        ///Thai.
        ///</summary>
        Thai = 1054,
        
        /// <summary>
        ///Turkish.
        ///</summary>
        Turkish = 1055,
    }
}
