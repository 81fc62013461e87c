/*
 * Runs the package's custom actions in-process as msiexec would, against an .msi that the
 * example's shell script builds once and a device list that each test writes for itself. Install
 * and InstallPackage set the switch property on a Session that logs to a StringWriter, then start
 * SetTargetPath and PrepareInstall. They return the session, the log text and the devices read
 * back afterwards. The tests judge the actions only by component request states, session
 * properties, log lines and the devices' INF paths, descriptions and yellow bangs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Intel.Deployment.Branding;
using Intel.Tools.DeviceManager;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

// the custom actions keep their Properties and Log in static state, as in one msiexec process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrandingCustomActions.Tests
{
	/// <summary>Runs the custom actions as msiexec would, on the example package and a device file of the test's own.</summary>
	public class CustomActionsTests
	{
		static readonly string Root = FindRoot();
		/// <summary>
		/// Lazy runs the build script at most once, and only when a test first needs the package; a
		/// failed build's assertion exception is cached by Lazy and rethrown to each later test.
		/// </summary>
		static readonly Lazy<string> Package = new Lazy<string>(BuildPackage);

		/// <summary>
		/// The &amp; in hardware IDs must be written &amp;amp; to keep the device file well-formed
		/// XML, and the log assertions see it as a plain &amp;. The RAID controller has no driver
		/// and the tests expect it yellow-banged, the Intel device already has oem1.inf, and
		/// UnbrandedRaid is the device the error 20010 test uses.
		/// </summary>
		const string RaidController = @"<Device Description=""RAID Controller"" ConfigFlags=""64""><HardwareID>PCI\VEN_8086&amp;DEV_A102</HardwareID></Device>";
		const string IntelDriverPresent = @"<Device Description=""Intel Device"" Provider=""Intel"" Driver=""d"" InfPath=""oem1.inf"" PackageInfoName=""Storage""><HardwareID>PCI\VEN_8086&amp;DEV_A2A3</HardwareID></Device>";
		const string UnbrandedRaid = @"<Device Description=""RAID"" ConfigFlags=""64""><HardwareID>PCI\VEN_8086&amp;DEV_2822</HardwareID></Device>";

		static string FindRoot()
		{
			var dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "StorageProduct.sln")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}

		static string BuildPackage()
		{
			// Each build writes to a fresh GUID-named temp file, so the shared package is never
			// the copy that BrandingSharingComponentWithFilteredOneIsFiltered alters.
			var msi = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".msi");
			var script = Path.Combine(Root, "examples", "BrandingHost", "make-package.sh");
			var msiDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MsiDb.exe");
			using (var process = Process.Start(new ProcessStartInfo("bash", string.Format("\"{0}\" \"{1}\" \"{2}\"", script, msi, msiDb)) { UseShellExecute = false }))
			{
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
			}
			return msi;
		}

		class Run
		{
			public Session Session;
			public string Log;
			public DeviceList Devices;
		}

		static Run Install(string switches, params string[] devices)
		{
			return InstallPackage(Package.Value, switches, devices);
		}

		static Run InstallPackage(string package, string switches, params string[] devices)
		{
			// The lock serializes runs, since the environment variable and the custom actions'
			// static state belong to the whole process.
			lock (Package)
			{
				var deviceFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
				// Devices go inside one <Devices> root in argument order, and the tests index
				// run.Devices in that order.
				File.WriteAllText(deviceFile, "<Devices>" + string.Join("", devices) + "</Devices>");
				Environment.SetEnvironmentVariable("DEVICEMANAGER_DEVICES", deviceFile);
				// as msiexec does, load the package's custom action assembly
				Assert.NotNull(typeof(CustomActions).Assembly);
				var log = new StringWriter();
				var session = new Session(package, log);
				// Several switches go in one '|'-separated string, e.g. "/nodrv|/path:" followed
				// by a folder.
				session["IIF_MSI_SWITCHES"] = switches;
				session.DoAction("SetTargetPath");
				session.DoAction("PrepareInstall");
				// The log is captured now, so anything the session writes later is not in run.Log.
				return new Run { Session = session, Log = log.ToString(), Devices = Device.GetList() };
			}
		}

		[Fact]
		public void SetTargetPathSetsInstallFolderOnlyWithPathSwitch()
		{
			var dir = Path.Combine(Path.GetTempPath(), "branded");
			// Only a /path: switch changes INSTALLFOLDER; without one the package's default folder
			// stays.
			Assert.Equal(dir, Install("/nodrv|/path:" + dir).Session["INSTALLFOLDER"]);
			Assert.Equal(@"C:\Program Files\Intel\Chipset", Install("/nodrv").Session["INSTALLFOLDER"]);
		}

		[Fact]
		public void PrepareInstallRequestsMatchedBrandingsAndSkipsDriversWithNodrv()
		{
			// With /nodrv the RAID controller's branding is requested Local, while the Intel
			// device's branding and cmpDB_A170 stay Absent. No driver install starts, so the
			// yellow bang stays.
			var run = Install("/nodrv", RaidController, IntelDriverPresent);
			Assert.Equal(InstallState.Local, run.Session.Components["cmpDB_A102"].RequestState);
			Assert.Equal(InstallState.Absent, run.Session.Components["cmpDB_A2A3"].RequestState);
			Assert.Equal(InstallState.Absent, run.Session.Components["cmpDB_A170"].RequestState);
			Assert.DoesNotContain("Action start: InstallDrivers", run.Log);
			Assert.True(run.Devices[0].IsYellowBangPresent);
		}

		[Fact]
		public void BrandingSharingComponentWithFilteredOneIsFiltered()
		{
			var package = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".msi");
			File.Copy(Package.Value, package);
			// msibuild points the copy's DB_A2A3 row at A102's component, and the test expects
			// that shared component to end Absent.
			using (var update = Process.Start(new ProcessStartInfo("msibuild", "\"" + package + "\" -q \"UPDATE `DeviceBranding` SET `Component_`='cmpDB_A102' WHERE `ID`='DB_A2A3'\"") { UseShellExecute = false }))
				update.WaitForExit();
			var run = InstallPackage(package, "/nodrv", RaidController, IntelDriverPresent);
			Assert.Equal(InstallState.Absent, run.Session.Components["cmpDB_A102"].RequestState);
			Assert.Contains("elements that matched hardware, but failed the filter. Count = 2", run.Log);
		}

		[Fact]
		public void PrepareInstallFailsWith20010ForYellowBangWithoutBrandingRow()
		{
			// With no switches, a yellow-banged device with no branding row fails PrepareInstall
			// with error 20010, and no driver clears the yellow bang.
			var run = Install("", RaidController, UnbrandedRaid);
			Assert.Contains("Error: IIF_CustomActionError 20010", run.Log);
			Assert.Contains("Action ended: PrepareInstall. Return value Failure.", run.Log);
			Assert.True(run.Devices[0].IsYellowBangPresent);
		}

		[Fact]
		public void PrepareInstallTakesDriversFromDrvsource()
		{
			var source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(source);
			// The INF is renamed so the assertion proves the driver came from the /drvsource
			// folder.
			File.Copy(Path.Combine(Root, "examples", "BrandingHost", "package", "drivers", "iaStorAC.inf"), Path.Combine(source, "storage.inf"));
			var run = Install("/drvsource:" + source, RaidController);
			Assert.Equal(Path.Combine(source, "storage.inf"), run.Devices[0].InfPath);
		}

		[Fact]
		public void InstallDriversClearsYellowBangsAndDeletesTemporaryFolder()
		{
			var run = Install("", RaidController, IntelDriverPresent);
			Assert.False(run.Devices[0].IsYellowBangPresent);
			Assert.EndsWith("iaStorAC.inf", run.Devices[0].InfPath);
			Assert.Equal("oem1.inf", run.Devices[1].InfPath);
			// The temporary driver folder is taken from the log's delete line. Its path must start
			// with the temp folder plus the ProductCode, and the folder must be gone afterwards.
			var deleted = System.Text.RegularExpressions.Regex.Match(run.Log, "Deleting directory recursively: (.+)").Groups[1].Value.Trim();
			Assert.StartsWith(Path.Combine(Path.GetTempPath(), run.Session["ProductCode"]), deleted);
			Assert.False(Directory.Exists(deleted));
		}

		[Fact]
		public void InstallDriversWithOverallInstallsEveryInf()
		{
			// /overall gives the device that already had a driver the package's SkylakeSystem.inf
			// and its branded description too.
			var run = Install("/overall", RaidController, IntelDriverPresent);
			Assert.EndsWith("SkylakeSystem.inf", run.Devices[1].InfPath);
			Assert.Equal("Intel(R) 200 Series Chipset Family SMBus - A2A3", run.Devices[1].Description);
		}

		[Fact]
		public void InstallDeviceBrandingsSetsDescriptions()
		{
			// Without /overall, the device that already had a driver keeps its own description.
			var run = Install("", RaidController, IntelDriverPresent);
			Assert.Equal("Intel(R) Desktop/Workstation/Server Express Chipset SATA RAID Controller", run.Devices[0].Description);
			Assert.Equal("Intel Device", run.Devices[1].Description);
		}

		[Fact]
		public void LogInstallFailuresListsUnbrandedAndYellowBangedDevices()
		{
			// The summary counts A2A3, which was left unbranded, and A102, which kept its yellow
			// bang because /nodrv skipped drivers.
			var run = Install("/nodrv", RaidController, IntelDriverPresent);
			Assert.Contains("Devices with a branding failure: 1", run.Log);
			Assert.Contains(@"'PCI\VEN_8086&DEV_A2A3' Description: 'Intel Device'", run.Log);
			Assert.Contains("Devices with a driver failure: 1", run.Log);
			Assert.Contains(@"'PCI\VEN_8086&DEV_A102' Description: 'Intel(R) Desktop", run.Log);
		}
	}
}
