/*
 * Checks that MastercamSettings reads each value from the key the fixture writes. It also covers
 * how the runtime culture, the startup units and a missing key are handled, and the folders
 * MastercamFolders builds from these values.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace ActiveReports_Common.Tests;

[Collection("Library")]
public class SettingsTests
{
    private readonly LibraryFixture fixture;

    public SettingsTests(LibraryFixture fixture) => this.fixture = fixture;

    [Fact]
    public void SettingsComeFromTheRegistry()
    {
        // The default key is expected because the fixture's NETAppStaticAPI type has no
        // BaseRegKey.
        Assert.Equal(LibraryFixture.Key, MastercamSettings.MastercamRegistryKey);
        Assert.Equal(fixture.Install, MastercamSettings.MastercamInstallationFolder);
        Assert.Equal(fixture.Shared, MastercamSettings.SharedFolder);
        Assert.Equal(fixture.User, MastercamSettings.UserFolder);
        Assert.Equal(Path.Combine(fixture.User, "CONFIG"), MastercamSettings.UserConfigFolder);
        Assert.Equal("Shop", MastercamSettings.RegisteredCompany);
        Assert.Equal("Ann", MastercamSettings.RegisteredUser);
        Assert.Equal("de", MastercamSettings.ApplicationLocaleName);

        var before = Thread.CurrentThread.CurrentCulture;
        // The UI culture follows ApplicationLocaleName "de", but the number format keeps "." as
        // the decimal separator, where German would use a comma.
        MastercamSettings.SetupRuntimeCulture();
        Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);
        Assert.Equal(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        // Both cultures are put back so later code on this thread is not affected.
        Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = before;
    }

    [Fact]
    public void StartupUnitsTakeTheUserThenTheMachineValueThenI()
    {
        using var user = Registry.CurrentUser.OpenSubKey(LibraryFixture.Key, true);
        using var machine = Registry.LocalMachine.OpenSubKey(LibraryFixture.Key, true);
        try
        {
            // A non-empty user value wins. An empty one falls through to the machine value, and
            // with neither set the result is "I".
            user.SetValue("Startup-Units", "M");
            machine.SetValue("Startup-Units", "I");
            Assert.Equal("M", MastercamSettings.StartupUnits);

            user.SetValue("Startup-Units", "");
            machine.SetValue("Startup-Units", "M");
            Assert.Equal("M", MastercamSettings.StartupUnits);

            machine.DeleteValue("Startup-Units");
            Assert.Equal("I", MastercamSettings.StartupUnits);
        }
        finally
        {
            // Passing false keeps the cleanup from throwing when a value is already gone.
            user.DeleteValue("Startup-Units", false);
            machine.DeleteValue("Startup-Units", false);
        }
    }

    [Fact]
    public void AMissingKeyThrows()
    {
        // Deleting the user key removes both SharedDir and UserDir, so SharedFolder must throw
        // InvalidOperationException. The finally block writes both values back for the other
        // tests.
        Registry.CurrentUser.DeleteSubKeyTree(LibraryFixture.Key);
        try
        {
            Assert.Throws<InvalidOperationException>(() => MastercamSettings.SharedFolder);
        }
        finally
        {
            using var user = Registry.CurrentUser.CreateSubKey(LibraryFixture.Key);
            user.SetValue("SharedDir", fixture.Shared);
            user.SetValue("UserDir", fixture.User);
        }
    }

    [Fact]
    public void FoldersAreBuiltFromTheSettings()
    {
        // HelpFolder uses the help subfolder named by the locale when it exists, and "en"
        // otherwise.
        var help = Path.Combine(fixture.Install, "help");
        Assert.Equal(Path.Combine(help, "en"), MastercamFolders.HelpFolder);
        Directory.CreateDirectory(Path.Combine(help, "de"));
        try
        {
            Assert.Equal(Path.Combine(help, "de"), MastercamFolders.HelpFolder);
        }
        finally
        {
            Directory.Delete(Path.Combine(help, "de"));
        }

        Assert.Equal(Path.Combine(fixture.Install, "common", "reports"), MastercamFolders.ReportsInstallFolder);
        Assert.Equal(fixture.Reports, MastercamFolders.SharedReportsFolder);
        // The report registry key is the settings key with a Reports subkey.
        Assert.Equal(LibraryFixture.Key + @"\Reports", MastercamFolders.MastercamReportRegistryKey);
    }

    [Fact]
    public void SharedResourcesAreEmbedded()
    {
        Assert.Equal("Warning", SharedResources.warning);
    }
}
