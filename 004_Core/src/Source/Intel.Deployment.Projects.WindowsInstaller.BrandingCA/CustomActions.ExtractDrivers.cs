/*
 * Adds to the branding custom actions a step that exports Drivers.cab from the running package
 * with an external MsiDb.exe. It then unpacks the cabinet into the Drivers folder under the
 * temporary folder and returns that folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Deployment.Compression.Cab;
using Microsoft.Deployment.WindowsInstaller;

namespace Intel.Deployment.Branding
{
    public partial class CustomActions
    {
        const string id_DriversCab = "Drivers.cab";

        /// <summary>
        /// Exports the driver cabinet out of the database with MsiDb.exe and unpacks
        /// it into the temporary Drivers folder.
        /// </summary>
        /// <returns>The folder that holds the INF files.</returns>
        private static string ExtractDrivers(Session session, string temporaryFolder, string msiDBexe)
        {
            var database = GetDatabaseLocation_Immediate(session);
            var driversFolder = GetDriversFolder(temporaryFolder);
            var cabinet = Path.Combine(driversFolder, id_DriversCab);
            var arguments = string.Format(@"-d ""{0}"" -f ""{1}"" -x ""{2}""", database, driversFolder, id_DriversCab);

            Log.WriteLine(@"Running: '{0}' {1}", msiDBexe, arguments);
            using (var process = Process.Start(new ProcessStartInfo(msiDBexe, arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
                // A zero exit code alone is not enough: the cabinet must also exist at
                // driversFolder\Drivers.cab, the path that Unpack reads next.
                if (process.ExitCode != 0 || !File.Exists(cabinet))
                {
                    throw new Exception(string.Format("Exporting '{0}' failed, exit code {1}.", id_DriversCab, process.ExitCode));
                }
            }
            Log.WriteLine(@"Unpacking '{0}' to '{1}'", cabinet, driversFolder);
            new CabInfo(cabinet).Unpack(driversFolder, UnpackProgress);
            // Deleted only after a successful unpack, so the returned folder holds just the
            // extracted files. If Unpack throws, the cabinet stays in place.
            File.Delete(cabinet);
            return driversFolder;
        }
    }
}
