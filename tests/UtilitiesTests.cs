/*
 * Checks Utilities' string helpers on worked names. They need no registry, so this class is not in
 * the fixture's collection.
 */
using Xunit;

namespace ActiveReports_Common.Tests;

public class UtilitiesTests
{
    [Fact]
    public void ReportTypesFollowTheNameMarkers()
    {
        // ReportType1 by marker: a leading "-" gives 0 even with "[s]", both "[p]" and "[s]" give
        // 1, "[p]" alone gives 2, "[ss]" gives -3, and no marker gives -1.
        Assert.Equal(0, Utilities.ReportType1("-Hidden [s].rpx"));
        Assert.Equal(1, Utilities.ReportType1("[p] Both [s].rpx"));
        Assert.Equal(2, Utilities.ReportType1("[p] Setup.rpx"));
        Assert.Equal(-3, Utilities.ReportType1("[ss] Old.rpx"));
        Assert.Equal(-1, Utilities.ReportType1("Plain.rpx"));

        // ReportType2 gives 1 for "[s]" whatever the folder. Otherwise the folder name, ignoring
        // case, decides: NST gives 11, NPL 22, SST 33, and anything else -1.
        Assert.Equal(1, Utilities.ReportType2(@"C:\Reports\NPL\[s] Totals.rpx"));
        Assert.Equal(11, Utilities.ReportType2(@"C:\Reports\nst\Plain.rpx"));
        Assert.Equal(22, Utilities.ReportType2(@"C:\Reports\NPL\Plain.rpx"));
        Assert.Equal(33, Utilities.ReportType2(@"C:\Reports\SST\Plain.rpx"));
        Assert.Equal(-1, Utilities.ReportType2(@"C:\Reports\Plain.rpx"));
    }

    [Fact]
    public void SubNamesLoseTheirMarker()
    {
        // The marker, folder and extension are dropped and the rest is trimmed; a name without a
        // marker comes back unchanged.
        Assert.Equal("Hidden", Utilities.ReportSubName("- Hidden.rpx"));
        Assert.Equal("Totals", Utilities.ReportSubName(@"C:\Reports\[s] Totals.rdlx"));
        Assert.Equal("Setup", Utilities.ReportSubName("[p]Setup.rpx"));
        Assert.Equal("Old", Utilities.ReportSubName("Old [ss].rpx"));
        Assert.Equal(@"C:\Reports\Plain.rpx", Utilities.ReportSubName(@"C:\Reports\Plain.rpx"));
    }

    [Fact]
    public void BadCharactersBecomeOneUnderscore()
    {
        // Runs of "/" become one "_" and the ends lose theirs. Spaces are trimmed, and existing
        // underscores stay.
        Assert.Equal("a_b_c", Utilities.ReplaceBadChars("a//////b/c"));
        Assert.Equal("report", Utilities.ReplaceBadChars("/report/"));
        Assert.Equal("_a_", Utilities.ReplaceBadChars(" _a_ "));
    }

    [Fact]
    public void PrefixAndSuffixAreAddedOnlyWhenMissing()
    {
        Assert.Equal(@"/pdfs\name.pdf", Utilities.AddPrefixSuffix("name", "/pdfs", ".pdf"));
        Assert.Equal("/out/name.txt", Utilities.AddPrefixSuffix("/out/name.txt", "/pdfs", ".pdf"));
        Assert.Equal("name.txt", Utilities.AddPrefixSuffix("name.txt", "", ".pdf"));
    }

    [Fact]
    public void NumbersKeepOneDecimalAtLeast()
    {
        // Whole numbers get ".0", and negatives are shown in parentheses without a minus sign.
        Assert.Equal("2.5", Utilities.MakeString(2.5f));
        Assert.Equal("3.0", Utilities.MakeString(3f));
        Assert.Equal("(1.25)", Utilities.MakeString(-1.25f));
    }
}
