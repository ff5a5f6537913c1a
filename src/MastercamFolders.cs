using System.IO;

namespace ActiveReports_Common
{
    public static class MastercamFolders
    {
        /// <summary>
        /// Current Mastercam Help File Folder (Localized)
        /// </summary>
        public static string HelpFolder
        {
            // Falls back to the English help folder when no folder exists for the configured
            // locale, without checking that the English one exists.
            get
            {
                var localeHelpFolder = Path.Combine(MastercamSettings.MastercamInstallationFolder, "help", MastercamSettings.ApplicationLocaleName);
                if (Directory.Exists(localeHelpFolder))
                {
                    return localeHelpFolder;
                }
                return Path.Combine(MastercamSettings.MastercamInstallationFolder, "help", "en");
            }
        }

        /// <summary>
        /// Installation folder for our Shared Contents deployment
        /// </summary>
        public static string ReportsInstallFolder => Path.Combine(MastercamSettings.MastercamInstallationFolder, "common", "reports");

        /// <summary>
        /// Path for the shared reports folder.
        /// </summary>
        public static string SharedReportsFolder => Path.Combine(MastercamSettings.SharedFolder, "common", "reports");

        /// <summary>
        /// Root registry key of the Reports folders
        /// </summary>
        public static string MastercamReportRegistryKey => $@"{MastercamSettings.MastercamRegistryKey}\Reports";
    }
}
