/*
 * Strongly typed access to strings and two bitmaps embedded in this assembly's resources. A single
 * ResourceManager is created on first use and kept in resourceMan. Each property then looks up its
 * value under a key equal to its own name, passing resourceCulture. While Culture is null, lookups
 * use the current thread's UI culture, with ResourceManager's usual fallback to neutral resources.
 * No property caches its result, so every read performs a new lookup.
 */
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    /// <summary>
    /// DebuggerNonUserCode lets the debugger step over these members when Just My Code is enabled.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        // Fields
        private static ResourceManager resourceMan;
        /// <summary>
        /// Null by default, which makes every lookup use the calling thread's UI culture.
        /// </summary>
        private static CultureInfo resourceCulture;

        // Methods
        internal Resources()
        {
        }

        // Properties
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                ResourceManager manager = resourceMan;
                // No lock: two threads arriving together may each build a manager and the later
                // write wins, but each caller still gets a working manager for the same resources.
                if (object.ReferenceEquals(manager, null))
                {
                    // The base name must match the embedded resource name in this assembly; if
                    // nothing matches, the first lookup throws MissingManifestResourceException,
                    // not this constructor.
                    ResourceManager manager1 = new ResourceManager("MISATIX.VELTADOR.Framework.WinForms.Resources", typeof(MISATIX.VELTADOR.Framework.WinForms.Resources).Assembly);
                    resourceMan = manager1;
                    manager = manager1;
                }
                return manager;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // Static, so a change applies to every later lookup on every thread; setting it
                // back to null restores per-thread UI culture.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// GetString returns null rather than throwing when the key is absent from the resources it
        /// finds; the same holds for every string property here.
        /// </summary>
        internal static string AbortButtonText
        {
            get
            {
                // resourceCulture is read on each call, so a change to Culture takes effect on the
                // next read with nothing rebuilt.
                return ResourceManager.GetString("AbortButtonText", resourceCulture);
            }
        }

        internal static string BackButtonText
        {
            get
            {
                return ResourceManager.GetString("BackButtonText", resourceCulture);
            }
        }

        internal static string CancelButtonText
        {
            get
            {
                return ResourceManager.GetString("CancelButtonText", resourceCulture);
            }
        }

        /// <summary>
        /// Message texts are returned exactly as stored; this class applies no formatting or
        /// arguments.
        /// </summary>
        internal static string CantShowMBServiceWithHelp
        {
            get
            {
                return ResourceManager.GetString("CantShowMBServiceWithHelp", resourceCulture);
            }
        }

        internal static string CantShowMBServiceWithOwner
        {
            get
            {
                return ResourceManager.GetString("CantShowMBServiceWithOwner", resourceCulture);
            }
        }

        internal static string CantShowModalOnNonInteractive
        {
            get
            {
                return ResourceManager.GetString("CantShowModalOnNonInteractive", resourceCulture);
            }
        }

        internal static string CatFolderBrowsing
        {
            get
            {
                return ResourceManager.GetString("CatFolderBrowsing", resourceCulture);
            }
        }

        internal static string ChooseHeaderImageDescription
        {
            get
            {
                return ResourceManager.GetString("ChooseHeaderImageDescription", resourceCulture);
            }
        }

        internal static string ChooseHeaderImageDisplayName
        {
            get
            {
                return ResourceManager.GetString("ChooseHeaderImageDisplayName", resourceCulture);
            }
        }

        internal static string ChooseWatermarkDescription
        {
            get
            {
                return ResourceManager.GetString("ChooseWatermarkDescription", resourceCulture);
            }
        }

        internal static string ChooseWatermarkDisplayName
        {
            get
            {
                return ResourceManager.GetString("ChooseWatermarkDisplayName", resourceCulture);
            }
        }

        internal static string CompletionPageFinishText
        {
            get
            {
                return ResourceManager.GetString("CompletionPageFinishText", resourceCulture);
            }
        }

        internal static string CompletionPageProceedText
        {
            get
            {
                return ResourceManager.GetString("CompletionPageProceedText", resourceCulture);
            }
        }

        internal static string CompletionPageTitle
        {
            get
            {
                return ResourceManager.GetString("CompletionPageTitle", resourceCulture);
            }
        }

        internal static string DebuggingExceptionOnly
        {
            get
            {
                return ResourceManager.GetString("DebuggingExceptionOnly", resourceCulture);
            }
        }

        /// <summary>
        /// The FolderBrowserDialog entries below are separate keys, each fetched on its own.
        /// </summary>
        internal static string DescriptionFolderBrowserDialog
        {
            get
            {
                return ResourceManager.GetString("DescriptionFolderBrowserDialog", resourceCulture);
            }
        }

        internal static string FinishButtonText
        {
            get
            {
                return ResourceManager.GetString("FinishButtonText", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogCancelText
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogCancelText", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogDescription
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogDescription", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogNewFolderText
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogNewFolderText", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogNoRootFolder
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogNoRootFolder", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogOKText
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogOKText", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogRootFolder
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogRootFolder", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogSelectedPath
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogSelectedPath", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogShowNewFolderButton
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogShowNewFolderButton", resourceCulture);
            }
        }

        internal static string FolderBrowserDialogTitle
        {
            get
            {
                return ResourceManager.GetString("FolderBrowserDialogTitle", resourceCulture);
            }
        }

        internal static Bitmap HeaderImage
        {
            get
            {
                // GetObject returns whatever is stored under the key; a missing key yields null,
                // which passes through the cast.
                object obj2 = ResourceManager.GetObject("HeaderImage", resourceCulture);
                // Throws InvalidCastException if the stored object isn't a Bitmap.
                return (Bitmap)obj2;
            }
        }

        internal static string HelpButtonText
        {
            get
            {
                return ResourceManager.GetString("HelpButtonText", resourceCulture);
            }
        }

        internal static string IgnoreButtonText
        {
            get
            {
                return ResourceManager.GetString("IgnoreButtonText", resourceCulture);
            }
        }

        internal static string InteriorPageHeaderSubTitle
        {
            get
            {
                return ResourceManager.GetString("InteriorPageHeaderSubTitle", resourceCulture);
            }
        }

        internal static string InteriorPageHeaderTitle
        {
            get
            {
                return ResourceManager.GetString("InteriorPageHeaderTitle", resourceCulture);
            }
        }

        internal static string InvalidWizardPageOwner
        {
            get
            {
                return ResourceManager.GetString("InvalidWizardPageOwner", resourceCulture);
            }
        }

        internal static string InvalidWizardPageType
        {
            get
            {
                return ResourceManager.GetString("InvalidWizardPageType", resourceCulture);
            }
        }

        internal static string MessageBoxHookFailed
        {
            get
            {
                return ResourceManager.GetString("MessageBoxHookFailed", resourceCulture);
            }
        }

        internal static string NextButtonText
        {
            get
            {
                return ResourceManager.GetString("NextButtonText", resourceCulture);
            }
        }

        internal static string NoButtonText
        {
            get
            {
                return ResourceManager.GetString("NoButtonText", resourceCulture);
            }
        }

        internal static string OKButtonText
        {
            get
            {
                return ResourceManager.GetString("OKButtonText", resourceCulture);
            }
        }

        internal static string PropertiesCategoryName
        {
            get
            {
                return ResourceManager.GetString("PropertiesCategoryName", resourceCulture);
            }
        }

        internal static string RetryButtonText
        {
            get
            {
                return ResourceManager.GetString("RetryButtonText", resourceCulture);
            }
        }

        internal static string RootFolderDescription
        {
            get
            {
                return ResourceManager.GetString("RootFolderDescription", resourceCulture);
            }
        }

        internal static string RootFolderDisplayName
        {
            get
            {
                return ResourceManager.GetString("RootFolderDisplayName", resourceCulture);
            }
        }

        internal static string SelectedPathEditorLabel
        {
            get
            {
                return ResourceManager.GetString("SelectedPathEditorLabel", resourceCulture);
            }
        }

        internal static string ThreadMustBeSTA
        {
            get
            {
                return ResourceManager.GetString("ThreadMustBeSTA", resourceCulture);
            }
        }

        internal static Bitmap Watermark
        {
            get
            {
                // Same lookup and cast rules as HeaderImage.
                object obj2 = ResourceManager.GetObject("Watermark", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static string WelcomePageIntroduction
        {
            get
            {
                return ResourceManager.GetString("WelcomePageIntroduction", resourceCulture);
            }
        }

        internal static string WelcomePageProceedText
        {
            get
            {
                return ResourceManager.GetString("WelcomePageProceedText", resourceCulture);
            }
        }

        internal static string WelcomePageTitle
        {
            get
            {
                return ResourceManager.GetString("WelcomePageTitle", resourceCulture);
            }
        }

        /// <summary>
        /// Looked up in resourceCulture like the rest; a translation missing for that culture falls
        /// back to the neutral resources.
        /// </summary>
        internal static string WizardFormText
        {
            get
            {
                return ResourceManager.GetString("WizardFormText", resourceCulture);
            }
        }

        internal static string WizardPageOnWizardPage
        {
            get
            {
                return ResourceManager.GetString("WizardPageOnWizardPage", resourceCulture);
            }
        }

        internal static string YesButtonText
        {
            get
            {
                return ResourceManager.GetString("YesButtonText", resourceCulture);
            }
        }
    }
}
