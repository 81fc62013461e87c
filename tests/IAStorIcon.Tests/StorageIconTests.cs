/*
 * Tests the tray as the program assembles it. Each test writes the tray settings, starts a
 * StorageIcon inside Tray.Run and publishes states or events through a TestPublisher. It then
 * pumps messages with Tray.PumpUntil until the icon, tooltip or balloon queue shows the result,
 * reading private fields such as mIcon, mCurrentDisplayInfo and mQueue by reflection. Two tests
 * start real processes instead: sleep, to test the one-copy-per-session check, and IAStorIcon.exe
 * under Mono, to test the logon task it registers. The settings file, debug log and environment
 * variables are shared, hence no parallel runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IAStorCommon;
using IAStorDataMgr;
using IAStorUtil;
using IAStorUtil.Preferences;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IAStorIcon.Tests
{
	/// <summary>The tray as Program joins it: StorageIcon, its Manager and BalloonQueue, fed by a test service.</summary>
	public class StorageIconTests
	{
		const string Product = "Intel® Rapid Storage Technology";

		/// <summary>
		/// The description defaults to NONE, which the last step of
		/// SystemStateEventsSetIconAndTooltip expects to put the product name back in the tooltip.
		/// </summary>
		static MessageEventArgs State(SystemStateType state, StorageEventType description = StorageEventType.C_STOR_HATEEVENT_TYPE_NONE)
		{
			var e = new MessageEventArgs { Severity = EventSeverity.Info };
			e.SystemEvent.SystemState = state;
			e.SystemEvent.EventDescription = description;
			return e;
		}

		static MessageEventArgs VolumeEvent(EventSeverity severity)
		{
			var e = new MessageEventArgs { Severity = severity, EventType = StorageEventType.C_STOR_HATEEVENT_TYPE_DEGRADE_MODE };
			e.SystemEvent.SystemState = SystemStateType.OK;
			e.VolumeEvent.VolumeName = "Volume_0000";
			return e;
		}

		static Icon StaticIcon(string name)
		{
			// Reads a private static icon from StorageIcon, so tests can compare NotifyIcon.Icon
			// with it.
			return (Icon)typeof(StorageIcon).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		static NotifyIcon NotifyIcon(StorageIcon icon) { return Tray.Field<NotifyIcon>(icon, "mIcon"); }

		static BalloonInfo Shown(StorageIcon icon) { return Tray.Field<BalloonInfo>(Tray.Field<BalloonQueue>(icon, "mBalloonQueue"), "mCurrentDisplayInfo"); }

		static Queue<BalloonInfo> Queued(StorageIcon icon) { return Tray.Field<Queue<BalloonInfo>>(Tray.Field<BalloonQueue>(icon, "mBalloonQueue"), "mQueue"); }

		static void WithSettings(bool info = true, bool warning = true, bool error = true)
		{
			// Writes all three severity switches to the shared settings file before the icon
			// starts and reads them.
			new TrayIconSettings { ShowInfo = info, ShowWarning = warning, ShowError = error }.Write();
		}

		[Fact]
		public void StartShowsIconWithLogonBalloonOrLogsWithoutService()
		{
			WithSettings();
			Tray.Run(() =>
			{
				var icon = new StorageIcon();
				icon.Start();
				// With no TestPublisher running, the manager fails to start: the icon stays hidden
				// and the failure is logged.
				Assert.False(NotifyIcon(icon).Visible);
				Assert.Contains("StorageIcon.cs. Start: Manager failed to start", Tray.DebugLog);

				using (var service = new TestPublisher { FirstState = State(SystemStateType.Normal) })
				{
					icon = new StorageIcon();
					icon.Start();
					Assert.True(NotifyIcon(icon).Visible);
					// A Normal first state gives the normal icon, the product name as tooltip and,
					// once messages are pumped, a logon balloon of Information severity.
					Assert.Equal(StaticIcon("mNormalIcon"), NotifyIcon(icon).Icon);
					Assert.Equal(Product, NotifyIcon(icon).Text);
					Assert.True(Tray.PumpUntil(() => Shown(icon) != null));
					Assert.Equal(Product, Shown(icon).Title);
					Assert.Equal(EventSeverity.Information, Shown(icon).Severity);
					icon.Stop();
				}
			});
		}

		[Fact]
		public void SecondCopyInSessionIsRefused()
		{
			var sleepers = Enumerable.Range(0, 2).Select(_ => Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false })).ToList();
			try
			{
				// With two sleep processes in one session the check refuses; once one is killed
				// and has exited, it allows.
				Assert.False(StorageIcon.CanOpenIconForThisSession("sleep", sleepers[0].SessionId));
				sleepers[1].Kill();
				sleepers[1].WaitForExit();
				Assert.True(StorageIcon.CanOpenIconForThisSession("sleep", sleepers[0].SessionId));
			}
			finally
			{
				sleepers.Where(p => !p.HasExited).ToList().ForEach(p => p.Kill());
			}
		}

		/// <summary>Runs IAStorIcon.exe as the user starts it, without a service, until it has logged its start.</summary>
		static void StartProgram(string root, string tasks)
		{
			// The build configuration is the folder above the target-framework folder: from
			// .../bin/Debug/net48/, the trimmed path's parent is .../bin/Debug, giving Debug.
			var configuration = Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')));
			var exe = Path.Combine(root, "001_NordeVan", "src", "bin", configuration, "net48", "IAStorIcon.exe");
			var info = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };
			info.EnvironmentVariables["SCHTASKS_DIR"] = tasks;
			// Putting stubs/schtasks first on PATH means that copy is found ahead of any other.
			// SCHTASKS_DIR names the folder where the test looks for the task file.
			info.EnvironmentVariables["PATH"] = Path.Combine(root, "stubs", "schtasks") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
			// Counting the earlier failure lines first lets the wait end on this run's line. It
			// polls every 100 ms for at most 20 seconds, and the program must still be running
			// when the line appears.
			int logged = Regex.Matches(Tray.DebugLog, "Manager failed to start").Count;
			using (var program = Process.Start(info))
			{
				var until = DateTime.Now.AddSeconds(20);
				while (Regex.Matches(Tray.DebugLog, "Manager failed to start").Count == logged && !program.HasExited && DateTime.Now < until)
					System.Threading.Thread.Sleep(100);
				Assert.False(program.HasExited);
				program.Kill();
			}
			Assert.Equal(logged + 1, Regex.Matches(Tray.DebugLog, "Manager failed to start").Count);
		}

		[Fact]
		public void ProgramRegistersLogonTaskOnceAndLogsMissingService()
		{
			var root = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "StorageProduct.sln")))
				root = Path.GetDirectoryName(root);
			var tasks = Path.Combine(Tray.SettingsFolder, "tasks");
			var task = Path.Combine(tasks, "IAStorIcon.xml");

			StartProgram(root, tasks);
			// The first start must have written IAStorIcon.xml with a logon trigger that names the
			// program.
			new System.Xml.XmlDocument().Load(task); // written in the encoding it declares
			Assert.Contains("<LogonTrigger>", File.ReadAllText(task));
			Assert.Contains("IAStorIcon.exe", File.ReadAllText(task));
			// The file is back-dated so the second start proves it did not rewrite the task: the
			// write time must stay as set.
			File.SetLastWriteTimeUtc(task, new DateTime(2020, 1, 1));
			StartProgram(root, tasks);
			Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTimeUtc(task));
		}

		[Fact]
		public void SystemStateEventsSetIconAndTooltip()
		{
			WithSettings();
			Tray.Run(() =>
			{
				using (var service = new TestPublisher { FirstState = State(SystemStateType.Normal) })
				{
					var icon = new StorageIcon();
					icon.Start();
					Assert.True(Tray.PumpUntil(() => Shown(icon) != null)); // the first state's logon balloon
					var states = new[]
					{
						Tuple.Create(SystemStateType.Error, "mErrorIcon"),
						Tuple.Create(SystemStateType.Warning, "mWarningIcon"),
						Tuple.Create(SystemStateType.Busy, "mBusyIcon"),
						Tuple.Create(SystemStateType.NoService, "mNoServiceWarningIcon"),
						Tuple.Create(SystemStateType.Normal, "mNormalIcon"),
					};
					foreach (var state in states)
					{
						// Each state comes with the disk read error description, so the tooltip
						// shows that text whatever the state; NoService maps to
						// mNoServiceWarningIcon.
						service.Publish(State(state.Item1, StorageEventType.C_STOR_HATEEVENT_TYPE_DISK_ERROR_1));
						Assert.True(Tray.PumpUntil(() => NotifyIcon(icon).Icon == StaticIcon(state.Item2)), state.Item2);
						Assert.Equal("A disk reported a read error.", NotifyIcon(icon).Text);
					}
					service.Publish(State(SystemStateType.Error));
					Assert.True(Tray.PumpUntil(() => NotifyIcon(icon).Icon == StaticIcon("mErrorIcon")));
					Assert.Equal(Product, NotifyIcon(icon).Text);
					icon.Stop();
				}
			});
		}

		[Fact]
		public void StorageEventsQueueBalloonsForSeveritiesSwitchedOn()
		{
			// Warnings are switched off, so only the Error event is queued. It waits because the
			// logon balloon is still showing.
			WithSettings(warning: false);
			Tray.Run(() =>
			{
				using (var service = new TestPublisher { FirstState = State(SystemStateType.Normal) })
				{
					var icon = new StorageIcon();
					icon.Start();
					Assert.True(Tray.PumpUntil(() => Shown(icon) != null));
					service.Publish(VolumeEvent(EventSeverity.Warning));
					service.Publish(VolumeEvent(EventSeverity.Error));
					Assert.True(Tray.PumpUntil(() => Queued(icon).Count == 1));
					Assert.Equal(Product, Shown(icon).Title);
					var next = Queued(icon).Peek();
					Assert.Equal(EventSeverity.Error, next.Severity);
					Assert.Equal("Volume Volume_0000 is degraded.", next.Description);
					Assert.Equal(Product, next.Title);
					icon.Stop();
				}
			});
		}

		[Fact]
		public void MenuSwitchesSaveSettingsAndFollowTheFile()
		{
			WithSettings();
			Tray.Run(() =>
			{
				using (var service = new TestPublisher())
				{
					var icon = new StorageIcon();
					icon.Start();
					// A menu click saves the settings at once, changing only that switch.
					Tray.Field<ToolStripMenuItem>(icon, "mMenuShowInfo").PerformClick();
					Assert.False(TrayIconSettings.Create().ShowInfo);
					Assert.True(TrayIconSettings.Create().ShowWarning);

					// A hand edit of the file is picked up while messages are pumped. The error
					// item unchecks, and the info item keeps the state the click gave it.
					File.WriteAllText(Tray.SettingsFile, File.ReadAllText(Tray.SettingsFile).Replace("<ShowError>true", "<ShowError>false"));
					Assert.True(Tray.PumpUntil(() => !Tray.Field<ToolStripMenuItem>(icon, "mMenuShowError").Checked));
					Assert.False(Tray.Field<ToolStripMenuItem>(icon, "mMenuShowInfo").Checked);

					// ShowIcon false in the file makes the icon unsubscribe from the service and
					// hide.
					File.WriteAllText(Tray.SettingsFile, File.ReadAllText(Tray.SettingsFile).Replace("<ShowIcon>true", "<ShowIcon>false"));
					Assert.True(Tray.PumpUntil(() => service.Unsubscribes == 1));
					Assert.False(NotifyIcon(icon).Visible);
				}
			});
		}

		[Fact]
		public void OpeningConsoleStartsItFromBesideTheTray()
		{
			// the console runs under Mono until it misses WPF: Mono's assembly log shows where it was loaded from
			var log = Path.Combine(Tray.SettingsFolder, "console-" + Guid.NewGuid().ToString("N") + ".log");
			// The console is expected beside the test binaries. The Mono logging variables set
			// below pass to the console the handler starts, and its assembly log must name this
			// exact path.
			var console = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IAStorUI.exe");
			var before = Tray.DebugLog;
			Environment.SetEnvironmentVariable("MONO_LOG_LEVEL", "info");
			Environment.SetEnvironmentVariable("MONO_LOG_MASK", "asm");
			Environment.SetEnvironmentVariable("MONO_LOG_DEST", log);
			try
			{
				Tray.Run(() =>
				{
					var icon = new StorageIcon();
					Tray.Call(icon, "openUIConsole_Click", icon, EventArgs.Empty);
				});
				Assert.True(Tray.PumpUntil(() => File.Exists(log) && File.ReadAllText(log).Contains("'" + console + "'")));
				// The handler must not have logged anything under its own name since the test
				// began.
				Assert.DoesNotContain("OpenUiConsole_Click:", Tray.DebugLog.Substring(before.Length));
			}
			finally
			{
				// The variables are cleared even on failure, so processes that later tests start
				// don't inherit Mono logging.
				foreach (var name in new[] { "MONO_LOG_LEVEL", "MONO_LOG_MASK", "MONO_LOG_DEST" })
					Environment.SetEnvironmentVariable(name, null);
			}
		}

		[Fact]
		public void StartAfterStopReconnects()
		{
			WithSettings();
			Tray.Run(() =>
			{
				using (var service = new TestPublisher { FirstState = State(SystemStateType.Warning) })
				{
					var icon = new StorageIcon();
					icon.Start();
					// Stop hides the icon and unsubscribes. A second Start subscribes again and
					// gets the Warning state back, giving two subscribes against one unsubscribe.
					icon.Stop();
					Assert.False(NotifyIcon(icon).Visible);
					icon.Start();
					Assert.True(NotifyIcon(icon).Visible);
					Assert.True(Tray.PumpUntil(() => NotifyIcon(icon).Icon == StaticIcon("mWarningIcon")));
					Assert.Equal(2, service.Subscribes);
					Assert.Equal(1, service.Unsubscribes);
					icon.Stop();
				}
			});
		}
	}
}
