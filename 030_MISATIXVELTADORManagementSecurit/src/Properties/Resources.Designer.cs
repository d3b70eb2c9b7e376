namespace MISATIX.VELTADOR.Management.Security.Certificates.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MISATIX.VELTADOR.Management.Security.Certificates.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AboutString
        {
            get { return ResourceManager.GetString("AboutString", resourceCulture); }
        }

        internal static string CancelText
        {
            get { return ResourceManager.GetString("CancelText", resourceCulture); }
        }

        internal static string ContiueText
        {
            get { return ResourceManager.GetString("ContiueText", resourceCulture); }
        }

        internal static string DigitalCertificateErrorTitle
        {
            get { return ResourceManager.GetString("DigitalCertificateErrorTitle", resourceCulture); }
        }

        internal static string DigitalCertificateExpiredText
        {
            get { return ResourceManager.GetString("DigitalCertificateExpiredText", resourceCulture); }
        }

        internal static string DigitalCertificateInstallText
        {
            get { return ResourceManager.GetString("DigitalCertificateInstallText", resourceCulture); }
        }

        internal static string DigitalCertificateMissingText
        {
            get { return ResourceManager.GetString("DigitalCertificateMissingText", resourceCulture); }
        }

        internal static string DigitalCertificateRenewText
        {
            get { return ResourceManager.GetString("DigitalCertificateRenewText", resourceCulture); }
        }

        internal static string DigitalCertificateSuccessText
        {
            get { return ResourceManager.GetString("DigitalCertificateSuccessText", resourceCulture); }
        }

        internal static string DigitalCertificateSuccessTitle
        {
            get { return ResourceManager.GetString("DigitalCertificateSuccessTitle", resourceCulture); }
        }

        internal static string ErrorUnableToFetchDigitalCertificate
        {
            get { return ResourceManager.GetString("ErrorUnableToFetchDigitalCertificate", resourceCulture); }
        }

        internal static string ErrorUnableToImport
        {
            get { return ResourceManager.GetString("ErrorUnableToImport", resourceCulture); }
        }

        internal static string ErrorUnableToImportCaption
        {
            get { return ResourceManager.GetString("ErrorUnableToImportCaption", resourceCulture); }
        }

        internal static string ErrorUnableToLoad
        {
            get { return ResourceManager.GetString("ErrorUnableToLoad", resourceCulture); }
        }

        internal static string ErrorUnableToLoadCaption
        {
            get { return ResourceManager.GetString("ErrorUnableToLoadCaption", resourceCulture); }
        }

        internal static string ErrorUnableToReadResponseCaption
        {
            get { return ResourceManager.GetString("ErrorUnableToReadResponseCaption", resourceCulture); }
        }

        internal static string ErrorUnableToReadResponseFromServer
        {
            get { return ResourceManager.GetString("ErrorUnableToReadResponseFromServer", resourceCulture); }
        }

        internal static string ErrorUnableToRemoveInstall
        {
            get { return ResourceManager.GetString("ErrorUnableToRemoveInstall", resourceCulture); }
        }

        internal static string ErrorUnableToRemoveInstallCaption
        {
            get { return ResourceManager.GetString("ErrorUnableToRemoveInstallCaption", resourceCulture); }
        }

        internal static string ErrorUserNotAdminCaption
        {
            get { return ResourceManager.GetString("ErrorUserNotAdminCaption", resourceCulture); }
        }

        internal static string ErrorUserNotAdminText
        {
            get { return ResourceManager.GetString("ErrorUserNotAdminText", resourceCulture); }
        }

        internal static string Exit
        {
            get { return ResourceManager.GetString("Exit", resourceCulture); }
        }

        internal static string InstallCertiticateFormTitle
        {
            get { return ResourceManager.GetString("InstallCertiticateFormTitle", resourceCulture); }
        }

        internal static string InstallingCertificate
        {
            get { return ResourceManager.GetString("InstallingCertificate", resourceCulture); }
        }

        internal static string NoteText
        {
            get { return ResourceManager.GetString("NoteText", resourceCulture); }
        }

        internal static string OKText
        {
            get { return ResourceManager.GetString("OKText", resourceCulture); }
        }

        internal static string PasswordLabelText
        {
            get { return ResourceManager.GetString("PasswordLabelText", resourceCulture); }
        }

        internal static string PasswordRequired
        {
            get { return ResourceManager.GetString("PasswordRequired", resourceCulture); }
        }

        internal static string RemindMeLater
        {
            get { return ResourceManager.GetString("RemindMeLater", resourceCulture); }
        }

        internal static string RenewNowText
        {
            get { return ResourceManager.GetString("RenewNowText", resourceCulture); }
        }

        internal static string RetrieveNewCertificate
        {
            get { return ResourceManager.GetString("RetrieveNewCertificate", resourceCulture); }
        }

        internal static string Success
        {
            get { return ResourceManager.GetString("Success", resourceCulture); }
        }

        internal static string UserNameErrorMessage
        {
            get { return ResourceManager.GetString("UserNameErrorMessage", resourceCulture); }
        }

        internal static string UserNameErrorMessageTitle
        {
            get { return ResourceManager.GetString("UserNameErrorMessageTitle", resourceCulture); }
        }

        internal static string UserNameFormMessage
        {
            get { return ResourceManager.GetString("UserNameFormMessage", resourceCulture); }
        }

        internal static string UserNameFormTitle
        {
            get { return ResourceManager.GetString("UserNameFormTitle", resourceCulture); }
        }

        internal static string UserNameLabelText
        {
            get { return ResourceManager.GetString("UserNameLabelText", resourceCulture); }
        }

        internal static string UserNameRequired
        {
            get { return ResourceManager.GetString("UserNameRequired", resourceCulture); }
        }
    }
}
