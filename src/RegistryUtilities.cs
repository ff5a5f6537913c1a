/*
 * Locates report folders and files. Static fields cache the shared reports folder and shared
 * folder across instances, while per-instance fields cache the resolved reports root and last used
 * path. The user's Reports registry key supplies values when those caches are empty. Fixed
 * subfolders of the reports root are created on demand, and two search routines find report files
 * by type-specific subfolder or by case-insensitive name.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace ActiveReports_Common
{
    public class RegistryUtilities
    {
        /// <summary>
        /// Seeded from MastercamFolders at type initialization, so the registry "Folder" value is
        /// read only when this is null.
        /// </summary>
        private static string mastercamReportsFolder = MastercamFolders.SharedReportsFolder;
        private static string sharedFolder = MastercamSettings.SharedFolder;

        /// <summary>
        /// Per-instance caches: once resolved, a value is reused for the instance's life without
        /// rereading the registry.
        /// </summary>
        private string reportsFolder;
        private string lastPath; 
        
        /// <summary>
        /// Writes LastPath under the user's Reports key, creating the key if needed. Returns false
        /// when writing throws, while an exception from creating the key propagates. Instances that
        /// already cached a last path keep their old value.
        /// </summary>
        public static bool SetLastPath(string value)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(MastercamFolders.MastercamReportRegistryKey);
            bool ret = true;

            try
            {
                key.SetValue("LastPath", value);
            }
            catch (Exception) { ret = false; }
            finally { key?.Close(); }

            return ret;
        }

        /// <summary>
        /// True only when the value named akey exists and can be read; any stored type counts,
        /// since it is converted with ToString. The Reports key is created if absent.
        /// </summary>
        public static bool ValidateRunDialogRegistry(string akey)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(MastercamFolders.MastercamReportRegistryKey);
            string returnValue = null;
            bool ret = true;

            try
            {
                returnValue = key.GetValue(akey, null)?.ToString();
            }
            catch (Exception) { ret = false; }
            finally { key?.Close(); }

            if (returnValue == null)
                ret = false;

            return ret;
        }

        /// <summary>
        /// The name is built by Utilities.AddPrefixSuffix against the TMP subfolder, which
        /// GetTmpDirectory creates if missing.
        /// </summary>
        public string TempName(string filename, string extension)
        {
            return Utilities.AddPrefixSuffix(filename, GetTmpDirectory(), extension);
        }

        /// <summary>
        /// Resolution order is the instance cache, then the LastPath registry value, then the
        /// reports root; the first non-null result is cached.
        /// </summary>
        public string GetLastPath()
        {
            var returnValue = lastPath;

            if (returnValue == null)
                returnValue = GetRegStr("LastPath");
            if (returnValue == null)
                returnValue = GetReportsDirectory();

            lastPath = returnValue;
            return returnValue;
        }

        /// <summary>
        /// Resolution order is the instance cache, then the static shared reports folder (or
        /// registry "Folder"), then the shared folder (or registry "SharedDir") plus
        /// \COMMON\REPORTS, and last the executable's folder plus \COMMON\REPORTS.
        /// </summary>
        public string GetReportsDirectory()
        {
            var returnValue = reportsFolder;

            if (returnValue == null)
            {
                returnValue = GetMastercamReportsFolder();

                if (returnValue != null)
                {
                    // strip off trailing slash.
                    var len = returnValue.Length - 1;
                    // One trailing backslash is removed, so "C:\Shared\common\reports\" becomes
                    // "C:\Shared\common\reports"; a one-character value is left as is.
                    if (len >= 1)
                        if (returnValue[len] == '\\')
                            returnValue = returnValue.Remove(len);
                }
                else
                {
                    returnValue = GetSharedDirectory();
                    if (returnValue != null)
                    {
                        var len = returnValue.Length - 1;
                        if (len >= 1)
                            if (returnValue[len] == '\\')
                                returnValue = returnValue.Remove(len);
                    }
                    if (returnValue != null)
                        returnValue += "\\COMMON\\REPORTS";
                }
            }

            if (returnValue == null)
            {
                returnValue = Path.GetDirectoryName(Application.ExecutablePath);
                if (returnValue != null)
                    returnValue += "\\COMMON\\REPORTS";
            }

            reportsFolder = returnValue;
            return returnValue;
        }

        /// <summary>
        /// Each subfolder getter appends a fixed name to the reports root and creates the folder if
        /// missing, so callers may write there at once; CreateDirectory also creates missing
        /// parents.
        /// </summary>
        public string GetDatDirectory()
        {
            var returnValue = GetReportsDirectory();
            returnValue += "\\DAT";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        public string GetImgDirectory()
        {
            var returnValue = GetReportsDirectory();
            returnValue += "\\IMG";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        public string GetMscDirectory()
        {
            var returnValue = GetReportsDirectory();
            returnValue += "\\MSC";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        public string GetNplDirectory()
        {
            var returnValue = GetReportsDirectory();
            returnValue += "\\NPL";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        public string GetNstDirectory()
        {
            var returnValue = GetReportsDirectory();
            returnValue += "\\NST";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        public string GetSstDirectory()
        {
            var returnValue = GetReportsDirectory();
            returnValue += "\\SST";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        public string GetTmpDirectory()
        {
            var returnValue = GetReportsDirectory();
            returnValue += "\\TMP";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        public string GetXmlDirectory()
        {
            var returnValue = GetReportsDirectory();
            returnValue += "\\XML";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Samples live under SST, so this creates SST and then SST\SAMPLES as needed.
        /// </summary>
        public string GetSamplesDirectory()
        {
            var returnValue = GetSstDirectory();
            returnValue += "\\SAMPLES";
            if (!Directory.Exists(returnValue))
                Directory.CreateDirectory(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Returns the first existing .rpx path, or an empty string rather than null. The starting
        /// prefix is the file's own folder, else myPrefix, else the reports root; a second pass
        /// repeats the search from the reports root.
        /// </summary>
        public string ReportFileExists(string rpxFilename, string myPrefix)
        {
            string prefix = Path.GetDirectoryName(rpxFilename);

            if (prefix.Length < 1)
                prefix = myPrefix;
            if (prefix.Length < 1)
                prefix = GetReportsDirectory();

            for (int i = 0; i < 2; i++)
            {
                var filename = Path.GetFileNameWithoutExtension(rpxFilename);

                var answer = Utilities.AddPrefixSuffix(filename, prefix, ".rpx");
                if (File.Exists(answer))
                    return answer;

                // After the base folder, subfolders are tried by type value: 0 and -1 try NST,
                // NPL, SST, MSC in that order; 1 only NST; 2 only NPL; -3 only SST; other values
                // only the base folder.
                var type = Utilities.ReportType1(rpxFilename);

                if (type == 0 || type == 1 || type == -1) // Type_Lathe || Type_Mill || Type_Any
                {
                    var subFolder = prefix + "\\NST";

                    answer = Utilities.AddPrefixSuffix(filename, subFolder, ".rpx");
                    if (File.Exists(answer))
                        return answer;
                }

                if (type == 0 || type == 2 || type == -1) // Type_Lathe || Type_Wire || Type_Any
                {
                    var subFolder = prefix + "\\NPL";

                    answer = Utilities.AddPrefixSuffix(filename, subFolder, ".rpx");
                    if (File.Exists(answer))
                        return answer;
                }

                if (type == 0 || type == -3 || type == -1) // Type_Lathe || Type_MillOrWire || Type_Any
                {
                    var subFolder = prefix + "\\SST";

                    answer = Utilities.AddPrefixSuffix(filename, subFolder, ".rpx");
                    if (File.Exists(answer))
                        return answer;
                }

                if (type == 0 || type == -1) // Type_Lathe || Type_Any
                {
                    var subFolder = prefix + "\\MSC";

                    answer = Utilities.AddPrefixSuffix(filename, subFolder, ".rpx");
                    if (File.Exists(answer))
                        return answer;
                }

                // When the first prefix already was the reports root, the second pass checks the
                // same paths again.
                prefix = GetReportsDirectory();
            }

            return "";
        }

        /// <summary>
        /// Matches name and extension in innPrefix ignoring case and any folder part of
        /// innFilename. Returns null for an empty name, a missing extension or a missing folder.
        /// When recursive is set, subfolders are searched depth first and the first match wins.
        /// </summary>
        public string PleaseFindThisFile(string innPrefix, string innFilename, bool recursive)
        {
            if (innFilename == null || innFilename.Length < 1)
                return null;

            var filename = Path.GetFileNameWithoutExtension(innFilename);

            if (filename == null || filename.Length < 1)
                return null;

            var extension = Path.GetExtension(innFilename);

            if (extension == null || extension.Length < 1)
                return null;

            if (!Directory.Exists(innPrefix))
                return null;

            // Example: "parts\Tool.rpx" gives "TOOL.RPX", compared with each upper-cased entry
            // found by "*.rpx".
            var fullName = (filename + extension).ToUpper();

            var searchPattern = $"*{extension}";
            foreach (var file in Directory.GetFiles(innPrefix, searchPattern))
            {
                var name = Path.GetFileName(file);

                if (name.Length > 0)
                    if (name.ToUpper().CompareTo(fullName) == 0)
                        return file;
            }

            if (recursive)
            {
                foreach (var folder in Directory.GetDirectories(innPrefix))
                {
                    // The upper-cased name is passed down, so nested calls compare against the
                    // same text.
                    var answer = this.PleaseFindThisFile(folder, fullName, recursive);

                    if (answer != null)
                        return answer;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the folder from the path text: a SAMPLES\&lt;machine&gt; segment selects that
        /// samples subfolder, otherwise ".BMP" anywhere selects IMG. The first matching branch
        /// wins, the search is not recursive, and other paths give null; "D:\x\Samples\Mill\a.rpx"
        /// is looked up in SST\SAMPLES\MILL.
        /// </summary>
        public string PleaseFindThisFile(string innFilename)
        {
            var innFilenameInUpperCase = innFilename.ToUpper(); // Pre-Cache to avoid calling .ToUpper() multiple times...

            if (innFilenameInUpperCase.Contains(@"\SAMPLES\LATHE\"))
            {
                var samples = GetSamplesDirectory() + "\\LATHE"; // lathe

                return PleaseFindThisFile(samples, innFilename, false);
            }
            else if (innFilenameInUpperCase.Contains(@"\SAMPLES\MILL\"))
            {
                var samples = GetSamplesDirectory() + "\\MILL"; //mill

                return PleaseFindThisFile(samples, innFilename, false);
            }
            else if (innFilenameInUpperCase.Contains(@"\SAMPLES\MILLTURN\"))
            {
                var samples = GetSamplesDirectory() + "\\MILLTURN"; // millturn

                return PleaseFindThisFile(samples, innFilename, false);
            }
            else if (innFilenameInUpperCase.Contains(@"\SAMPLES\ROUTER\"))
            {
                var samples = GetSamplesDirectory() + "\\ROUTER"; //router

                return PleaseFindThisFile(samples, innFilename, false);
            }
            else if (innFilenameInUpperCase.Contains(@"\SAMPLES\WIRE\"))
            {
                var samples = GetSamplesDirectory() + "\\WIRE"; //wire

                return PleaseFindThisFile(samples, innFilename, false);
            }
            else if (innFilenameInUpperCase.Contains(".BMP"))
            {
                var samples = GetImgDirectory();

                return PleaseFindThisFile(samples, innFilename, false);
            }

            return null;
        }

        /// <summary>
        /// Opens or creates the user's Reports key and returns the value as text, or null when
        /// absent or when reading throws.
        /// </summary>
        private static string GetRegStr(string vkey)
        {
            var key = Registry.CurrentUser.CreateSubKey(MastercamFolders.MastercamReportRegistryKey);

            string returnValue = null;

            try
            {
                returnValue = key.GetValue(vkey, null)?.ToString();
            }
            catch (Exception) { }
            finally { key?.Close(); }

            return returnValue;
        }

        /// <summary>
        /// Fills the static cache from the registry only when null; a non-null result is then
        /// shared by all instances.
        /// </summary>
        private static string GetMastercamReportsFolder()
        {
            var returnValue = mastercamReportsFolder;

            if (returnValue == null)
                returnValue = GetRegStr("Folder");

            mastercamReportsFolder = returnValue;
            return returnValue;
        }

        /// <summary>
        /// Same caching pattern, using the SharedDir value.
        /// </summary>
        private static string GetSharedDirectory()
        {
            var returnValue = sharedFolder;

            if (returnValue == null)
                returnValue = GetRegStr("SharedDir");

            sharedFolder = returnValue;
            return returnValue;
        }
    }
}
