using System;
using Intel.Deployment.Branding;
using Intel.Tools.DeviceManager;
using Microsoft.Deployment.WindowsInstaller;

namespace BrandingHost
{
    /// <summary>
    /// Plays msiexec's part for the branding custom actions: opens the package, runs
    /// SetTargetPath and PrepareInstall (and the deferred actions it schedules) with the
    /// IIF_MSI_SWITCHES given, then prints the devices.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: BrandingHost.exe PACKAGE.msi DEVICES.xml [/SWITCH ...]");
                return 1;
            }
            // msiexec loads the package's custom action assembly before it runs its actions
            Console.WriteLine("Custom actions: {0}", typeof(CustomActions).Assembly.GetName().Name);
            Environment.SetEnvironmentVariable("DEVICEMANAGER_DEVICES", args[1]);
            var session = new Session(args[0], Console.Out);
            session["IIF_MSI_SWITCHES"] = string.Join("|", args, 2, args.Length - 2);
            Console.WriteLine("INSTALLFOLDER={0}", session["INSTALLFOLDER"]);

            session.DoAction(nameof(CustomActions.SetTargetPath));
            Console.WriteLine("INSTALLFOLDER={0}", session["INSTALLFOLDER"]);
            session.DoAction(nameof(CustomActions.PrepareInstall));

            Console.WriteLine("Components:");
            foreach (var component in session.Components)
                Console.WriteLine("  {0,-24} request state: {1}", component.Name, component.RequestState);
            Console.WriteLine("Devices:");
            using (var devices = Device.GetList())
                foreach (var device in devices)
                    Console.WriteLine("  {0,-24} yellow bang: {1,-5} '{2}' {3}", device.SimpleHardwareID, device.IsYellowBangPresent, device.Description, device.InfPath);
            return 0;
        }
    }
}
