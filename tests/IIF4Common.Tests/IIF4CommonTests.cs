/*
 * Tests the deployment configuration types. ConfigFile must round-trip through XML, create missing
 * folders and leave out empty Switches. OSInfo parses and prints strings of the form
 * NT<arch>.<major>.<minor>.<product> and maps them to MUP names. OSInfo is also checked for
 * subset, compatibility, specificity and equality. OSInfoSet merges the entries added to it into
 * broader ones that cover them, and lists the MUP systems it covers.
 */
using System;
using System.IO;
using System.Linq;
using Intel.Deployment;
using Xunit;

namespace IIF4Common.Tests
{
	public class ConfigFileTests
	{
		[Fact]
		public void SaveAndLoadRoundTripInNewFolder()
		{
			// The folder two levels down does not exist, so Save must create it.
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "sub");
			string file = Path.Combine(dir, "config.xml");
			var cfg = new ConfigFile();
			cfg.Properties.Name = "Driver";
			var inf = new ConfigINF { SourceFile = "a.inf", TargetFile = "b.inf" };
			inf.SupportedOSList.Add(new OSInfo("NTamd64.6.1.1"));
			inf.DriverFiles.Add(new DriverFile { SourceFile = "a.sys", TargetFile = "b.sys" });
			cfg.INFList.Add(inf);
			cfg.CompatibleOSList.Add(new OSInfo("NTx86.10"));
			cfg.Switches.Add(new IIFSwitchDefinition { Name = "nodrv", HasParameter = true, SetVarName = "N", SetVarValue = "1" });
			cfg.Save(file);

			var back = ConfigFile.Load(file);
			Assert.Equal("Driver", back.Properties.Name);
			Assert.Equal("a.inf", back.INFList[0].SourceFile);
			// OSInfo is compared with ==, which compares field values, so a freshly parsed equal
			// value matches.
			Assert.True(back.INFList[0].SupportedOSList[0] == new OSInfo("NTamd64.6.1.1"));
			Assert.Equal("b.sys", back.INFList[0].DriverFiles[0].TargetFile);
			Assert.True(back.CompatibleOSList[0] == new OSInfo("NTx86.10"));
			Assert.True(back.Switches[0].HasParameter);
			Assert.Equal("N", back.Switches[0].SetVarName);
		}

