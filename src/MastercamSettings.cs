/*
 * Resolves application settings from the registry under a product-specific key. The key starts as
 * a fixed prefix plus the assembly's product attribute. The static constructor may replace it with
 * a value read by reflection from NETAppStaticAPI.dll in the parent of the entry assembly's
 * folder. The registry-backed properties read through GetRegistryValue on every access and fall
 * back to a default only when the value, not the key, is missing.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace ActiveReports_Common
{
    public static class MastercamSettings
    {
        /// <summary>
        /// Initialized before the static constructor body runs, so AcquireStaticMastercamRegistry
        /// sees this default and keeps it when no override is found.
        /// </summary>
        public static string MastercamRegistryKey { get; private set; } = $"{MastercamRegistrySubstring}{MastercamVersion}";

        static MastercamSettings()
        {
            AcquireStaticMastercamRegistry();
        }

        /// <summary>
        /// Null when the assembly carries no AssemblyProductAttribute, in which case the default
        /// registry key ends at the prefix.
        /// </summary>
        public static string MastercamVersion => Assembly.GetExecutingAssembly()?.GetCustomAttributes<AssemblyProductAttribute>().FirstOrDefault()?.Product;

        public static string MastercamCopyright => Assembly.GetExecutingAssembly()?.GetCustomAttributes<AssemblyCopyrightAttribute>().FirstOrDefault()?.Copyright;

        /// <summary>
        /// Built once from ApplicationLocaleName and cached. Its NumberFormat is replaced by a new
        /// culture-independent NumberFormatInfo, so numbers format and parse invariantly while
        /// other culture data follow the locale.
        /// </summary>
        [SuppressMessage("Usage", "CA2201:Do not raise reserved exception types", Justification = "Intentional and unlikely to happen scenario.")]
        public static CultureInfo Culture
        {
            get
            {
                if (culture == null)
                    culture = new CultureInfo(ApplicationLocaleName) { NumberFormat = new NumberFormatInfo() };
                return culture;
            }
        }

        public static string RegisteredCompany => GetRegistryValue<string>(RegistryHive.LocalMachine, MastercamRegistryKey, "RegCompany", string.Empty);

        public static string RegisteredUser => GetRegistryValue<string>(RegistryHive.LocalMachine, MastercamRegistryKey, "RegUser", string.Empty);

        public static string ApplicationLocaleName => GetRegistryValue<string>(RegistryHive.LocalMachine, MastercamRegistryKey, "ApplicationLocaleName", "en");

        /// <summary>
        /// The user and shared folders come from the current user's hive, unlike the installation
        /// data read from the local machine hive.
        /// </summary>
        public static string UserFolder => GetRegistryValue<string>(RegistryHive.CurrentUser, MastercamRegistryKey, "UserDir", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), $"my {MastercamVersion}"));

        public static string SharedFolder => GetRegistryValue<string>(RegistryHive.CurrentUser, MastercamRegistryKey, "SharedDir", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), $"shared {MastercamVersion}"));

        public static string MastercamInstallationFolder => GetRegistryValue<string>(RegistryHive.LocalMachine, MastercamRegistryKey, "Directory", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), MastercamVersion));

        public static string HelpFilePath
        {
            get
            {
                var helpFolder = Path.Combine(MastercamInstallationFolder, "help");
                var localeHelpFolder = Path.Combine(helpFolder, ApplicationLocaleName);
                if (Directory.Exists(localeHelpFolder))
                    return localeHelpFolder;
                return Path.Combine(helpFolder, "en");
            }
        }

        public static string UserConfigFolder => Path.Combine(UserFolder, "CONFIG");

        /// <summary>
        /// The current user's value wins; an empty or missing one falls back to the machine value,
        /// and then to "I".
        /// </summary>
        public static string StartupUnits
        {
            get
            {
                var units = GetRegistryValue<string>(RegistryHive.CurrentUser, MastercamRegistryKey, "Startup-Units", string.Empty);
                if (string.IsNullOrEmpty(units))
                    units = GetRegistryValue<string>(RegistryHive.LocalMachine, MastercamRegistryKey, "Startup-Units", "I");
                return units;
            }
        }

        private static void AcquireStaticMastercamRegistry()
        {
            try
            {
                // GetEntryAssembly can be null when hosted from unmanaged code, so the executing
                // assembly stands in.
                var location = Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);

                if (location != null)
                {
                    // Lets us always try calling the NETAppStaticAPI.dll which we plan to deprecated in a later version.
                    // The NETAppStaticAPI.dll that's installed has the latest version of this value and will work.
                    var netAppStaticApiPath = Path.Combine(location, "..", "NETAppStaticAPI.dll");
                    if (File.Exists(netAppStaticApiPath))
                    {
                        var assembly = Assembly.LoadFrom(netAppStaticApiPath);
                        // If the type is not found, GetType returns null and the next line throws;
                        // the catch absorbs that and the default key stays.
                        var netAppStaticType = assembly.GetType(@"Mastercam.NETAppStaticAPI");
                        var staticMastercamRegistry = netAppStaticType.GetProperty(@"BaseRegKey")?.GetValue(null, null) as string;

                        // A missing property gives null, which keeps the default key.
                        MastercamRegistryKey = staticMastercamRegistry ?? MastercamRegistryKey;
                    }
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.WriteLine("AcquireStaticMastercamRegistry() failed.");

                // Failed loading NETAppStaticAPI; the default registry key stays in use.
            }
        }

        /// <summary>
        /// Opens the hive in the default view and throws InvalidOperationException when the subkey
        /// is absent. It casts the stored value to T, so a value of a different stored type raises
        /// InvalidCastException.
        /// </summary>
        private static T GetRegistryValue<T>(RegistryHive hive, string subKey, string valueName, T defaultValue)
        {
            using var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
            using var mastercamRegistryKey = baseKey.OpenSubKey(subKey);
            if (mastercamRegistryKey == null)
                throw new InvalidOperationException(subKey + " is missing.");

            return (T)mastercamRegistryKey.GetValue(valueName, defaultValue);
        }

        public static void SetupRuntimeCulture()
        {
            // Affects only the calling thread; other threads keep their own culture.
            Thread.CurrentThread.CurrentCulture = Culture;
            Thread.CurrentThread.CurrentUICulture = Culture;
        }

        private static CultureInfo culture = null;

        private const string MastercamRegistrySubstring = @"Software\CNC Software\";
    }
}
