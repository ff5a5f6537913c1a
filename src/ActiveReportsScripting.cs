/*
 * Registers script reference assemblies with a SectionReport so its scripts can use their types.
 * DLLs are collected first from the shared folder's Script References subfolder. Then
 * System.Windows.Forms.dll from the reports install folder is added, but only if no file of that
 * name was already taken. Finally, each collected path that still exists is handed to the report.
 */
using GrapeCity.ActiveReports;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ActiveReports_Common
{
    using static MastercamSettings;

    public static class ActiveReportsScripting
    {
        public static void AddScriptReference(SectionReport ar)
        {
            var fileNames = new HashSet<string>();
            var libraryPaths = new HashSet<string>();
            var libraryFolder = $@"{SharedFolder}common\reports\Script References\";

            // Add dlls from script references folder
            if (Directory.Exists(libraryFolder))
            {
                foreach(var filename in Directory.GetFiles(libraryFolder, "*.dll"))
                {
                    var file = Path.GetFileName(filename);

                    if (!fileNames.Add(file))
                        continue;

                    libraryPaths.Add(filename);
                }
            }

            // Add "System.Windows.Forms.dll" in reports folder          
            libraryFolder = $@"{MastercamFolders.ReportsInstallFolder}\";
            if (Directory.Exists(libraryFolder))
            {
                var handpickedList = new HashSet<string>(new[] { "System.Windows.Forms.dll" });

                foreach (var file in handpickedList)
                {
                    // The name is recorded before the existence check, so a same-named DLL from
                    // Script References keeps the installed copy out.
                    if (!fileNames.Add(file))
                        continue;

                    if (File.Exists($@"{libraryFolder}{file}"))
                        libraryPaths.Add($@"{libraryFolder}{file}");
                }
            }

            // A ReportException from any reference ends the loop, and the remaining paths are not
            // added; the error text is shown in a message box.
            try
            {
                foreach (var path in libraryPaths)
                {
                    if (File.Exists(path))
                        ar.AddScriptReference(path);
                }
            }
            catch (ReportException error)
            {
                MessageBox.Show(error.ToString());
            }
        }
    }
}
