/*
 * Starts a RemoteApp session by writing a Remote Desktop .rdp file to the temp folder and
 * returning mstsc.exe with that file as its argument. The constructor maps positional parameters
 * to connection fields and builds the file text. That text carries the same pf, ininame, p and
 * param command line that the local forms use. The constructor also writes the file, so every
 * instance creates one new file on disk.
 */
using System;
using System.IO;
using System.Text;

namespace com.valrelin.framework.execute.di
{
    public class TerminalServerCommandLine : CommandLine
    {

        /// <summary>
        /// Balancer and gateway stay empty in the short parameter form.
        /// </summary>
        private string balancer;
        private string gateway;
        private string workspace;
        private string server;
        private string serverPort;
        private string application;

        private string pf;
        private string ininame;
        private string p;
        private string param;

        /// <summary>
        /// Full path of the written .rdp file, which Arguments returns.
        /// </summary>
        private string fileName;

        public TerminalServerCommandLine(string[] parameters)
        {

            // More than eight parameters selects the long form, which reads up to parameters[10]
            // and so needs eleven. Otherwise the short form needs eight, and parameters[1] fills
            // both workspace and server.
            if (parameters.Length > 8)
            {
                this.balancer = parameters[1];
                this.gateway = parameters[2];
                this.workspace = parameters[3];
                this.server = parameters[4];
                this.serverPort = parameters[5];
                this.application = parameters[6];

                this.pf = parameters[7];
                this.ininame = parameters[8];
                this.p = parameters[9];
                this.param = parameters[10];




            }
            else
            {
                this.balancer = "";
                this.gateway = "";
                this.workspace = parameters[1];
                this.server = parameters[1];
                this.serverPort = parameters[2];
                this.application = parameters[3];

                this.pf = parameters[4];
                this.ininame = parameters[5];
                this.p = parameters[6];
                this.param = parameters[7];
            }

            // Builds one setting per line in name:type:value form. The settings cover redirection
            // of the clipboard, ports, printers, smart cards and drives, and RemoteApp mode with
            // the application as program, shell and name. They also cover gateway usage, the
            // server address and port, and the remote command line. Server, port, gateway,
            // workspace and balancer are appended as given. Only pf, ininame, p and param pass
            // through sanitizeArgument.
            string rdpContent = new StringBuilder()
            .Append("redirectclipboard:i:1")
            .AppendLine()
            .Append("redirectcomports:i:1")
            .AppendLine()
            .Append("redirectposdevices:i:0")
            .AppendLine()
            .Append("redirectprinters:i:1")
            .AppendLine()
            .Append("redirectsmartcards:i:1")
            .AppendLine()
            .Append("devicestoredirect:s:*")
            .AppendLine()
            .Append("drivestoredirect:s:*")
            .AppendLine()
            .Append("redirectdrives:i:1")
            .AppendLine()
            .Append("session bpp:i:32")
            .AppendLine()
            .Append("prompt for credentials on client:i:0")
            .AppendLine()
            .Append("span monitors:i:1")
            .AppendLine()
            .Append("remoteapplicationmode:i:1")
            .AppendLine()
            .Append("allow font smoothing:i:1")
            .AppendLine()
            .Append("promptcredentialonce:i:1")
            .AppendLine()
            .Append("authentication level:i:0")
            .AppendLine()
            .Append("gatewayusagemethod:i:2")
            .AppendLine()
            .Append("gatewayprofileusagemethod:i:1")
            .AppendLine()
            .Append("gatewaycredentialssource:i:0")
            .AppendLine()
            .Append("alternate shell:s:||" + this.application)
            .AppendLine()
            .Append("remoteapplicationprogram:s:||" + this.application)
            .AppendLine()
            .Append("gatewayhostname:s:" + gateway)
            .AppendLine()
            .Append("server port:i:" + serverPort)
            .AppendLine()
            .Append("remoteapplicationname:s:" + application)
            .AppendLine()
            .Append("full address:s:" + server)
            .AppendLine()
            .Append("remoteapplicationcmdline:s: -pf \"" + CommandLineFactory.sanitizeArgument(this.pf) + "\" -ininame \"" + CommandLineFactory.sanitizeArgument(this.ininame) + "\" -p \"" + CommandLineFactory.sanitizeArgument(this.p) + "\" -param \"" + CommandLineFactory.sanitizeArgument(this.param) + "\"")
            .AppendLine()
            .Append("use redirection server name:i: 1")
            .AppendLine()
            .Append("use multimon:i: 1")
            .AppendLine()
            .Append("workspace id:s::" + workspace)
            .AppendLine()
            .Append("loadbalanceinfo: s:" + balancer)
            .AppendLine()
            .Append("alternate full address:s:" + server)
            .AppendLine()
            .Append("signscope: s: Full Address, Alternate Full Address, Use Redirection Server Name,Server Port, GatewayHostname, GatewayUsageMethod, GatewayProfileUsageMethod, GatewayCredentialsSource, PromptCredentialOnce, Alternate Shell,RemoteApplicationProgram,RemoteApplicationMode,RemoteApplicationName,RemoteApplicationCmdLine,RedirectDrives,RedirectPrinters,RedirectCOMPorts,RedirectSmartCards,RedirectClipboard,DevicesToRedirect,DrivesToRedirect,LoadBalanceInfo").ToString();



            // GetTempPath ends with a separator, so plain concatenation forms a valid path. The
            // new GUID gives each construction its own file name.
            this.fileName = Path.GetTempPath() + Guid.NewGuid().ToString() + ".rdp";
            File.WriteAllText(fileName, rdpContent);

        }

        public virtual string Command
        {
            get
            {
                // Bare executable name with no directory. Main starts it through the branch for a
                // missing file.
                return "mstsc.exe";
            }
        }

        public virtual string Arguments
        {
            get
            {
                // The path is wrapped in double quotes so that a temp folder containing spaces
                // stays one argument for mstsc.
                return "\"" + fileName + "\"";
            }
        }

    }
}
