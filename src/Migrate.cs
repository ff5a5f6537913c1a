/*
 * Rewrites report layout files by whole-line substitution. A table mapping trimmed old lines to
 * trimmed new lines is loaded from Migrate.json in the shared reports folder. Every .rpx file
 * below that folder is scanned, and matching lines are replaced with their indentation kept. Each
 * changed file is first copied to a .backup file and then overwritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace ActiveReports_Common
{
    public class Migrate
    {

        /// <summary>
        /// Constructing an instance runs the migration immediately.
        /// </summary>
        public Migrate()
        {
            this.Convert();
        }

        public void Convert()
        {
            var migrationTable = new Dictionary<string, string>();
            var filePath = $@"{MastercamFolders.SharedReportsFolder}\Migrate.json";

            if (File.Exists(filePath))
            {
                var migrateFileContents = File.ReadAllText(filePath);
                // JSON property names must match CodeToMatch and UpdatedCode as written, since
                // default System.Text.Json options are case-sensitive.
                var migrationCodes = JsonSerializer.Deserialize<List<MigrationCode>>(migrateFileContents);

                foreach (var migrate in migrationCodes)
                {
                    // Dictionary.Add throws ArgumentException when two entries share the same
                    // trimmed CodeToMatch.
                    migrationTable.Add(migrate.CodeToMatch.Trim(), migrate.UpdatedCode.Trim());
                }
            }

            foreach (var filename in Directory.GetFiles(MastercamFolders.SharedReportsFolder, "*.rpx", SearchOption.AllDirectories))
            {
                if (!File.Exists(filename))
                    continue;

                // if any of the line functions has been changed in the document then update the file
                var updateFileContents = false;
                var readLines = File.ReadAllLines(filename);
                var numberOfLines = readLines.Length;

                for (int i = 0; i < numberOfLines; i++)
                {
                    string updatedFunction;

                    if (migrationTable.TryGetValue(readLines[i].Trim(), out updatedFunction))
                    {
                        // Keeps the original indentation: for "    Foo()" endOfSpaces is 4, so the
                        // line becomes four spaces plus the trimmed replacement.
                        var endOfSpaces = Array.FindIndex(readLines[i].ToCharArray(), x => !Char.IsWhiteSpace(x));
                        readLines[i] = readLines[i].Substring(0, endOfSpaces) + updatedFunction.Trim();
                        updateFileContents = true;
                    }
                }


                if (!updateFileContents)
                    continue;

                // make a backup copy
                int bufferSize = 4096;
                var options = FileOptions.SequentialScan | FileOptions.Asynchronous;
                using (var fileSourceStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize, options))
                {
                    var backupCopyFullPath = filename + ".backup";
                    // Any earlier backup is removed so CreateNew can succeed, leaving the backup
                    // as the file just before this rewrite.
                    if (File.Exists(backupCopyFullPath))
                        File.Delete(backupCopyFullPath);

                    using (var fileBackupStream = new FileStream(backupCopyFullPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, bufferSize, options))
                    {
                        fileSourceStream.CopyTo(fileBackupStream);
                    }
                }

                File.WriteAllLines(filename, readLines);
            }
        }

        internal class MigrationCode
        {
            public string CodeToMatch { get; set; }
            public string UpdatedCode { get; set; }
        }
    }
}
