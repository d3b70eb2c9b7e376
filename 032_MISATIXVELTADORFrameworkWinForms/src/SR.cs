/*
 * Gives the assembly access to its localized strings. One lazily created SR instance holds a
 * ResourceManager for the embedded "MISATIX.VELTADOR.Framework.WinForms.Resources" set. The string
 * constants are the resource keys, and each one's value equals its own name. Callers pass a key to
 * GetString, which looks it up in the calling thread's UI culture. The overload with arguments
 * also shortens long arguments before formatting them into the text.
 */
namespace MISATIX.VELTADOR.Framework.WinForms
{
    using System.Globalization;
    using System.Resources;
    using System.Threading;

    /// <summary>
    /// Provides access to the localized string resources of this assembly.
    /// </summary>
    internal sealed class SR
    {
        /// <summary>
        /// Pass these keys, for example SR.GetString(SR.NextButtonText), rather than string
        /// literals, so that a misspelled key fails at compile time.
        /// </summary>
        public const string AbortButtonText = "AbortButtonText";
        public const string BackButtonText = "BackButtonText";
        public const string CancelButtonText = "CancelButtonText";
        public const string CantShowMBServiceWithHelp = "CantShowMBServiceWithHelp";
        public const string CantShowMBServiceWithOwner = "CantShowMBServiceWithOwner";
        public const string CantShowModalOnNonInteractive = "CantShowModalOnNonInteractive";
        public const string CatFolderBrowsing = "CatFolderBrowsing";
        public const string ChooseHeaderImageDescription = "ChooseHeaderImageDescription";
        public const string ChooseHeaderImageDisplayName = "ChooseHeaderImageDisplayName";
        public const string ChooseWatermarkDescription = "ChooseWatermarkDescription";
        public const string ChooseWatermarkDisplayName = "ChooseWatermarkDisplayName";
        public const string CompletionPageFinishText = "CompletionPageFinishText";
        public const string CompletionPageProceedText = "CompletionPageProceedText";
        public const string CompletionPageTitle = "CompletionPageTitle";
        public const string DebuggingExceptionOnly = "DebuggingExceptionOnly";
        public const string DescriptionFolderBrowserDialog = "DescriptionFolderBrowserDialog";
        public const string FinishButtonText = "FinishButtonText";
        public const string FolderBrowserDialogCancelText = "FolderBrowserDialogCancelText";
        public const string FolderBrowserDialogDescription = "FolderBrowserDialogDescription";
        public const string FolderBrowserDialogNewFolderText = "FolderBrowserDialogNewFolderText";
        public const string FolderBrowserDialogNoRootFolder = "FolderBrowserDialogNoRootFolder";
        public const string FolderBrowserDialogOKText = "FolderBrowserDialogOKText";
        public const string FolderBrowserDialogRootFolder = "FolderBrowserDialogRootFolder";
        public const string FolderBrowserDialogSelectedPath = "FolderBrowserDialogSelectedPath";
        public const string FolderBrowserDialogShowNewFolderButton = "FolderBrowserDialogShowNewFolderButton";
        public const string FolderBrowserDialogTitle = "FolderBrowserDialogTitle";
        public const string HelpButtonText = "HelpButtonText";
        public const string IgnoreButtonText = "IgnoreButtonText";
        public const string InteriorPageHeaderSubTitle = "InteriorPageHeaderSubTitle";
        public const string InteriorPageHeaderTitle = "InteriorPageHeaderTitle";
        public const string InvalidWizardPageOwner = "InvalidWizardPageOwner";
        public const string InvalidWizardPageType = "InvalidWizardPageType";
        public const string MessageBoxHookFailed = "MessageBoxHookFailed";
        public const string NextButtonText = "NextButtonText";
        public const string NoButtonText = "NoButtonText";
        public const string OKButtonText = "OKButtonText";
        public const string PropertiesCategoryName = "PropertiesCategoryName";
        public const string RetryButtonText = "RetryButtonText";
        public const string RootFolderDescription = "RootFolderDescription";
        public const string RootFolderDisplayName = "RootFolderDisplayName";
        public const string SelectedPathEditorLabel = "SelectedPathEditorLabel";
        public const string ThreadMustBeSTA = "ThreadMustBeSTA";
        public const string WelcomePageIntroduction = "WelcomePageIntroduction";
        public const string WelcomePageProceedText = "WelcomePageProceedText";
        public const string WelcomePageTitle = "WelcomePageTitle";
        public const string WizardFormText = "WizardFormText";
        public const string WizardPageOnWizardPage = "WizardPageOnWizardPage";
        public const string YesButtonText = "YesButtonText";

        /// <summary>
        /// Instance field, but only the single instance stored in loader is ever created, so there
        /// is one manager per AppDomain.
        /// </summary>
        private ResourceManager resources;

        /// <summary>
        /// Lock object used only by GetLoader. The static constructor creates it, so it exists
        /// before any call can reach the lock.
        /// </summary>
        private static object syncObject;

        /// <summary>
        /// Cached single instance. It stays null until the first call to GetLoader.
        /// </summary>
        private static SR loader;

        static SR()
        {
            syncObject = new object();
        }

        private SR()
        {
            // The base name must match the embedded resource's full name in this assembly, or
            // lookups fail when a string is requested.
            this.resources = new ResourceManager("MISATIX.VELTADOR.Framework.WinForms.Resources", this.GetType().Assembly);
        }

        /// <summary>
        /// Lookups use the UI culture of the calling thread. Two threads with different UI cultures
        /// can get different text for the same key.
        /// </summary>
        private static CultureInfo Culture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        public static ResourceManager Resources
        {
            get { return GetLoader().resources; }
        }

        public static string GetString(string name)
        {
            SR sr = GetLoader();
            if (sr == null)
            {
                return null;
            }

            return sr.resources.GetString(name, Culture);
        }

        public static string GetString(string name, params string[] args)
        {
            SR sr = GetLoader();
            if (sr == null)
            {
                return null;
            }

            string format = sr.resources.GetString(name, Culture);
            // With no arguments the localized text is returned unformatted, so any braces in it
            // are left as they are.
            if (args == null || args.Length <= 0)
            {
                return format;
            }

            // Each argument longer than 1024 characters is cut to its first 1021 characters plus
            // "...". For example, a 2000-character path becomes exactly 1024 characters. The
            // change is written back into args, so an array the caller passed directly is
            // modified.
            for (int i = 0; i < args.Length; i++)
            {
                string value = args[i];
                if (value != null && value.Length > 1024)
                {
                    args[i] = value.Substring(0, 1021) + "...";
                }
            }

            // The localized text comes from the UI culture, while the formatting itself uses the
            // current culture.
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        private static SR GetLoader()
        {
            // Double-checked creation. The outer check skips the lock once loader is set. The
            // inner check means that when two threads both see null, the second to take the lock
            // reuses the instance the first one created.
            if (loader == null)
            {
                lock (syncObject)
                {
                    if (loader == null)
                    {
                        loader = new SR();
                    }
                }
            }

            return loader;
        }
    }
}
