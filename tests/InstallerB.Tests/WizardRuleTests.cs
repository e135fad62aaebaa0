/*
 * Checks the installer wizard's page rules on a main view model built around a bootstrapper model,
 * as the application builds it. xUnit creates a new instance for each test, so each test starts
 * from the defaults of a fresh main model. Page view models are reached through the main one, and
 * a value set on one side is checked on the other.
 */
namespace Dranetia.SecurityExpert.Installer.BootstrapperUI.Tests
{
    using Enums;
    using ViewModels;
    using Xunit;

    /// <summary>
    /// The rules behind the wizard's pages, on view models that are joined as the bootstrapper
    /// application joins them; no window is shown and no Burn engine runs.
    /// </summary>
    public class WizardRuleTests
    {
        /// <summary>
        /// A new object for each test, so values changed by one test never carry over to another.
        /// </summary>
        private readonly MainWindowViewModel main =
            new MainWindowViewModel(new BootstrapperApplicationModel(new SecurityExpertBootstrapper()));

        [Fact]
        public void InstallIsEnabledOnlyForAnIPv4AddressALoginAndASiteName()
        {
            PortAccessViewModel page = main.PortAccessViewModel;
            page.LoginUser = "operator";
            page.SiteName = "Head office";

            // Install stays off for a missing, short, long, out-of-range, non-numeric or
            // empty-part IPv4 address.
            foreach (string address in new[] { null, "", "10.0.0", "10.0.0.1.5", "10.0.0.256", "10.0.a.1", "10..0.1" })
            {
                page.IPAddress = address;
                Assert.False(page.InstallCommand.CanExecute(null), address);
            }
            page.IPAddress = "10.0.0.1";
            Assert.True(page.InstallCommand.CanExecute(null));

            // A login made only of whitespace counts as missing, and so does an empty site name.
            page.LoginUser = " ";
            Assert.False(page.InstallCommand.CanExecute(null));
            page.LoginUser = "operator";
            page.SiteName = "";
            Assert.False(page.InstallCommand.CanExecute(null));
        }

        [Fact]
        public void ThePortTextReachesTheMainModel()
        {
            // 60001 before any edit; the page's port text is parsed and passed on to the main
            // model's number.
            Assert.Equal(60001, main.Port);
            main.PortAccessViewModel.Port = "60123";
            Assert.Equal(60123, main.Port);
        }

        [Fact]
        public void SavingTheServerValuesFailsWithoutTheServiceConfig()
        {
            // Fails when no service configuration can be found, as on a test machine.
            Assert.False(main.PortAccessViewModel.SaveConfiguration());
        }

        [Fact]
        public void TheFinishTitleFollowsTheMode()
        {
            FinishViewModel page = main.FinishViewModel;
            // Shown before any mode is set.
            Assert.Equal("Installation state unknown", page.Title);

            var titles = new[]
            {
                new { Mode = InstallationMode.Install, Title = "Installation Complete" },
                new { Mode = InstallationMode.Uninstall, Title = "Uninstallation Complete" },
                new { Mode = InstallationMode.Repair, Title = "Repair Complete" },
                new { Mode = InstallationMode.Cancel, Title = "Setup was canceled or failed" },
            };
            foreach (var expected in titles)
            {
                main.InstallationMode = expected.Mode;
                Assert.Equal(expected.Title, page.Title);
            }
            // Cancel was set last and leaves the subtitle empty; Install fills it with the product
            // name.
            Assert.Equal("", page.Subtitle);
            main.InstallationMode = InstallationMode.Install;
            Assert.Contains("Security Expert Video Integration", page.Subtitle);
        }

        [Fact]
        public void RepairAndUninstallAreEnabledOnlyWhenTheBundleIsPresent()
        {
            MaintenanceWelcomeViewModel page = main.MaintenanceWelcomeViewModel;
            // Both stay off until the main model reports the bundle as present, and the page
            // reflects that change.
            Assert.False(page.RepairEnabled);
            Assert.False(page.UninstallEnabled);

            main.BurnInstallationState = BurnInstallationState.Present;
            Assert.True(page.RepairEnabled);
            Assert.True(page.UninstallEnabled);
        }
    }
}
