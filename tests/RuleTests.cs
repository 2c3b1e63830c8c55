/*
 * Checks CommandLineFactory rules directly, without starting a process: argument splitting,
 * cleaning of values, mode dispatch and where the progress executable is looked for under the
 * INI's DLC.
 */
using com.valrelin.framework.execute.di;
using Xunit;

public class RuleTests
{
    [Fact]
    public void SplitArgumentsDropsQuotesAndSplitsOnPlus()
    {
        // A trailing plus yields a final empty element, and both quote kinds are stripped.
        Assert.Equal(new[] { "goglobal", "a b", "c", "" }, CommandLineFactory.SplitArguments("goglobal+'a b'+\"c\"+"));
    }

    [Fact]
    public void ArgumentsDropDoubleQuotesAndLineBreaks()
    {
        string ini = JobTests.WriteIni("/opt/dlc");
        var commandLine = new GoGlobalCommandLine(new[] { "goglobal", "a\"b", ini, "c\r\nd", "e" });
        // Double quotes and CR LF are removed from each value, and the result starts with a space
        // before -pf.
        Assert.Equal(" -pf \"ab\" -ininame \"" + ini + "\" -p \"cd\" -param \"e\"", commandLine.Arguments);
    }

    [Fact]
    public void CreateDispatchesOnMode()
    {
        string ini = JobTests.WriteIni("/opt/dlc");
        Assert.IsType<LocalCommandLine>(CommandLineFactory.create(new[] { "local", "a", ini, "c", "d" }));
        Assert.IsType<GoGlobalCommandLine>(CommandLineFactory.create(new[] { "goglobal", "a", ini, "c", "d" }));
        Assert.IsType<TerminalServerCommandLine>(CommandLineFactory.create(new[] { "ts", "s", "1", "a", "b", "c", "d", "e" }));
        // An unknown mode gives null rather than an exception.
        Assert.Null(CommandLineFactory.create(new[] { "other", "a", "b", "c", "d" }));
    }

    /// <summary>
    /// Backslashes become forward slashes and a trailing slash is not doubled, so both DLC forms
    /// end in /bin/prowin.exe.
    /// </summary>
    [Theory]
    [InlineData(@"C:\Progress\OpenEdge", "C:/Progress/OpenEdge/bin/prowin.exe")]
    [InlineData("/opt/dlc/", "/opt/dlc/bin/prowin.exe")]
    public void ProgressExecIsUnderDlcBin(string dlc, string expected)
    {
        Assert.Equal(expected, CommandLineFactory.getProgressExec(new[] { "goglobal", "a", JobTests.WriteIni(dlc) }));
    }
}
