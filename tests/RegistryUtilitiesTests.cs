/*
 * Checks RegistryUtilities against the fixture's folders: the LastPath value under the reports
 * registry key, the fixed subfolders of the shared reports folder, and how report and other files
 * are looked up.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace ActiveReports_Common.Tests;

[Collection("Library")]
public class RegistryUtilitiesTests
{
    private readonly LibraryFixture fixture;

    public RegistryUtilitiesTests(LibraryFixture fixture) => this.fixture = fixture;

    [Fact]
    public void TheLastPathIsStoredForTheNextSession()
    {
        // LastPath is removed first so the test starts without it whatever ran before.
        // ValidateRunDialogRegistry is then false, and GetLastPath falls back to the shared
        // reports folder.
        using (var reports = Registry.CurrentUser.CreateSubKey(MastercamFolders.MastercamReportRegistryKey))
            reports.DeleteValue("LastPath", false);
        Assert.False(RegistryUtilities.ValidateRunDialogRegistry("LastPath"));
        Assert.Equal(fixture.Reports, new RegistryUtilities().GetLastPath());

        Assert.True(RegistryUtilities.SetLastPath("/reports/last.rpx"));
        Assert.True(RegistryUtilities.ValidateRunDialogRegistry("LastPath"));
        Assert.Equal("/reports/last.rpx", new RegistryUtilities().GetLastPath());
    }

    [Fact]
    public void ReportFoldersLieInTheSharedReportsFolder()
    {
        var utilities = new RegistryUtilities();
        Assert.Equal(fixture.Reports, utilities.GetReportsDirectory());

        // The returned paths join subfolders with a backslash, and asking for a folder also
        // creates it.
        Assert.Equal(fixture.Reports + @"\DAT", utilities.GetDatDirectory());
        Assert.True(Directory.Exists(Path.Combine(fixture.Reports, "DAT")));
        Assert.Equal(fixture.Reports + @"\SST\SAMPLES", utilities.GetSamplesDirectory());
        Assert.True(Directory.Exists(Path.Combine(fixture.Reports, "SST", "SAMPLES")));

        // TempName puts the name plus its extension in the TMP folder.
        Assert.Equal(fixture.Reports + @"\TMP\name.pdf", utilities.TempName("name", ".pdf"));
    }

    [Fact]
    public void ReportsAreFoundInTheFoldersOfTheirType()
    {
        var utilities = new RegistryUtilities();
        // ReportFileExists looks only in the folder for the name's marker: "[s]" in NST and "[p]"
        // in NPL. An "[s]" report lying in NPL therefore gives an empty string.
        var sub = Path.Combine(utilities.GetNstDirectory(), "[s] Totals.rpx");
        var page = Path.Combine(utilities.GetNplDirectory(), "[p] Setup.rpx");
        var wrongFolder = Path.Combine(utilities.GetNplDirectory(), "[s] Stray.rpx");
        File.WriteAllText(sub, "<Report/>");
        File.WriteAllText(page, "<Report/>");
        File.WriteAllText(wrongFolder, "<Report/>");

        Assert.Equal(fixture.Reports + @"\NST\[s] Totals.rpx", utilities.ReportFileExists("[s] Totals.rpx", ""));
        // A name without an extension is looked up with .rpx added.
        Assert.Equal(fixture.Reports + @"\NPL\[p] Setup.rpx", utilities.ReportFileExists("[p] Setup", ""));
        Assert.Equal("", utilities.ReportFileExists("[s] Stray.rpx", ""));
        Assert.Equal("", utilities.ReportFileExists("Nowhere.rpx", ""));
    }

    [Fact]
    public void FilesAreFoundIgnoringCase()
    {
        var utilities = new RegistryUtilities();
        var deep = Path.Combine(fixture.Reports, "XML", "Deep");
        Directory.CreateDirectory(deep);
        File.WriteAllText(Path.Combine(deep, "Parts.RPX"), "<Report/>");

        // Names match ignoring case. Passing true searches subfolders, while false searches only
        // the folder itself, and the extension is part of the name.
        Assert.True(File.Exists(utilities.PleaseFindThisFile(fixture.Reports, "parts.rpx", true)));
        Assert.Null(utilities.PleaseFindThisFile(fixture.Reports, "parts.rpx", false));
        Assert.Null(utilities.PleaseFindThisFile(fixture.Reports, "parts", true));

        var mill = utilities.GetSamplesDirectory() + @"\MILL";
        Directory.CreateDirectory(mill);
        File.WriteAllText(mill + @"\Bracket.rpx", "<Report/>");
        File.WriteAllText(Path.Combine(utilities.GetImgDirectory(), "Logo.bmp"), "BM");

        // The one-argument form maps an old path's Samples\Mill tail onto the samples folder. A
        // bare name is found in the image folder but not in the samples subfolders.
        Assert.True(File.Exists(utilities.PleaseFindThisFile(@"C:\old\Samples\Mill\bracket.rpx")));
        Assert.Null(utilities.PleaseFindThisFile(@"C:\old\Samples\Lathe\bracket.rpx"));
        Assert.True(File.Exists(utilities.PleaseFindThisFile("LOGO.bmp")));
        Assert.Null(utilities.PleaseFindThisFile("bracket.rpx"));
    }
}
