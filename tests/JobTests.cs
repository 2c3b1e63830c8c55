/*
 * Runs the built program under mono with the stubs folder ahead on PATH and compares what it
 * prints. The tests cover goglobal, local and link-form starts, the prowin32.exe fallback and
 * terminal-server RDP files. WriteIni builds a throwaway INI for each test. Run launches the
 * program and collects its standard output. Expected gives the argument list, one per line, that a
 * successful start prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using com.valrelin.framework.execute.di;
using Xunit;

public class JobTests
{
    static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));

    internal static string WriteIni(string dlc)
    {
        // Each call makes a fresh folder under the temp path, so no two tests share an INI.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        string ini = Path.Combine(folder, "app.ini");
        // The commented DLC line and the one in [Other] point nowhere, so a pass shows that only
        // the [Startup] entry is read.
        File.WriteAllText(ini, "; DLC=/nowhere\n[Other]\nDLC=/nowhere\n[Startup]\nDLC=" + dlc + "\n");
        return ini;
    }

    // Runs the built program as the README starts it and returns what the stand-ins printed.
    static string Run(params string[] args)
    {
        // Each argument is wrapped in double quotes so paths with spaces stay one argument.
        var info = new ProcessStartInfo("mono", "\"" + typeof(ExecuteDI).Assembly.Location + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        };
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        // The colon separator is the Unix form; putting stubs first makes programs found by name,
        // such as mstsc, come from that folder.
        info.EnvironmentVariables["PATH"] = Stubs + ":" + info.EnvironmentVariables["PATH"];
        info.EnvironmentVariables.Remove("DISPLAY");
        using (var process = Process.Start(info))
        {
            // Output is read to the end before waiting, otherwise a full pipe buffer would keep
            // the child blocked and WaitForExit would never return.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    static string Expected(string ini)
    {
        // For ini "/tmp/g/app.ini" this gives
        // "-pf\napp.pf\n-ininame\n/tmp/g/app.ini\n-p\nstart.p\n-param\nx\n".
        return "-pf\napp.pf\n-ininame\n" + ini + "\n-p\nstart.p\n-param\nx\n";
    }

    [Fact]
    public void GoGlobalStartsProwinFromStartupDlc()
    {
        string ini = WriteIni(Path.Combine(Stubs, "dlc"));
        Assert.Equal(Expected(ini), Run("goglobal", "app.pf", ini, "start.p", "x"));
    }

    [Fact]
    public void LocalStartsProwinFromStartupDlc()
    {
        string ini = WriteIni(Path.Combine(Stubs, "dlc"));
        Assert.Equal(Expected(ini), Run("local", "app.pf", ini, "start.p", "x"));
    }

    [Fact]
    public void LinkFormGivesTheSameStart()
    {
        string ini = WriteIni(Path.Combine(Stubs, "dlc"));
        // The link packs the same four values as single-quoted parts joined by %20 after the mode,
        // closed by a trailing slash.
        Assert.Equal(Expected(ini), Run("fenratro://goglobal%20'app.pf'%20'" + ini + "'%20'start.p'%20'x'/"));
        // "//tmp/..." names a remote share on Windows; here it reaches the same local INI, and must start nothing.
        Assert.Equal("", Run("fenratro://goglobal%20'app.pf'%20'/" + ini + "'%20'start.p'%20'x'/"));
    }

    [Fact]
    public void FallsBackToProwin32()
    {
        // A fresh DLC whose bin holds only prowin32.exe, copied from the stubs prowin.exe, so a
        // matching start proves the fallback name is used.
        string dlc = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(dlc, "bin"));
        File.Copy(Path.Combine(Stubs, "dlc/bin/prowin.exe"), Path.Combine(dlc, "bin/prowin32.exe"));
        string ini = WriteIni(dlc);
        Assert.Equal(Expected(ini), Run("goglobal", "app.pf", ini, "start.p", "x"));
    }

    [Fact]
    public void TerminalServerStartsMstscWithRdpFile()
    {
        // Eight arguments: mode, server, port, remote program, then the same pf, ini, procedure
        // and parameter as the local forms; the first printed line is the RDP file path.
        string[] output = Run("ts", "srv01", "3389", "prog", "app.pf", "app.ini", "start.p", "x").Split('\n');
        Assert.StartsWith(Path.GetTempPath(), output[0]);
        Assert.EndsWith(".rdp", output[0]);
        Assert.Contains("full address:s:srv01", output);
        Assert.Contains("server port:i:3389", output);
        Assert.Contains("remoteapplicationprogram:s:||prog", output);
        Assert.Contains("remoteapplicationcmdline:s: -pf \"app.pf\" -ininame \"app.ini\" -p \"start.p\" -param \"x\"", output);
    }

    [Fact]
    public void TerminalServerElevenArgumentsFillGateway()
    {
        // With eleven arguments the load-balance info, gateway and workspace come before server
        // and port; the constructor writes the RDP file and Arguments holds its quoted path.
        var commandLine = new TerminalServerCommandLine(new[] { "ts", "lb", "gw", "ws", "srv02", "3390", "prog", "app.pf", "app.ini", "start.p", "x" });
        string[] rdp = File.ReadAllLines(commandLine.Arguments.Trim('"'));
        Assert.Contains("gatewayhostname:s:gw", rdp);
        Assert.Contains("workspace id:s::ws", rdp);
        Assert.Contains("loadbalanceinfo: s:lb", rdp);
        Assert.Contains("full address:s:srv02", rdp);
        Assert.Contains("server port:i:3390", rdp);
    }

    [Fact]
    public void DecodesBase64OfUtf8Text()
    {
        // The non-ASCII characters only round-trip if the decoder reads the bytes as UTF-8.
        Assert.Equal("ação=1", CommandLineFactory.buildParamBASE64Decoder(Convert.ToBase64String(Encoding.UTF8.GetBytes("ação=1"))));
    }
}
