/*
 * Contract for the executable and argument string that Main launches.
 */
namespace com.valrelin.framework.execute.di
{
    public interface CommandLine
    {
        string Command { get; }
        string Arguments { get; }
    }
}
