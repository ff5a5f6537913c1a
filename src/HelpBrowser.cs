using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ActiveReports_Common
{
    /// <summary>
    /// Opens the installed HTML5 help in whatever program Windows associates with .htm files.
    /// </summary>
    public static class HelpBrowser
    {
        /// <summary>
        /// Default Mastercam HTMl5-based help file name.
        /// Its presence in <see cref="MastercamFolders.HelpFolder"/> tells us that the help is installed.
        /// </summary>
        private const string MastercamHtml5HelpFileName = "default.htm";

        private static readonly string DefaultBrowserPath;
        private static readonly string HelpFolder;

        static HelpBrowser()
        {
            HelpFolder = MastercamFolders.HelpFolder;

            // The first query passes no buffer so that pcchOut only receives the needed size; the
            // second query fills a buffer of that size.
            uint pcchOut = 0;

            // pcchOut will receive the number of chars needed (including terminating null).
            NativeMethods.AssocQueryString(NativeMethods.AssocFlags.Verify, NativeMethods.AssocString.Executable, ".htm", null, null, ref pcchOut);

            var pszOut = new StringBuilder((int)pcchOut);
            NativeMethods.AssocQueryString(NativeMethods.AssocFlags.Verify, NativeMethods.AssocString.Executable, ".htm", "open", pszOut, ref pcchOut);

            DefaultBrowserPath = pszOut.ToString();

            // When the association points at LaunchWinApp.exe the help is opened through the Edge
            // app shell path instead.
            if (DefaultBrowserPath.Contains("LaunchWinApp.exe"))
            {
                // Microsoft broke the HTML Help file association as a security enhancement. When you try to open a file registered as HTML Help, you get a dialog telling you that it's not installed.
                // http://support.microsoft.com/kb/854466
                // so let's switch the default browser to msedge
                // http://stackoverflow.com/questions/10114810/opening-arbitrary-urls-from-c-sharp-in-users-default-browser
                DefaultBrowserPath = "shell:AppsFolder\\Microsoft.MicrosoftEdge_8wekyb3d8bbwe!MicrosoftEdge";
            }            
        }

        /// <summary>
        /// Launch a browser that is associated to the files with an extension (.htm)
        /// pointing to the specified file within the Content folder of our <see cref="MastercamFolders.HelpFolder"/> setup.
        /// </summary>
        /// <param name="content">
        /// Relative path from the Content folder of the <see cref="MastercamFolders.HelpFolder"/> to the HTM help file we want to show.
        /// e.g: Utilities__Tools__Reports__Common__Dialogs__Report_Dialog.htm.
        /// If the provided string is null or empty, then we open the help folder itself.
        /// </param>
        public static bool Show(string content)
        {            
            // The help counts as installed only when default.htm is present in the help folder.
            var helpFilePath = Path.Combine(HelpFolder, MastercamHtml5HelpFileName);
            try
            {
                if (string.IsNullOrEmpty(DefaultBrowserPath) || !File.Exists(helpFilePath))
                    return false;

                // With no content the URL points at the help folder itself; otherwise at a file
                // under its Content subfolder.
                var tailLocation = !string.IsNullOrEmpty(content) ? $"\\Content\\{content}" : string.Empty;
                var url = new Uri($"{HelpFolder}{tailLocation}");  // https://stackoverflow.com/questions/995607/how-to-launch-html-using-chrome-in-c-sharp
                Process.Start(new ProcessStartInfo(DefaultBrowserPath, url.AbsoluteUri));
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidOperationException invalidOpEx)
            {
                throw new ArgumentException(invalidOpEx.Message, invalidOpEx);
            }
            catch (Win32Exception win32Ex)
            {
                throw new SystemException(win32Ex.Message, win32Ex);
            }

            return true;
        }
        
        private static class NativeMethods
        {
            internal const uint S_OK = 0x00000000;
            internal const uint S_FALSE = 0x00000001;

            [Flags]
            internal enum AssocFlags
            {
                Verify = 0x00000040
            }

            internal enum AssocString
            {
                Command = 1,
                Executable,
            }

            /// <summary>
            /// Returns an HRESULT; S_OK and S_FALSE are the success values, and the calls above
            /// ignore the result.
            /// </summary>
            [DllImport("Shlwapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern uint AssocQueryString(
                AssocFlags flags,
                AssocString str,
                string pszAssoc,
                string pszExtra,
                [Out] StringBuilder pszOut,
                [In, Out] ref uint pcchOut);
        }
    }
}
