/*
 * Turns the split launch parameters into a CommandLine and holds the helpers that the command
 * lines share. Main calls SplitArguments to break the raw input on '+', and create then picks an
 * implementation from the first token. The local and goglobal forms call getProgressExec to find
 * prowin.exe through the INI file named by parameters[2]. Every form passes its user values
 * through sanitizeArgument before quoting them. Failures are reported through Message.showError,
 * which ends the process.
 */
using System;
using System.IO;
using System.Text;
namespace com.valrelin.framework.execute.di
{
    public class CommandLineFactory
    {
        /// <summary>
        /// Compares the trimmed first parameter, exactly and case-sensitively, with "local",
        /// "goglobal" and "ts". Any other value returns null. The parameters array must hold at
        /// least one element.
        /// </summary>
        public static CommandLine create(string[] parameters)
        {
            string executable = parameters[0];
            if (executable.Trim().Equals("local"))
            {
                return new LocalCommandLine(parameters);
            }
            else if (executable.Trim().Equals("goglobal"))
            {
                return new GoGlobalCommandLine(parameters);
            }
            else if (executable.Trim().Equals("ts"))
            {
                return new TerminalServerCommandLine(parameters);
            }
            return null;
        }


        /// <summary>
        /// Decodes Base64 text as UTF-8. On malformed input showError closes the process, so the
        /// empty return is never reached in that case.
        /// </summary>
        public static string buildParamBASE64Decoder(string parameter)
        {
            try
            {
                var valueBytes = Convert.FromBase64String(parameter);
                return Encoding.UTF8.GetString(valueBytes);

            }
            catch (Exception)
            {
                Message.showError("Contate o administrador do ambiente (Base64).");
            }
            return "";
        }

        /// <summary>
        /// A quote toggles its own state only when it is outside the other kind, so an apostrophe
        /// inside double quotes is kept. Each toggling quote becomes '\n', which the second check
        /// then sees instead of the quote, and every '\n' is stripped afterwards. Splitting on '+'
        /// ignores quote state. Example: 'a'+"b c" gives ["a", "b c"].
        /// </summary>
        public static string[] SplitArguments(string commandLine)
        {
            char[] parmChars = commandLine.ToCharArray();
            bool inSingleQuote = false;
            bool inDoubleQuote = false;
            for (int index = 0; index < parmChars.Length; index++)
            {
                if (parmChars[index] == '"' && !inSingleQuote)
                {
                    inDoubleQuote = !inDoubleQuote;
                    parmChars[index] = '\n';
                }
                if (parmChars[index] == '\'' && !inDoubleQuote)
                {
                    inSingleQuote = !inSingleQuote;
                    parmChars[index] = '\n';
                }
            }
            return new string(parmChars).Replace("\n", "").Split('+');
        }

        /// <summary>
        /// Null becomes empty. Double quotes, CR and LF are removed so that a value cannot end the
        /// double-quoted argument it is placed in.
        /// </summary>
        internal static string sanitizeArgument(string value)
        {
            if (value == null)
            {
                return "";
            }
            return value.Replace("\"", "").Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// Reads the INI file at parameters[2] and skips lines whose trimmed text starts with ';'.
        /// It tracks whether the current section is [Startup]. The first line in that section
        /// containing DLC gives the path: "DLC=C:\OE" becomes "C:/OE/bin/prowin.exe". Returns ""
        /// when no such line is found.
        /// </summary>
        public static string getProgressExec(string[] parameters)
        {
            string iniPath = parameters[2];
            string path = "";
            bool startup = false;

            // After backslashes become slashes, a leading double slash marks a network share, and
            // showError ends the process.
            if (iniPath.Trim().Replace(@"\", "/").StartsWith("//"))
            {
                Message.showError("Parâmetros informados estão incorretos! (INI em compartilhamento remoto) \nContate o administrador do ambiente.");
            }

            foreach (string line in File.ReadAllLines(iniPath))
            {
                if (line.Trim().IndexOf(";") != 0)
                {
                    if (line.IndexOf("[") == 0)
                    {
                        if (line.IndexOf("[Startup]") > -1)
                        {
                            startup = true;
                        }
                        else
                        {
                            startup = false;
                        }
                    }
                    if (line.IndexOf("DLC") > -1 & startup)
                    {
                        path = line.Replace("DLC=", "").Trim().Replace(@"\", "/");
                        if (path.Substring(path.Length - 1, 1) != "/")
                        {
                            path += "/";
                        }
                        path += "bin/prowin.exe";
                        break;
                    }
                }
            }
            return path;
        }
    }
}
