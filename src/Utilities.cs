#nullable enable
using System;

namespace ActiveReports_Common;

public static class Utilities
{
    /// <summary>
    /// Replaces every character Windows rejects in a file name with '_', collapses the runs that
    /// leaves and trims the ends.
    /// </summary>
    public static string ReplaceBadChars(string filename)
    {
        string cleaned_filename = filename;
        // Remove bad characters from filename
        char[] invalids = System.IO.Path.GetInvalidFileNameChars();
        foreach (char ch in invalids)
        {
            cleaned_filename = cleaned_filename.Replace(ch, '_');
        }
        // Remove multiple fragments of '_' characters - '_____' => '_', ____ => _', etc.
        cleaned_filename = cleaned_filename.Replace("_____", "_");
        cleaned_filename = cleaned_filename.Replace("____", "_");
        cleaned_filename = cleaned_filename.Replace("___", "_");
        cleaned_filename = cleaned_filename.Replace("__", "_");
        // Strip off any leading and trailing '_' and white space
        char[] trim_c = { '_' };
        // Underscores are trimmed before white space, so " _a_ " keeps its underscores and only
        // loses the outer spaces.
        cleaned_filename = cleaned_filename.Trim(trim_c);
        cleaned_filename = cleaned_filename.Trim();
        // Return string is file name can be used in Windows file system
        return (cleaned_filename);
    }

    public static void ViewerHelpClick()
    {
        try
        {
            HelpBrowser.Show("Machine/ActiveReports_Viewer_Report_Window.htm");
        }
        catch (System.IO.IOException se)
        {
            System.Windows.Forms.MessageBox.Show(se.ToString());
        }
    }      //  Click Event


    public static string AddPrefixSuffix(string filename, string prefix, string suffix)
    {
        string combined_filename;
        // GetDirectoryName throws on a path with invalid characters and returns null for a root,
        // so the Length check needs a relative or full path.
        if (((System.IO.Path.GetDirectoryName(filename).Length == 0) && (prefix.Length > 0)))
        {
            // Prefix will look like '\\Pdfs'
            combined_filename = prefix + "\\" + filename;
        }
        else
        {
            combined_filename = filename;
        }

        // Automatically add .pdf if there are no extensions on '.pdfs'
        if (!System.IO.Path.HasExtension(combined_filename))
        {
            // Suffix will look like '.pdf'
            combined_filename = combined_filename + suffix;
        }

        return combined_filename;
    }     // AddPrefixSuffix()

    /// <summary>
    /// Order of checks sets priority: a leading '-' wins over "[s]", and "[s]" wins over "[p]" and
    /// "[ss]". Unmarked names return -1.
    /// </summary>
    public static int ReportType1(string report_name)
    {
        string file_basename = System.IO.Path.GetFileNameWithoutExtension(report_name);

        // Hide from menus if first character is a dash
        if ((file_basename.Length > 0) && (file_basename[0] == '-'))
        {
            return 0;
        }

        // Use sub-report if it contains the magic "[s]" character combination
        if (file_basename.Contains("[s]"))
        {
            return 1;
        }

        // Use page setup only if it contains the magic "[p]" character combination
        if (file_basename.Contains("[p]"))
        {
            return 2;
        }

        // "[ss]" does not contain "[s]", so it only reaches here when neither "[s]" nor "[p]" is
        // also present.
        if (file_basename.Contains("[ss]"))
        {
            // This is an unsupported report type silently ignored if not in SRW format
            // SS was the abandoned style that did not use a Subreport control
            return -3;
        }

        return -1;
    }     // ReportType()

    public static int ReportType2(string report_name)
    {
        int aci_report_type;
        string report_folder;

        // 1) Report has a file name in select report format [s], [p], or [-]
        // 2) Result doesn't matter
        aci_report_type = Utilities.ReportType1(report_name);
        if (aci_report_type != -1)
        {
            return (aci_report_type);
        }

        // 1) Report has no file name format
        // 2) Check if path contains one of the known report folders...
        // GetDirectoryName joins the folders with the platform's separator, '/' under Mono.
        report_folder = System.IO.Path.GetDirectoryName(report_name).Replace(System.IO.Path.DirectorySeparatorChar, '\\') + "\\";
        report_folder = report_folder.ToUpper();

        // Return Select Trend report - nst
        if (report_folder.Contains("\\NST\\"))
        {
            return 11;
        }
        // Return Pass report - npl
        if (report_folder.Contains("\\NPL\\"))
        {
            return 22;
        }
        // Return Select Trend report - sst
        if (report_folder.Contains("\\SST\\"))
        {
            return 33;
        }


        return (-1);
    }     // ReportType()


    /// <summary>
    /// Returns the base name with its marker removed and trimmed, e.g. "[s] Totals.rdlx" gives
    /// "Totals". With no marker, the full input path is returned unchanged.
    /// </summary>
    public static string ReportSubName(string report_name)
    {
        int report_type;
        string file_basename;

        report_type = Utilities.ReportType1(report_name);
        // Method is going to return file name without extension and prepended character
        file_basename = System.IO.Path.GetFileNameWithoutExtension(report_name);

        // Strip off leading '-" if found
        string sub_name = report_name;
        if (report_type == 0)
        {
            sub_name = file_basename.Remove(0, 1).Trim();
            return (sub_name);
        }

        // Strip off "[s]" if found
        if (report_type == 1)
        {
            int idx = file_basename.IndexOf("[s]");
            if (idx >= 0)
            {
                sub_name = file_basename.Remove(idx, 3).Trim();
                return (sub_name);
            }
        }
        // Strip off "[p]" if found
        if (report_type == 2)
        {
            int idx = file_basename.IndexOf("[p]");
            if (idx >= 0)
            {
                sub_name = file_basename.Remove(idx, 3).Trim();
                return (sub_name);
            }
        }
        // Strip off "[ss]" if found
        if (report_type == -3)
        {
            int idx = file_basename.IndexOf("[ss]");

            if (idx >= 0)
            {
                sub_name = file_basename.Remove(idx, 4).Trim();
                return (sub_name);
            }
        }

        return (sub_name);

    }

    /// <summary>
    /// Three decimals with trailing zeros trimmed but at least one kept: 2.5f gives "2.5", 3f gives
    /// "3.0", -1.25f gives "(1.25)".
    /// </summary>
    public static string MakeString(float value)
    {
        char[] zero = { '0' };
        string sx = value.ToString("##0.000;(##0.000);0.000");
        // A negative value ends in ')', which is set aside so that its zeros are trimmed too.
        string close = sx.EndsWith(")") ? ")" : "";
        sx = sx.TrimEnd(')').TrimEnd(zero);
        int end = sx.Length;
        // A result of exactly "0.000" trims down to "0.", so this restores "0.0" as well.
        if (sx[end - 1] == '.')
        {
            sx = sx + "0";
        }
        return (sx + close);
    }

}     // Utilities static class
