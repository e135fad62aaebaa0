using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Dranetia.SecurityExpert.Installer.BootstrapperUI
{
    /// <summary>
    /// What the view models share about this run of the bundle.
    /// </summary>
    public class BootstrapperApplicationModel
    {
        private BundleInfo _bundleInfo;

        public BootstrapperApplicationModel(SecurityExpertBootstrapper bootstrapper)
        {
            Bootstrapper = bootstrapper;
        }

        public SecurityExpertBootstrapper Bootstrapper { get; private set; }

        /// <summary>
        /// Read on first use from the BootstrapperApplicationData.xml that Burn writes beside this
        /// assembly.
        /// </summary>
        public BundleInfo BundleInfo
        {
            get
            {
                if (_bundleInfo == null)
                {
                    _bundleInfo = BundleInfo.Load(Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BootstrapperApplicationData.xml"));
                }
                return _bundleInfo;
            }
        }

        /// <summary>
        /// True when a newer bundle runs this one to remove it.
        /// </summary>
        public bool Upgrade
        {
            get { return Bootstrapper.Command.Relation == RelationType.Upgrade; }
        }

        /// <summary>
        /// Set once Burn has reported an error itself.
        /// </summary>
        public bool ErrorHandled { get; set; }
    }

    /// <summary>
    /// The bundle's data from BootstrapperApplicationData.xml.
    /// </summary>
    public class BundleInfo
    {
        private static readonly XNamespace DataNamespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";

        public BundleAttributes BundleAttributes { get; private set; }

        public static BundleInfo Load(string path)
        {
            XElement properties = XDocument.Load(path).Root.Element(DataNamespace + "WixBundleProperties");
            return new BundleInfo
            {
                BundleAttributes = new BundleAttributes { DisplayName = (string)properties.Attribute("DisplayName") }
            };
        }
    }

    /// <summary>
    /// The attributes of the bundle's WixBundleProperties element.
    /// </summary>
    public class BundleAttributes
    {
        public string DisplayName { get; set; }
    }
}
