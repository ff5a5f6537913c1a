/*
 * Checks the file URLs that HelpBrowser.Show and Utilities.ViewerHelpClick open, read back from
 * the log written by the fixture's BROWSER script.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace ActiveReports_Common.Tests;

[Collection("Library")]
public class HelpBrowserTests
{
    private readonly LibraryFixture fixture;

    public HelpBrowserTests(LibraryFixture fixture) => this.fixture = fixture;

    /// <summary>
    /// The browser runs as a separate process, so this polls for up to ten seconds until the log
    /// ends with echo's newline. It then deletes the log so the next call waits for a fresh one.
    /// </summary>
    private string BrowserArguments()
    {
        var watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 10000)
        {
            if (File.Exists(fixture.BrowserLog) && File.ReadAllText(fixture.BrowserLog).EndsWith("\n"))
                break;
            Thread.Sleep(50);
        }
        var arguments = File.ReadAllText(fixture.BrowserLog).Trim();
        File.Delete(fixture.BrowserLog);
        return arguments;
    }

    [Fact]
    public void HelpOpensInTheBrowser()
    {
        var defaultPage = Path.Combine(fixture.Install, "help", "en", "default.htm");
        Directory.CreateDirectory(Path.GetDirectoryName(defaultPage));
        File.WriteAllText(defaultPage, "<html/>");

        Assert.True(HelpBrowser.Show("x.htm"));
        Assert.Equal($"file://{fixture.Install}/help/en/Content/x.htm", BrowserArguments());

        Utilities.ViewerHelpClick();
        Assert.EndsWith("/help/en/Content/Machine/ActiveReports_Viewer_Report_Window.htm", BrowserArguments());

        // Without default.htm in the help folder, Show returns false.
        File.Delete(defaultPage);
        Assert.False(HelpBrowser.Show("x.htm"));
    }
}
