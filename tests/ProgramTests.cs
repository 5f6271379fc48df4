using System;
using System.IO;
using System.Diagnostics;
using Xunit;

namespace JavaFX11_12.Tests;

/// <summary>Runs the built JavaFX11_12.exe under Mono in a terminal, as its users do.</summary>
[System.Runtime.Versioning.SupportedOSPlatform("linux")]
public class ProgramTests
{
    const string Java = @"C:\Program Files\Java\";
    static readonly string Exe = Path.Combine(AppContext.BaseDirectory, "JavaFX11_12.exe");

    // Folder, start-up report number and download address of each runtime.
    static readonly (string Folder, int Number, string Address)[] Runtimes =
    {
        ("jre-10.0.2", 10, "https://files.example/java-jre/jre-10.0.2.7z"),
        ("jre-11.0.2", 11, "https://files.example/java-jre/jre-11.0.2.7z"),
        ("jre12", 12, "https://files.example/java-jre/jre12.7z"),
    };

    /// <summary>
    /// Starts the program in a new working folder that holds only the given runtime folders, writes
    /// all input and closes standard input. Returns the folder and what the program printed.
    /// </summary>
    static (string Dir, string Output) Run(string input, string[] folders, string? asUser = null, string? machinePath = null)
    {
        var dir = Directory.CreateTempSubdirectory("javafx11_12-").FullName;
        foreach (var folder in folders)
            Directory.CreateDirectory(Path.Combine(dir, Java + folder));
        var registry = Directory.CreateDirectory(Path.Combine(dir, "registry"));
        if (machinePath != null)
        {
            // The stored machine path, as Mono's registry keeps an expandable string value.
            Directory.CreateDirectory(Path.GetDirectoryName(MachineEnvironment(dir))!);
            File.WriteAllText(MachineEnvironment(dir), $"<values>\n<value name=\"Path\"\ntype=\"expand\">{machinePath}</value>\n</values>\n");
        }
        var exe = Exe;
        var start = new ProcessStartInfo("script")
        {
            WorkingDirectory = dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        if (asUser != null)
        {
            // The unprivileged user may read the exe and write the registry, so a key it wrote would show.
            File.SetUnixFileMode(dir, (UnixFileMode)0b111_101_101);
            exe = Path.Combine(dir, "JavaFX11_12.exe");
            File.Copy(Exe, exe);
            registry.UnixFileMode = (UnixFileMode)0b111_111_111;
            start.FileName = "setpriv";
            foreach (var arg in new[] { "--reuid=" + asUser, "--regid=" + asUser, "--clear-groups", "script" })
                start.ArgumentList.Add(arg);
        }
        foreach (var arg in new[] { "-qec", $"mono '{exe}'", "/dev/null" })
            start.ArgumentList.Add(arg);
        start.Environment["MONO_REGISTRY_PATH"] = registry.FullName;
        // Set, so that a machine path read expanded would show.
        start.Environment["SystemRoot"] = @"C:\Windows";

        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        if (!process.WaitForExit(60_000))
        {
            process.Kill(true);
            Assert.Fail("The program did not end within 60 s. It printed:\n" + output.Result);
        }
        return (dir, output.Result + error.Result);
    }

    static string OpenCommand(string dir, string key)
    {
        var file = Path.Combine(dir, "registry", "ClassesRoot", key, "shell", "open", "command", "values.xml");
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    static string MachineEnvironment(string dir) =>
        Path.Combine(dir, "registry", "LocalMachine", "system", "currentcontrolset", "control", "session manager", "environment", "values.xml");

    [Theory]
    [InlineData("jre10", "jre-10.0.2")]
    [InlineData("jre11", "jre-11.0.2")]
    [InlineData("jre12", "jre12")]
    public void AdministratorChoosesRuntime(string choice, string folder)
    {
        // The user path entries of the process and earlier runtime bin folders stay out of the
        // machine path, and its variable references stay unexpanded.
        var (dir, output) = Run(choice + "\n\r", new[] { folder },
            machinePath: $@"{Java}jre-10.0.2\bin;%SystemRoot%\system32;{Java}jre12\bin");

        foreach (var (other, number, address) in Runtimes)
        {
            if (other == folder)
            {
                Assert.Contains($"JRE {number} is available!", output);
                Assert.DoesNotContain($"Uh oh! JRE {number} is not found!", output);
            }
            else
            {
                Assert.Contains($"Uh oh! JRE {number} is not found!", output);
                Assert.Contains($"You can download JRE{number} at {address}", output);
            }
        }
        Assert.Contains($"Setting JRE directory to {Java}{folder}", output);
        var command = $"&quot;{Java}{folder}\\bin\\javaw.exe&quot; -jar &quot;%1&quot; %*";
        Assert.Contains(command, OpenCommand(dir, "jar_auto_file"));
        Assert.Contains(command, OpenCommand(dir, "jarfile"));
        Assert.Contains($@"type=""expand"">{Java}{folder}\bin;%SystemRoot%\system32</value>", File.ReadAllText(MachineEnvironment(dir)));
    }

    [Fact]
    public void RefusedInputAsksAgain()
    {
        var (dir, output) = Run("JRE11\njre10\njre12\n\r", new[] { "jre12" });

        var invalid = output.IndexOf("Invalid user input");
        var notFound = output.IndexOf("JRE-10 was not found!");
        var setting = output.IndexOf($"Setting JRE directory to {Java}jre12");
        Assert.True(invalid >= 0 && notFound > invalid && setting > notFound, output);
        Assert.DoesNotContain("jre-10.0.2", OpenCommand(dir, "jar_auto_file") + OpenCommand(dir, "jarfile"));
        Assert.Contains($"{Java}jre12\\bin", OpenCommand(dir, "jarfile"));
    }

    [Fact]
    public void WithoutAdministratorRightsNothingChanges()
    {
        var (dir, output) = Run("jre12\n\r", new[] { "jre12" }, asUser: "65534");

        Assert.Contains("This program was not run with administrator privileges. Please run this program as Administrator", output);
        Assert.Contains("email me at: developer@mail.example", output);
        Assert.DoesNotContain("Do you want to use", output);
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(dir, "registry")));
    }
}
