/*
 * Writes the install folder and the shared folder, taken from the first two arguments, into the
 * machine and user registry keys that the library reads. It then runs the library's jobs one after
 * another. Each job goes through Step, which passes any exception to the dispatch service as
 * Severity.Display, so a failing job is recorded and the next one still runs. All collected errors
 * are shown together at the end.
 */
using System;
using System.IO;
using ActiveReports_Common;
using GrapeCity.ActiveReports;
using Microsoft.Win32;

namespace ReportsExample;

/// <summary>
/// Does the host program's part: writes the settings that its installer would, then runs the
/// library's jobs, and shows what went wrong on the way at the end.
/// Arguments: install folder, shared folder, report file name, and optionally a help page.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // These registry writes sit outside Step, so a missing argument or a registry error ends
        // the program at once instead of being collected.
        using (var machine = Registry.LocalMachine.CreateSubKey(MastercamSettings.MastercamRegistryKey))
            machine.SetValue("Directory", Path.GetFullPath(args[0]));
        // Trimming every trailing separator and then adding one means the stored shared folder
        // always ends in exactly one separator, for example a path ending in two separators ends
        // in one.
        using (var user = Registry.CurrentUser.CreateSubKey(MastercamSettings.MastercamRegistryKey))
            user.SetValue("SharedDir", Path.GetFullPath(args[1]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);

        var exceptions = new ExceptionDispatchService(new MessageBoxService());
        void Step(Action step)
        {
            try
            {
                step();
            }
            catch (Exception ex)
            {
                exceptions.Capture(ex, Severity.Display);
            }
        }

        Step(MastercamSettings.SetupRuntimeCulture);
        Step(() =>
        {
            Console.WriteLine($"Registry key: {MastercamSettings.MastercamRegistryKey}");
            Console.WriteLine($"Help folder: {MastercamFolders.HelpFolder}");
            Console.WriteLine($"Reports install folder: {MastercamFolders.ReportsInstallFolder}");
            Console.WriteLine($"Shared reports folder: {MastercamFolders.SharedReportsFolder}");
        });
        Step(() =>
        {
            new Migrate();
            Console.WriteLine("Shared reports migrated");
        });
        Step(() =>
        {
            // ReportFileExists returns an empty string when the report is not found, and the lines
            // below test for that.
            var found = new RegistryUtilities().ReportFileExists(args[2], "");
            Console.WriteLine(found == "" ? $"{args[2]}: not found" : $"{args[2]}: found at {found}");
            // A found report is classified by its full path, since ReportType2 can read the type
            // from the report's folder.
            Console.WriteLine($"Report type {Utilities.ReportType2(found == "" ? args[2] : found)}, sub name {Utilities.ReportSubName(args[2])}");
            if (found != "")
                RegistryUtilities.SetLastPath(found);
        });
        Step(() =>
        {
            var report = new SectionReport();
            ActiveReportsScripting.AddScriptReference(report);
            Console.WriteLine($"Script references: {string.Join(", ", report.ScriptReferences)}");
        });
        Step(() =>
        {
            if (args.Length > 3)
                Console.WriteLine($"Help {args[3]} opened: {HelpBrowser.Show(args[3])}");
            else
            {
                Utilities.ViewerHelpClick();
                Console.WriteLine("Viewer help requested");
            }
        });

        exceptions.Show(SharedResources.ExceptionFound + Environment.NewLine, SharedResources.warning);
    }
}
