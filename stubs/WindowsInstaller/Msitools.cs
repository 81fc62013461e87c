// Stand-in for Windows Installer's database engine: runs Debian's msitools
// (msiinfo) and cabextract, which read real .msi databases and cabinets.
using System;
using System.Diagnostics;
using System.IO;

namespace Microsoft.Deployment.WindowsInstaller
{
    internal static class Msitools
    {
        /// <summary>Runs a tool and returns what it wrote; a non-zero exit is an InstallerException.</summary>
        internal static string Run(string tool, params string[] args)
        {
            var info = new ProcessStartInfo(tool)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (var arg in args)
                info.Arguments += (info.Arguments.Length > 0 ? " " : "") + "\"" + arg.Replace("\"", "\\\"") + "\"";
            using (var process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InstallerException(tool + " failed: " + error.Trim());
                return output;
            }
        }
    }

    public class InstallerException : Exception
    {
        public InstallerException(string message) : base(message) { }
    }
}
