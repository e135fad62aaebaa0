namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Enums
{
    /// <summary>
    /// What the wizard does, set by the page that starts it. Unknown until then.
    /// </summary>
    public enum InstallationMode
    {
        Unknown = 0,
        Install,
        Uninstall,
        Repair,
        Cancel
    }
}
