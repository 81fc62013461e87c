/*
 * Reads the installer's DeviceBranding table into objects that each tie a hardware ID and
 * description to an installer component. It then decides, per row, whether that branding is
 * filtered out against a list of present devices. GetAllBrandings builds every row first, then
 * aligns filtering across rows that share a component. Each object caches its filter result after
 * the first check.
 */
using Intel.Tools.DeviceManager;
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.Deployment.Branding
{
	class DeviceBranding
	{
		public String ID { get; set; }
		public String Component_ { get; set; }
		public String HardwareID { get; set; }
		public String Description { get; set; }
		public Session Session { get; set; }
		public ComponentInfo ComponentInfo { get; set; }
		/// <summary>
		/// True only when the component is not installed now and is requested for a local install.
		/// </summary>
		public bool ComponentWantsToInstall
		{
			get
			{
				return ComponentInfo.CurrentState == InstallState.Absent && ComponentInfo.RequestState == InstallState.Local;
			}
		}

		public String HardwareDescriptionString { get { return String.Format("{0}=\"{1}\"", HardwareID, Description); } }
		/// <summary>
		/// Null until IsFiltered first runs; after that the cached answer is returned, even if a
		/// different device list is passed.
		/// </summary>
		private bool? _IsFiltered = null;
		public bool IsFiltered(DeviceList deviceList)
		{
			if (!_IsFiltered.HasValue)
			{
				// Filtered is the default. A branding stays active only when a device matches,
				// that device's description differs from this one, and one of the driver
				// conditions below holds.
				_IsFiltered = true;
				var match = GetDeviceMatch(deviceList);
				if (match != null && match.Description != Description)
				{
					if (String.IsNullOrWhiteSpace(match.Driver))
					{
						_IsFiltered = false;
					}
					else if (!match.HasValidInfPath)
					{
						_IsFiltered = false;
					}
					else if (match.PackageInfoName == "Chipset")
					{
						_IsFiltered = false;
					}
					else if (String.IsNullOrWhiteSpace(match.Provider))
					{
						_IsFiltered = false;
					}
					else if (match.Provider == "Microsoft")
					{
						_IsFiltered = false;
					}
				}
			}
			return _IsFiltered.Value;
		}

		public Device GetDeviceMatch(DeviceList deviceList)
		{
			return deviceList.FirstOrDefault(device => device.MatchesHardwareID(HardwareID));
		}
		public bool HasDeviceMatch(DeviceList deviceList)
		{
			return deviceList.Any(device => device.MatchesHardwareID(HardwareID));
		}

		public bool MatchesDevice(Device device)
		{
			return device.MatchesHardwareID(HardwareID);
		}

		internal static List<DeviceBranding> GetAllBrandings(Session session, DeviceList deviceList)
		{
			List<DeviceBranding> results = new List<DeviceBranding>();
			using (View view = session.OpenView("DeviceBranding"))
			{
				view.Execute();
				try
				{
					foreach (Record record in view)
					{
						if (record != null)
						{
							results.Add(DeviceBranding.FromRecord(record,session));
							record.Close();
						} else {
							Log.WriteException("Record is null.");
                        }
					}
				}
				catch
				{
					throw;
				}
				finally
				{
					view.Close();
				}
			}
			// Second pass: if any branding of the same component is filtered, its unfiltered
			// siblings are filtered too, so a component's brandings apply all together or not at
			// all.
			foreach (var deviceBranding in results)
			{
				if (!deviceBranding.IsFiltered(deviceList))
				{
					if (results.Where(db2 => db2.Component_ == deviceBranding.Component_)
						.Any(db2 => db2.IsFiltered(deviceList)))
					{
						deviceBranding._IsFiltered = true;
					}
				}
			}
			return results;
		}

		private static DeviceBranding FromRecord(Record record, Session session)
		{
			DeviceBranding result = new DeviceBranding();
			result.ID = record["ID"] as String;
			result.Component_ = record["Component_"] as String;
			result.HardwareID = record["HardwareID"] as String;
			result.Description = record["Description"] as String;
			result.Session = session;
			// Resolved once per row from the session's components while the table is read.
			result.ComponentInfo = session.Components[result.Component_];

			return result;
		}
	}
}
