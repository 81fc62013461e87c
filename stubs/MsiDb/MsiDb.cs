// Stand-in for the Windows SDK's MsiDb.exe, in its export form:
//   MsiDb.exe -d DATABASE.msi -f FOLDER -x STREAM
// writes the named stream of the database to FOLDER\STREAM, read with Debian's msitools.
using System;
using System.Diagnostics;
using System.IO;

namespace MsiDb
{
    static class Program
    {
        static int Main(string[] args)
        {
            string database = null, folder = Directory.GetCurrentDirectory(), stream = null;
            // Only the -d, -f and -x switches are read, each with the argument after it;
            // MsiDb.exe's other forms, such as -e to export tables or -i to import them, are
            // skipped, so this stub only exports streams.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i].TrimStart('-', '/').ToLowerInvariant())
                {
                    case "d": database = args[i + 1]; break;
                    case "f": folder = args[i + 1]; break;
                    case "x": stream = args[i + 1]; break;
                }
            }
            if (database == null || stream == null)
            {
                Console.Error.WriteLine("usage: MsiDb.exe -d DATABASE -f FOLDER -x STREAM");
                return 1;
            }
            var info = new ProcessStartInfo("msiinfo", string.Format("extract \"{0}\" \"{1}\"", database, stream))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            using (var file = File.Create(Path.Combine(folder, stream)))
            {
                process.StandardOutput.BaseStream.CopyTo(file);
                process.WaitForExit();
                if (process.ExitCode != 0)
                    Console.Error.WriteLine("Stream not found: " + stream);
                return process.ExitCode;
            }
        }
    }
}
