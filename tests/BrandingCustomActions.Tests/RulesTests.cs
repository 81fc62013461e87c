/*
 * Tests the branding rules outside any install: switch parsing into Properties, hardware ID to
 * description pairs round-tripped through CustomActionData, hardware ID keys and back, and
 * IsFiltered over a device list.
 */
using System.Collections.Generic;
using Intel;
using Intel.Deployment.Branding;
using Intel.Tools.DeviceManager;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace BrandingCustomActions.Tests
{
	public class RulesTests
	{
		static Properties Switches(string value)
		{
			// Wraps one switch string as the deferred data a custom action would get, under
			// Properties.SwitchIndicator.
			return new Properties(new CustomActionData { { Properties.SwitchIndicator, value } });
		}

		[Fact]
		public void PropertiesReadSwitchesWithEitherPrefixAnyCase()
		{
			// Covers the '-', '/' and bare prefixes in any case, spaces trimmed around values, and
			// a repeated /drvsource, where the first one counts.
			var p = Switches("-OVERALL| /path: C:\\Target |/drvsource:D:\\a|/drvsource:D:\\b|drvsig:cat");
			Assert.True(p.Overall);
			Assert.True(p.InstallDrivers);
			Assert.Equal("C:\\Target", p.TargetPath);
			Assert.Equal("D:\\a", p.DriverSource);
			Assert.True(p.HasDriverSource);
			Assert.Equal("cat", p.CatalogSource);
			// Building Properties makes it Current, the static state the custom actions share.
			Assert.Same(p, Properties.Current);

			// A null switch string leaves drivers on and every other switch off or empty.
			var none = Switches(null);
			Assert.False(none.Overall);
			Assert.True(none.InstallDrivers);
			Assert.Equal(string.Empty, none.TargetPath);
			Assert.False(none.HasDriverSource);
			Assert.False(Switches("/NoDrv").InstallDrivers);
		}

		[Fact]
		public void BrandingsRoundTripThroughCustomActionData()
		{
			var brandings = new List<DeviceBranding>
			{
				new DeviceBranding { HardwareID = @"PCI\VEN_8086&DEV_A102", Description = "RAID; fast" },
				new DeviceBranding { HardwareID = @"PCI\VEN_8086&DEV_A123", Description = "SMBus=1" },
			};
			// The ';' in a description is doubled on the way out and single again after parsing.
			// The '=' survives because only the first '=' of a pair splits the key from the value.
			var data = new CustomActionData(brandings.ToCustomActionData().ToString());
			var descriptions = data.ToDescriptionDictionary();
			Assert.Equal(2, descriptions.Count);
			Assert.Equal("RAID; fast", descriptions[@"PCI\VEN_8086&DEV_A102"]);
			Assert.Equal("SMBus=1", descriptions[@"PCI\VEN_8086&DEV_A123"]);
		}

		[Fact]
		public void HardwareIDConvertsToCustomActionDataKeyAndBack()
		{
			// Both '\' and '&' become '_', yet the way back restores them; "InfFile0" is no
			// hardware ID key, so it gives false and a null hwID.
			var key = @"PCI\VEN_8086&DEV_A102".ConvertHardwareIDToCustomActionDataKey();
			Assert.Equal("PCI_VEN_8086_DEV_A102", key);
			string hwID;
			Assert.True(key.TryConvertCustomActionDataKeyToHardwareID(out hwID));
			Assert.Equal(@"PCI\VEN_8086&DEV_A102", hwID);
			Assert.False("InfFile0".TryConvertCustomActionDataKeyToHardwareID(out hwID));
			Assert.Null(hwID);
		}

		/// <summary>
		/// Adds the ID in upper case while the branding uses lower case, so each case also checks
		/// that matching ignores case. It changes the device passed in.
		/// </summary>
		static bool Filtered(Device device, string description = "Branded")
		{
			device.HardwareIDs.Add(@"PCI\VEN_8086&DEV_A102");
			var branding = new DeviceBranding { HardwareID = @"pci\ven_8086&dev_a102", Description = description };
			return branding.IsFiltered(new DeviceList { device });
		}

		static Device Installed(string provider = "Intel", string package = "Storage", string inf = "oem3.inf")
		{
			return new Device { Driver = "d", InfPath = inf, Provider = provider, PackageInfoName = package };
		}

		[Fact]
		public void FilterPassesDevicesThatNeedBranding()
		{
			// Each false case takes one thing from an installed Intel Storage device: its driver,
			// INF, package or provider. A Microsoft device passes again once its description
			// already equals the branding's, and so does a branding whose ID matches no device.
			Assert.True(Filtered(Installed()));
			Assert.True(Filtered(Installed(), null));
			Assert.False(Filtered(new Device()));
			Assert.False(Filtered(Installed(inf: "")));
			Assert.False(Filtered(Installed(package: "Chipset")));
			Assert.False(Filtered(Installed(provider: "")));
			Assert.False(Filtered(Installed(provider: "Microsoft")));
			var branded = Installed(provider: "Microsoft");
			branded.Description = "Branded";
			Assert.True(Filtered(branded));
			Assert.True(new DeviceBranding { HardwareID = @"PCI\VEN_8086&DEV_FFFF" }.IsFiltered(new DeviceList { Installed() }));
		}
	}
}