		[Fact]
		public void SwitchesAreWrittenOnlyWhenPresent()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
			new ConfigFile().Save(file);
			Assert.DoesNotContain("Switches", File.ReadAllText(file));
			Assert.Empty(ConfigFile.Load(file).Switches);
			// A null path surfaces as NullReferenceException.
			Assert.Throws<NullReferenceException>(() => new ConfigFile().Save(null));
		}
	}

	public class OSInfoTests
	{
		[Fact]
		public void ParsesPrintsAndNamesTargetOS()
		{
			var os = new OSInfo("NTamd64.6.1.1");
			Assert.Equal(OSArchitecture.amd64, os.Arch);
			Assert.Equal(6, os.MajorVer);
			Assert.Equal(1, os.MinorVer);
			Assert.Equal(1, os.ProductType);
			// The product type prints in hex form, 1 as 0x1, and the printed form parses back to
			// an equal value.
			Assert.Equal("NTamd64.6.1.0x1", os.ToString());
			Assert.True(new OSInfo(os.ToString()) == os);
			// amd64 6.1 with product type 1 maps to Windows7-x64, and x86 6.3 with product type 3
			// to W2K12R2-x86.
			Assert.Equal("Windows7-x64", os.ToMUPString());
			Assert.Equal("W2K12R2-x86", new OSInfo("NTx86.6.3.3").ToMUPString());
			// A missing architecture and version print as empty fields, keeping the product type
			// in place.
			Assert.Equal("NT..2", new OSInfo("NT..2").ToString());
		}

		[Fact]
		public void RefusesUnknownArchitectureAndIncompleteOS()
		{
			Assert.Throws<ArgumentException>(() => new OSInfo("NTarm.6.1"));
			// Assert.Throws matches the exact type, so ToMUPString must throw Exception itself
			// when the architecture is missing.
			Assert.Throws<Exception>(() => new OSInfo("NT.6.1").ToMUPString());
			// A receiver with no version cannot be checked for compatibility.
			Assert.Throws<ArgumentException>(() => new OSInfo("NTx86").isCompatible(new OSInfo("NTx86.6.1")));
		}

		[Fact]
		public void ComparesSubsetCompatibilityAndSpecificity()
		{
			var any64 = new OSInfo("NTamd64");
			var win7 = new OSInfo("NTamd64.6.1.1");
			// isSubset holds when every field set on the receiver matches the argument: NTamd64
			// sets only the architecture, which win7 shares.
			Assert.True(any64.isSubset(win7));
			Assert.False(win7.isSubset(any64));
			Assert.False(new OSInfo("NTx86").isSubset(win7));

			// Compatible when the architecture matches and the version is not above the
			// argument's: 6.0 passes against 6.1, while 6.2 and 10 fail. A different product type,
			// 3 against 1, also fails.
			Assert.True(new OSInfo("NTamd64.6.0").isCompatible(win7));
			Assert.False(new OSInfo("NTamd64.6.2").isCompatible(win7));
			Assert.False(new OSInfo("NTamd64.10").isCompatible(win7));
			Assert.False(new OSInfo("NTx86.6.1").isCompatible(win7));
			Assert.False(new OSInfo("NT.6.1.3").isCompatible(win7));

			// isMoreSpecific ranks by version first, then by the fields that are set
			Assert.True(win7.isMoreSpecific(any64));
			Assert.False(any64.isMoreSpecific(win7));
			// Equal values are not more specific than each other.
			Assert.True(new OSInfo("NT.6.2").isMoreSpecific(new OSInfo("NT.6.1")));
			Assert.False(new OSInfo("NT.6.1").isMoreSpecific(new OSInfo("NT.6.2")));
			Assert.True(new OSInfo("NTamd64.6.1").isMoreSpecific(new OSInfo("NT.6.1")));
			Assert.False(new OSInfo("NT.6.1").isMoreSpecific(new OSInfo("NTamd64.6.1")));
			Assert.False(new OSInfo("NT.6.1").isMoreSpecific(new OSInfo("NT.6.1")));

			// x64 parses as the same architecture as amd64.
			Assert.True(new OSInfo("NTx64.6.1") == new OSInfo("NTamd64.6.1"));
			// A set product type against an unset one makes the values unequal.
			Assert.True(new OSInfo("NT.6.1") != new OSInfo("NT.6.1.1"));
			// A null on the left of == returns false rather than throwing.
			Assert.False(null == win7);
		}
	}

	public class OSInfoSetTests
	{
		[Fact]
		public void AddMergesAndCoversEntries()
		{
			var set = new OSInfoSet();
			set.Add(new OSInfo("NTamd64.6.1.1"));
			set.Add(new OSInfo("NTamd64.6.1.3"));
			set.Add(new OSInfo("NTamd64.6.1"));
			// 6.1.1 and 6.1.3 merge into NTamd64.6.1, which covers both product types, leaving one
			// entry.
			Assert.Single(set);
			Assert.True(set.Contains(new OSInfo("NTamd64.6.1.3")));
			Assert.False(set.Contains(new OSInfo("NTx86.6.1.1")));

			set.Add(new OSInfo("NTx86.6.1"));
			// Adding x86 6.1 widens the entry to NT.6.1, with no architecture.
			Assert.Equal(new[] { new OSInfo("NT.6.1") }, set.ToArray());
			set.Add(new OSInfo("NT.6.1.1"));
			// NT.6.1.1 is already covered by NT.6.1, so nothing is added.
			Assert.Single(set);
		}

		[Fact]
		public void ListsMupSystemsItCovers()
		{
			var set = new OSInfoSet();
			set.Add(new OSInfo("NTx86.10"));
			set.Add(new OSInfo("NTamd64.6.3.3"));
			// x86 version 10 maps to Windows10-x86, and amd64 6.3 with product type 3 to
			// W2K12R2-x64.
			Assert.Equal(new[] { "Windows10-x86", "W2K12R2-x64" },
				set.GetMupCompatibleOS().Select(os => os.ToMUPString()).ToArray());
		}
	}
}
