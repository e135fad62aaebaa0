using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Properties
{
    /// <summary>
    /// Strongly typed resource class for looking up localized strings
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Cached ResourceManager instance used by this class
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Dranetia.SecurityExpert.Installer.BootstrapperUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's UI culture for resource lookups
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to {0} License Terms
        /// </summary>
        internal static string strInstallLicenseTerms
        {
            get
            {
                return ResourceManager.GetString("strInstallLicenseTerms", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Installation Complete
        /// </summary>
        internal static string strInstallComplete
        {
            get
            {
                return ResourceManager.GetString("strInstallComplete", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to {0} has been installed. Thank you for installing {0}.
        /// </summary>
        internal static string strInstallThankyou
        {
            get
            {
                return ResourceManager.GetString("strInstallThankyou", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Uninstallation Complete
        /// </summary>
        internal static string strUninstallComplete
        {
            get
            {
                return ResourceManager.GetString("strUninstallComplete", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to {0} has been removed from your workstation.
        /// </summary>
        internal static string strUninstallThankyou
        {
            get
            {
                return ResourceManager.GetString("strUninstallThankyou", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Repair Complete
        /// </summary>
        internal static string strRepairComplete
        {
            get
            {
                return ResourceManager.GetString("strRepairComplete", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to {0} has been repaired.
        /// </summary>
        internal static string strRepairThankyou
        {
            get
            {
                return ResourceManager.GetString("strRepairThankyou", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Setup was canceled or failed
        /// </summary>
        internal static string strActionCanceled
        {
            get
            {
                return ResourceManager.GetString("strActionCanceled", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Installation state unknown
        /// </summary>
        internal static string strInstallationStateUnknown
        {
            get
            {
                return ResourceManager.GetString("strInstallationStateUnknown", resourceCulture);
            }
        }
    }
}
