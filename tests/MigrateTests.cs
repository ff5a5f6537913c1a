/*
 * Checks that Migrate rewrites the report lines listed in Migrate.json in the shared reports
 * folder, including files in subfolders, and keeps a .backup of each file it changes.
 */
using System;
using System.IO;
using Xunit;

namespace ActiveReports_Common.Tests;

[Collection("Library")]
public class MigrateTests
{
    private readonly LibraryFixture fixture;

    public MigrateTests(LibraryFixture fixture) => this.fixture = fixture;

    [Fact]
    public void MatchingLinesAreReplacedAndBackedUp()
    {
        var top = Path.Combine(fixture.Reports, "Migrated.rpx");
        var nested = Path.Combine(fixture.Reports, "Old", "Nested.rpx");
        var untouched = Path.Combine(fixture.Reports, "Untouched.rpx");
        Directory.CreateDirectory(Path.GetDirectoryName(nested));
        // A line matches when, trimmed, it equals the trimmed CodeToMatch, so "    OldCall(1);"
        // and "\tOldCall(1);  " match but "x = OldCall(1);" does not; the leading whitespace is
        // kept and trailing spaces are dropped.
        File.WriteAllLines(top, new[] { "<Script>", "    OldCall(1);", "x = OldCall(1);", "</Script>" });
        File.WriteAllLines(nested, new[] { "\tOldCall(1);  " });
        File.WriteAllLines(untouched, new[] { "OldCall(2);" });
        var json = Path.Combine(fixture.Reports, "Migrate.json");
        File.WriteAllText(json, "[{\"CodeToMatch\": \" OldCall(1); \", \"UpdatedCode\": \"NewCall(1); \"}]");
        try
        {
            new Migrate();

            Assert.Equal(new[] { "<Script>", "    NewCall(1);", "x = OldCall(1);", "</Script>" }, File.ReadAllLines(top));
            Assert.Equal("    OldCall(1);", File.ReadAllLines(top + ".backup")[1]);
            Assert.Equal(new[] { "\tNewCall(1);" }, File.ReadAllLines(nested));
            Assert.Equal(new[] { "OldCall(2);" }, File.ReadAllLines(untouched));
            // A file with no matching line gets no backup.
            Assert.False(File.Exists(untouched + ".backup"));

            File.WriteAllLines(untouched, new[] { "OldCall(1);" });
            // Two entries that are equal after trimming make the constructor throw
            // ArgumentException before any file is rewritten.
            File.WriteAllText(json, "[{\"CodeToMatch\": \"OldCall(1);\", \"UpdatedCode\": \"A();\"}, {\"CodeToMatch\": \"OldCall(1); \", \"UpdatedCode\": \"B();\"}]");
            Assert.Throws<ArgumentException>(() => new Migrate());
            Assert.Equal(new[] { "OldCall(1);" }, File.ReadAllLines(untouched));
        }
        finally
        {
            // The JSON is removed so that other tests sharing the fixture find nothing to migrate.
            File.Delete(json);
        }
    }
}
