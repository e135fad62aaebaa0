namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Enums
{
    /// <summary>
    /// Whether Burn detected the bundle as installed.
    /// </summary>
    public enum BurnInstallationState
    {
        Absent = 0,
        Present
    }
}
