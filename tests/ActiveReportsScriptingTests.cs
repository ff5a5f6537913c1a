/*
 * Checks that ActiveReportsScripting.AddScriptReference gives the report the DLLs in the shared
 * reports folder's Script References folder and in the installed common\reports folder. It also
 * checks that a shared DLL replaces an installed one of the same file name.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.ActiveReports;
using Xunit;

namespace ActiveReports_Common.Tests;

[Collection("Library")]
public class ActiveReportsScriptingTests
{
    private readonly LibraryFixture fixture;

    public ActiveReportsScriptingTests(LibraryFixture fixture) => this.fixture = fixture;

    [Fact]
    public void SharedAndInstalledAssembliesReachTheReport()
    {
        var scriptReferences = Path.Combine(fixture.Reports, "Script References");
        var installed = Path.Combine(fixture.Install, "common", "reports");
        Directory.CreateDirectory(scriptReferences);
        Directory.CreateDirectory(installed);
        // Real assemblies are copied because SectionReport.AddScriptReference throws
        // ReportException for a file that is not a .NET assembly.
        var forms = typeof(Form).Assembly.Location;
        File.Copy(typeof(Assert).Assembly.Location, Path.Combine(scriptReferences, "Helper.dll"), true);
        File.Copy(forms, Path.Combine(installed, "System.Windows.Forms.dll"), true);

        var report = new SectionReport();
        ActiveReportsScripting.AddScriptReference(report);
        Assert.Equal(new[] { "Helper.dll", "System.Windows.Forms.dll" }, report.ScriptReferences.Select(Path.GetFileName).OrderBy(name => name));
        Assert.Contains(report.ScriptReferences, path => path.StartsWith(installed));

        // A shared-folder DLL takes the place of the installed one of the same name.
        File.Copy(forms, Path.Combine(scriptReferences, "System.Windows.Forms.dll"), true);
        report = new SectionReport();
        ActiveReportsScripting.AddScriptReference(report);
        // The count is two, not three: the installed copy is dropped rather than added next to the
        // shared one.
        Assert.Equal(2, report.ScriptReferences.Count);
        Assert.All(report.ScriptReferences, path => Assert.StartsWith(fixture.Shared, path));
    }
}
