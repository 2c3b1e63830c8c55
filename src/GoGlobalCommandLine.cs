/*
 * Starts prowin.exe, found through the INI file's [Startup] DLC entry, with pf, ininame, p and
 * param taken from parameters[1] to [4].
 */
namespace com.valrelin.framework.execute.di
{
    public class GoGlobalCommandLine : CommandLine
    {
        private string path;

        private string pf;
        private string ininame;
        private string p;
        private string param;

        /// <summary>
        /// Needs at least five parameters. parameters[2] is both the INI file read for the
        /// executable and the -ininame value.
        /// </summary>
        public GoGlobalCommandLine(string[] parameters)
        {
            this.path = CommandLineFactory.getProgressExec(parameters);

            this.pf = parameters[1];
            this.ininame = parameters[2];
            this.p = parameters[3];
            this.param = parameters[4];
        }

        public virtual string Command
        {
            get
            {
                return this.path;
            }
        }

        /// <summary>
        /// Each value is sanitized and double-quoted, e.g. -pf "a.pf" -ininame "x.ini" -p "m.p"
        /// -param "".
        /// </summary>
        public virtual string Arguments
        {
            get
            {
                return " -pf \"" + CommandLineFactory.sanitizeArgument(this.pf) + "\" -ininame \"" + CommandLineFactory.sanitizeArgument(this.ininame) + "\" -p \"" + CommandLineFactory.sanitizeArgument(this.p) + "\" -param \"" + CommandLineFactory.sanitizeArgument(this.param) + "\"";
            }
        }

    }
}
