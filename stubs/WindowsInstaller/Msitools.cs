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
            return RunIn(null, tool, args);
        }

        /// <summary>Runs a tool in a working folder (null: the current one) and returns what it wrote; a non-zero exit is an InstallerException.</summary>
        internal static string RunIn(string folder, string tool, params string[] args)
        {
            using (var output = new MemoryStream())
            {
                Run(output, folder, tool, args);
                return new StreamReader(new MemoryStream(output.ToArray())).ReadToEnd();
            }
        }

        /// <summary>Runs a tool in a working folder (null: the current one), copying what it writes to a stream; a non-zero exit is an InstallerException.</summary>
        internal static void Run(Stream output, string folder, string tool, params string[] args)
        {
            var info = new ProcessStartInfo(tool)
            {
                WorkingDirectory = folder ?? string.Empty,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (var arg in args)
                info.Arguments += (info.Arguments.Length > 0 ? " " : "") + "\"" + arg.Replace("\"", "\\\"") + "\"";
            using (var process = Process.Start(info))
            {
                process.StandardOutput.BaseStream.CopyTo(output);
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InstallerException(tool + " failed: " + error.Trim());
            }
        }
    }

    public class InstallerException : Exception
    {
        public InstallerException(string message) : base(message) { }
    }
}
