/*
 * Entry point that turns a URL-scheme link or plain command-line arguments into a launched
 * process. The first argument loses the scheme prefix. It is then either URL-decoded or joined
 * with the remaining arguments, and CommandLineFactory.SplitArguments splits the result. create
 * picks the CommandLine, whose Command and Arguments go to Process.Start. Any exception is shown
 * in a message box, which also ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace com.valrelin.framework.execute.di
{
    public class ExecuteDI
    {
        public static void Main(string[] args)
        {
            try
            {
                string PROTOCOLO = "fenratro://";

                if (args[0].StartsWith(PROTOCOLO))
                {
                    args[0] = args[0].Substring(PROTOCOLO.Length);
                }
                string[] parameters;
                // An encoded space marks the single-argument link form. Example: local%20'a'%20'b'
                // becomes local+a'+b', which splits into local, a and b.
                if (args[0].IndexOf("%20") > -1)
                {
                    parameters = CommandLineFactory.SplitArguments(Uri.UnescapeDataString(args[0].Replace("%20'", "+").Replace("%22", "'").Replace("%20", " ")));

                }
                else
                {
                    // Each argument after the first that has no quote of its own is trimmed and
                    // wrapped in single quotes, which SplitArguments strips again.
                    for (int i = 1; i < args.Length; i++)
                    {
                        if (args[i].IndexOf("'") < 0 && args[i].IndexOf('"') < 0)
                        {
                            args[i] = "'" + args[i].Trim() + "'";
                        }
                    }
                    parameters = CommandLineFactory.SplitArguments(string.Join("+", args));
                }
                // An unknown first token makes create return null. Reading Command then throws,
                // and the catch below shows the error.
                CommandLine commandLine = CommandLineFactory.create(parameters);
                var command = commandLine.Command.Replace("/", @"\");
                // Drops a forward slash placed just before a quote, so -pf "C:/x/" becomes -pf
                // "C:/x".
                var strArgument = commandLine.Arguments.Replace("/\"", "\"");
                if (args[0].IndexOf("prowin") > 0)
                {
                    if (File.Exists(command))
                    {
                        Process.Start(command, strArgument);
                    }
                    else
                    {
                        Message.showError("Parâmetros informados estão incorretos! (Executável) \nContate o administrador do ambiente.");
                    }
                }
                else
                {
                    // When the file is missing, prowin.exe is swapped for prowin32.exe in the same
                    // place. A bare mstsc.exe that is not found in the working directory passes
                    // through unchanged.
                    if (File.Exists(command))
                    {
                        Process.Start(command, strArgument);
                    }
                    else
                    {
                        command = command.Replace(@"prowin.exe", @"prowin32.exe");
                        Process.Start(command, strArgument);
                    }
                }
                System.Environment.Exit(0);
            }
            catch (Exception e)
            {

                Message.showError("Parâmetros informados estão incorretos! \nContate o administrador do ambiente. \n" + e.Message + "\n" + e.StackTrace);
            }
        }
    }
}
