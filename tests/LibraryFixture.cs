using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Win32;
using Xunit;

namespace ActiveReports_Common.Tests;

/// <summary>
/// Writes the settings that the host program's installer would, on folders in a temporary folder,
/// before any test touches the library's static classes, which cache them.
/// </summary>
public sealed class LibraryFixture : IDisposable
{
    public const string Key = @"Software\CNC Software\ActiveReports_Common";

    public string Root { get; } = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    public string Install => Path.Combine(Root, "install");
    public string Shared => Path.Combine(Root, "shared") + Path.DirectorySeparatorChar;
    public string User => Path.Combine(Root, "user");
    public string Reports => Path.Combine(Shared, "common", "reports");

    /// <summary>
    /// The file that the BROWSER script writes its arguments to.
    /// </summary>
    public string BrowserLog => Path.Combine(Root, "browser.log");

    /// <summary>
    /// An installed NETAppStaticAPI.dll whose type has no BaseRegKey, so the default key stays.
    /// </summary>
    public string StaticApi { get; } = Path.Combine(Path.GetDirectoryName(typeof(MastercamSettings).Assembly.Location), "..", "NETAppStaticAPI.dll");

    public LibraryFixture()
    {
        Directory.CreateDirectory(Reports);
        Directory.CreateDirectory(User);
        using (var machine = Registry.LocalMachine.CreateSubKey(Key))
        {
            machine.SetValue("Directory", Install);
            machine.SetValue("ApplicationLocaleName", "de");
            machine.SetValue("RegCompany", "Shop");
            machine.SetValue("RegUser", "Ann");
        }
        using (var user = Registry.CurrentUser.CreateSubKey(Key))
        {
            user.SetValue("SharedDir", Shared);
            user.SetValue("UserDir", User);
        }

        var browser = Path.Combine(Root, "browser.sh");
        File.WriteAllText(browser, $"#!/bin/sh\necho \"$@\" > '{BrowserLog}'\n");
        Process.Start("chmod", $"+x '{browser}'").WaitForExit();
        Environment.SetEnvironmentVariable("BROWSER", browser);

        var api = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("NETAppStaticAPI"), AssemblyBuilderAccess.Save, Path.GetDirectoryName(StaticApi));
        api.DefineDynamicModule("NETAppStaticAPI", "NETAppStaticAPI.dll").DefineType("Mastercam.NETAppStaticAPI", TypeAttributes.Public).CreateType();
        api.Save("NETAppStaticAPI.dll");
    }

    public void Dispose()
    {
        Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        Directory.Delete(Root, true);
        File.Delete(StaticApi);
    }
}

[CollectionDefinition("Library")]
public class LibraryCollection : ICollectionFixture<LibraryFixture>
{
}
