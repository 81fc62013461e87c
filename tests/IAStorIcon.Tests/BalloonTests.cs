/*
 * Tests how the tray turns storage events into balloon texts and icons, and how it shows them one
 * at a time. BalloonInfoFactory maps a MessageEventArgs and a platform string to a text or a
 * BalloonInfo, and gives back the platform string for a null event or for a type it has no text
 * for. BalloonQueue shows one BalloonInfo on a NotifyIcon and holds later ones until the current
 * one closes or its display time has passed. The queue's private fields and close handler are
 * reached through Tray's reflection helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IAStorCommon;
using IAStorDataMgr;
using IAStorUtil;
using Xunit;

namespace IAStorIcon.Tests
{
	public class BalloonInfoFactoryTests
	{
		const string Platform = "Platform";

		/// <summary>
		/// Controller 1, port 3 and phy 5 are fixed, so each expected text shows whether the
		/// factory chose the port or the phy.
		/// </summary>
		static MessageEventArgs Disk(StorageEventType type, DiskType disk, ControllerType controller, DiskUsage usage = DiskUsage.C_STORAHCI_DISK_USAGE_UNKNOWN)
		{
			var e = new MessageEventArgs { EventType = type };
			e.DiskEvent.Type = disk;
			e.DiskEvent.ParentControllerType = controller;
			e.DiskEvent.ParentController = 1;
			e.DiskEvent.Port = 3;
			e.DiskEvent.Phy = 5;
			e.DiskEvent.Usage = usage;
			return e;
		}

		[Fact]
		public void DiskEventsNameDiskTypeAndPortOrPhy()
		{
			// The RAID and CSE cases name Port 3 and the AHCI NVMe case names Phy 5. The two
			// SAS-controller cases carry a usage and name it instead of a location, and the common
			// usage reads as "data and cache".
			Assert.Equal("SATA disk on Controller 1, Port 3 was removed.", BalloonInfoFactory.GetBalloonEvent(
				Disk(StorageEventType.C_STOR_HATEEVENT_TYPE_P0, DiskType.C_STORAHCI_DISK_TYPE_SATA, ControllerType.C_STORAHCI_CONTROLLER_TYPE_RAID), Platform));
			Assert.Equal("PCIe NVMe disk on Controller 1, Phy 5 has failed.", BalloonInfoFactory.GetBalloonEvent(
				Disk(StorageEventType.C_STOR_HATEEVENT_TYPE_P4, DiskType.C_STORAHCI_DISK_TYPE_NVME, ControllerType.C_STORAHCI_CONTROLLER_TYPE_AHCI), Platform));
			Assert.Equal("New Unknown detected on Controller 1, Port 3.", BalloonInfoFactory.GetBalloonEvent(
				Disk(StorageEventType.C_STOR_HATEEVENT_TYPE_NEW_DEVICE, DiskType.C_STORAHCI_DISK_TYPE_UNKNOWN, ControllerType.C_STORAHCI_CONTROLLER_TYPE_CSE), Platform));
			Assert.Equal("SAS disk with cache usage has failed.", BalloonInfoFactory.GetBalloonEvent(
				Disk(StorageEventType.C_STOR_HATEEVENT_TYPE_P3, DiskType.C_STORAHCI_DISK_TYPE_SAS, ControllerType.C_STORAHCI_CONTROLLER_TYPE_SAS, DiskUsage.C_STORAHCI_DISK_USAGE_CACHE), Platform));
			Assert.Equal("SCSI disk with data and cache usage is missing.", BalloonInfoFactory.GetBalloonEvent(
				Disk(StorageEventType.C_STOR_HATEEVENT_TYPE_P2, DiskType.C_STORAHCI_DISK_TYPE_SCSI, ControllerType.C_STORAHCI_CONTROLLER_TYPE_SAS, DiskUsage.C_STORAHCI_DISK_USAGE_COMMON), Platform));
		}

		[Fact]
		public void VolumeMigrationAndOtherEventsHaveTheirTexts()
		{
			// Volume events name the volume from VolumeEvent. Migration events get one fixed text,
			// and SYSTEMFAILURE and a null event give back the platform string unchanged.
			var volume = new MessageEventArgs { EventType = StorageEventType.C_STOR_HATEEVENT_TYPE_OS_BADSNAPSHOT, Severity = EventSeverity.Error };
			volume.VolumeEvent.VolumeName = "Data";
			Assert.Equal("The snapshot of volume Data is bad.", BalloonInfoFactory.GetBalloonEvent(volume, Platform));
			Assert.Equal("A data migration started or completed.", BalloonInfoFactory.GetBalloonEvent(
				new MessageEventArgs { EventType = StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_COMPLETE }, Platform));
			Assert.Equal(Platform, BalloonInfoFactory.GetBalloonEvent(
				new MessageEventArgs { EventType = StorageEventType.C_STOR_HATEEVENT_TYPE_SYSTEMFAILURE }, Platform));
			Assert.Equal(Platform, BalloonInfoFactory.GetBalloonEvent(null, Platform));

			// The title comes from SystemEvent.EventTitle, not from the snapshot EventType, and
			// the Error severity gives ToolTipIcon.Error.
			volume.SystemEvent.EventTitle = StorageEventType.C_STOR_HATEEVENT_TYPE_IRRECOVERABLE_ERROR;
			var info = BalloonInfoFactory.GetBalloonInfo(volume, Platform);
			Assert.Equal("An unrecoverable storage error occurred.", info.Title);
			Assert.Equal(ToolTipIcon.Error, info.Icon);
		}

		[Fact]
		public void LogOnBalloonSummarizesSystemState()
		{
			var e = new MessageEventArgs();
			// Each listed state's logon balloon carries the product name as its title. INFO uses
			// EventDescription with its arguments ("Volume V1 is degraded."), and DRIVER_EXPIRED
			// puts RemainingDays into the text. Information is a severity value apart from Info.
			var expected = new Dictionary<SystemStateType, Tuple<EventSeverity, string>>
			{
				{ SystemStateType.C_RST_STATE_TYPE_ERROR, Tuple.Create(EventSeverity.Error, "A storage error occurred.") },
				{ SystemStateType.C_RST_STATE_TYPE_WARN, Tuple.Create(EventSeverity.Warning, "A volume or disk needs attention.") },
				{ SystemStateType.C_RST_STATE_TYPE_INFO, Tuple.Create(EventSeverity.Info, "Volume V1 is degraded.") },
				{ SystemStateType.C_RST_STATE_TYPE_DRIVER_EXPIRED, Tuple.Create(EventSeverity.Information, "This pre-release driver expires in 12 days.") },
				{ SystemStateType.C_RST_STATE_TYPE_DRIVER_PRERELEASE, Tuple.Create(EventSeverity.Warning, "A pre-release driver is installed. Do not use it on production systems.") },
			};
			e.SystemEvent.EventDescription = StorageEventType.C_STOR_HATEEVENT_TYPE_DEGRADE_MODE;
			e.SystemEvent.EventArguments = new[] { "V1" };
			e.SystemEvent.RemainingDays = 12;
			foreach (var state in expected)
			{
				e.SystemEvent.SystemState = state.Key;
				var info = BalloonInfoFactory.GetLogOnBalloonInfo(e, Platform);
				Assert.Equal("Intel® Rapid Storage Technology", info.Title);
				Assert.Equal(state.Value.Item1, info.Severity);
				Assert.Equal(state.Value.Item2, info.Description);
			}
			// The OK and Busy states give no logon balloon at all.
			e.SystemEvent.SystemState = SystemStateType.OK;
			Assert.Null(BalloonInfoFactory.GetLogOnBalloonInfo(e, Platform));
			e.SystemEvent.SystemState = SystemStateType.Busy;
			Assert.Null(BalloonInfoFactory.GetLogOnBalloonInfo(e, Platform));
		}
	}

	public class BalloonQueueTests
	{
		[Fact]
		public void ShowsOneBalloonAtATimeInOrder()
		{
			Tray.Run(() =>
			{
				using (var icon = new NotifyIcon())
				{
					var queue = new BalloonQueue(icon);
					var first = new BalloonInfo { Title = "1", Description = "text" };
					var second = new BalloonInfo { Title = "2", Description = "text" };
					// A second post while a balloon shows waits in mQueue. Flush empties the queue
					// but keeps the current balloon, which the closed handler then clears.
					queue.Post(first);
					queue.Post(second);
					Assert.Same(first, Tray.Field<BalloonInfo>(queue, "mCurrentDisplayInfo"));
					Assert.Equal(1, Tray.Field<Queue<BalloonInfo>>(queue, "mQueue").Count);
					queue.Flush();
					Assert.Empty(Tray.Field<Queue<BalloonInfo>>(queue, "mQueue"));
					Tray.Call(queue, "mIcon_BalloonTipClosed", icon, EventArgs.Empty);
					Assert.Null(Tray.Field<BalloonInfo>(queue, "mCurrentDisplayInfo"));

					// a balloon whose display time has passed gives way to the next at once
					queue.DisplayTime = 0;
					queue.Post(first);
					// With DisplayTime 0, the 20 ms sleep makes the first balloon overdue, so the
					// second replaces it instead of queueing.
					System.Threading.Thread.Sleep(20);
					queue.Post(second);
					Assert.Empty(Tray.Field<Queue<BalloonInfo>>(queue, "mQueue"));
				}
			});
		}
	}
}
