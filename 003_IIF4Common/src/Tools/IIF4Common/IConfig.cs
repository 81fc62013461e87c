/*
 * Describes an installer build configuration that is loaded from and saved to XML through
 * XmlSerializer. A ConfigFile holds project properties, INF entries with their supported OS lists
 * and driver files, a compatible OS list and optional switch definitions. OSInfo models a Windows
 * target as five optional fields, where a null field means any value. It parses and prints a
 * dotted string form, writes its own XML attributes, and provides subset, compatibility and
 * specificity tests. OSInfoSet uses the subset test to skip patterns already covered and to drop
 * entries a new pattern covers, and GetCurrentOSInfo reads the running system through
 * Environment.OSVersion and the Win32 GetVersionEx call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.InteropServices;

namespace Intel.Deployment
{
	/// <summary>
	/// Binds one switch definition to four XML attributes of an IIFSwitch element; the public
	/// parameterless constructor lets XmlSerializer create it.
	/// </summary>
	public class IIFSwitchDefinition
	{
		[XmlAttribute("Name")]
		public string       Name;
		[XmlAttribute("HasParameter")]
		public bool         HasParameter;
		[XmlAttribute("SetVarName")]
		public string       SetVarName;
		[XmlAttribute("SetVarValue")]
		public string       SetVarValue;

		public IIFSwitchDefinition() {}
	}

	/// <summary>
	/// Holds OSInfo patterns, where a null field in a pattern matches any value, and merges each
	/// added pattern with the ones already held.
	/// </summary>
	public class OSInfoSet : IEnumerable<OSInfo>
	{
		protected List<OSInfo> osList = new List<OSInfo>();

		public void Add(OSInfo os)
		{
			// Returns without change when a held pattern already covers os, e.g. NT.6.1 is held
			// and NTx86.6.1 is added.
			if (Contains(os))
			{
				return;
			}
			// Drops held patterns that os covers, so the wider new pattern replaces them.
			osList.RemoveAll(x => os.isSubset(x));

			// Default that gets populated with most non-null fields.
			OSInfo mergedOS = new OSInfo(os.ToString());

			// Tries the pattern with Arch cleared: if any held entry matches all other fields,
			// those entries are removed and the result stays architecture-neutral. Example: with
			// NTx86.6.1 held, adding NTamd64.6.1 removes it and stores NT.6.1. Otherwise Arch is
			// restored from os.
			if (os.Arch != null)
			{
				mergedOS.Arch = null;
				OSInfo firstArchFallbackOsInfo = (from x in osList 
												  where mergedOS.isSubset(x) 
												  select x).FirstOrDefault();
				if (firstArchFallbackOsInfo != null)
				{
					osList.RemoveAll(x => mergedOS.isSubset(x));
				}
				else
					mergedOS.Arch = os.Arch;
			}
			// Same widening for ProductType, applied to the pattern left by the Arch step, so both
			// fields can end up null.
			if (os.ProductType != null)
			{
				mergedOS.ProductType = null;
				OSInfo firstProductTypeFallbackOsInfo = (from x in osList
														 where mergedOS.isSubset(x)
														 select x).FirstOrDefault();
				if (firstProductTypeFallbackOsInfo != null)
				{
					osList.RemoveAll(x => mergedOS.isSubset(x));
				}
				else
					mergedOS.ProductType = os.ProductType;
			}
			osList.Add(mergedOS);
		}

		public void AddRange(IEnumerable<OSInfo> osRange)
		{
			foreach (OSInfo os in osRange)
			{
				Add(os);
			}
		}

		/// <summary>
		/// True when a held pattern equals os or is wider than it, since isSubset treats the held
		/// entry's null fields as wildcards.
		/// </summary>
		public bool Contains(OSInfo os)
		{
			return (from x in osList
					where x.isSubset(os)
					select x).FirstOrDefault() != null;
		}

		/// <summary>
		/// Filters the fixed MUP target list to the systems this set covers; the query is deferred,
		/// so it reflects the set at enumeration time.
		/// </summary>
		public IEnumerable<OSInfo> GetMupCompatibleOS()
		{
			return from x in OSInfo.GetAllMUPSystems()
				   where Contains(x)
				   select x;
		}

		#region IEnumerable<OSInfo> Members

		/// <summary>
		/// Returns the underlying List enumerator, so an Add that changes the list during
		/// enumeration makes the enumerator throw.
		/// </summary>
		public IEnumerator<OSInfo> GetEnumerator()
		{
			return osList.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return osList.GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// The XmlElement lists are written as repeated OSInfo and DriverFile child elements with no
	/// wrapper, and the field initializers remain as defaults when the matching attribute is absent
	/// on load.
	/// </summary>
	public class ConfigINF
	{
		[XmlElement("OSInfo")]
		public List<OSInfo>
			SupportedOSList = new List<OSInfo>();

		[XmlAttribute("SourceFile")]
		public string       SourceFile = "driver.inf";
		[XmlAttribute("TargetFile")]
		public string       TargetFile = "targetFile.inf";
		[XmlElement("DriverFile")]
		public List<DriverFile>
			DriverFiles = new List<DriverFile>();
	}

	public class DriverFile
	{
		[XmlAttribute("SourceFile")]
		public string SourceFile = "driver.sys";
		[XmlAttribute("TargetFile")]
		public string TargetFile = "targetFile.sys";
	}

	/// <summary>
	/// Root of the configuration document; each XmlArrayItem list is written inside a wrapper
	/// element named after the field, with one item element per entry.
	/// </summary>
	public class ConfigFile
	{
		[XmlElement("Properties")]
		public ProjProperties Properties = new ProjProperties();
		[XmlArrayItem("INF")]
		public List<ConfigINF>
			INFList = new List<ConfigINF>();
		[XmlArrayItem("OSInfo")]
		public List<OSInfo>
			CompatibleOSList = new List<OSInfo>();
		[XmlArrayItem("IIFSwitch")]
		public List<IIFSwitchDefinition>
			Switches = new List<IIFSwitchDefinition>();

		/// <summary>
		/// Malformed XML makes Deserialize throw InvalidOperationException; the using block closes
		/// the reader in either case.
		/// </summary>
		public static ConfigFile Load(string fileName)
		{
			ConfigFile cfg = null;
			XmlSerializer mySerializer = new XmlSerializer(typeof(ConfigFile));
			using (StreamReader myReader = new StreamReader(fileName))
			{
				cfg = mySerializer.Deserialize(myReader) as ConfigFile;
			}
			return cfg;
		}

		/// <summary>
		/// Overwrites the target file rather than appending, after creating its parent folder; a
		/// bare file name has an empty directory part and is written to the current directory.
		/// </summary>
		public void Save(string fileName)
		{
			if (fileName == null)
				throw new NullReferenceException("Config fileName cannot be null");
			XmlSerializer mySerializer = new XmlSerializer(typeof(ConfigFile));

			// create directory if needed:
			string fileDir = Path.GetDirectoryName(fileName);
			if (!string.IsNullOrEmpty(fileDir) && !Directory.Exists(fileDir))
				Directory.CreateDirectory(fileDir);

			using (TextWriter writer = new StreamWriter(fileName, false))
				mySerializer.Serialize(writer, this);
		}

		/// <summary>
		/// XmlSerializer finds this by its ShouldSerialize naming pattern and leaves out the
		/// Switches element when the list is empty.
		/// </summary>
		public bool ShouldSerializeSwitches()
		{
			return Switches.Count() > 0;
		}
	}

	/// <summary>
	/// Serialized as child elements of Properties; null fields are not written.
	/// </summary>
	public class ProjProperties
	{
		public string       Name;
		public string       SetupFileName;
		public string       UpgradeCode;
	}

	/// <summary>
	/// Member names appear after NT in the dotted form and in the Arch XML attribute, so renaming
	/// one changes both formats.
	/// </summary>
	public enum OSArchitecture
	{
		x86, ia64, amd64
	};

	public class OSInfo: IXmlSerializable
	{
		/// <summary>
		/// Managed mirror of the Win32 OSVERSIONINFOEX block; field order and sizes must match the
		/// native layout for GetVersionEx to fill it.
		/// </summary>
		private struct OSVERSIONINFOEX
		{
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
			public short wServicePackMajor;
			public short wServicePackMinor;
			public short wSuiteMask;
			public byte wProductType;
			public byte wReserved;
		}

		/// <summary>
		/// Built on the first GetAllMUPSystems call and then shared by every later caller.
		/// </summary>
		private static List<OSInfo> allMupSystems = null;

		/// <summary>
		/// All fields null, so isSubset returns true for it against any OSInfo.
		/// </summary>
		public static OSInfo AnyOS = new OSInfo("NT");

		/// <summary>
		/// Arch is left null, so the result carries version, product type and suite mask only.
		/// </summary>
		public static OSInfo GetCurrentOSInfo()
		{
			OSInfo osInfo = new OSInfo();
			osInfo.MajorVer = Environment.OSVersion.Version.Major;
			osInfo.MinorVer = Environment.OSVersion.Version.Minor;

			OSVERSIONINFOEX os = new OSVERSIONINFOEX();
			// GetVersionEx reads this size field to know which structure it was given, so it is
			// set before the call.
			os.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
			GetVersionEx(ref os);
			osInfo.ProductType = os.wProductType;
			osInfo.SuiteMask = os.wSuiteMask;

			return osInfo;
		}

		/// <summary>
		/// MUPName names the product type 1 entries as client systems and the product type 3
		/// entries as servers.
		/// </summary>
		public static IEnumerable<OSInfo> GetAllMUPSystems()
		{
			if (allMupSystems == null)
			{
				allMupSystems = new List<OSInfo>();
				allMupSystems.Add(new OSInfo("NTx86.6.1.1"));
				allMupSystems.Add(new OSInfo("NTamd64.6.1.1"));
				allMupSystems.Add(new OSInfo("NTx86.6.2.1"));
				allMupSystems.Add(new OSInfo("NTamd64.6.2.1"));
				allMupSystems.Add(new OSInfo("NTx86.6.3.1"));
				allMupSystems.Add(new OSInfo("NTamd64.6.3.1"));
				allMupSystems.Add(new OSInfo("NTx86.10.0.1"));
				allMupSystems.Add(new OSInfo("NTamd64.10.0.1"));
				allMupSystems.Add(new OSInfo("NTamd64.6.1.3"));
				// 2012 (8)
				allMupSystems.Add(new OSInfo("NTamd64.6.2.3"));
				// 2012 R2 (8.1)
				allMupSystems.Add(new OSInfo("NTamd64.6.3.3"));
	
			}
			return allMupSystems;
		}

		[DllImport("kernel32.dll", EntryPoint = "GetVersionEx")]
		private static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

		/// <summary>
		/// Null in any of these fields acts as a wildcard in isSubset and Contains.
		/// </summary>
		public OSArchitecture? Arch;
		public int? MajorVer;
		public int? MinorVer;
		public int? ProductType;
		public int? SuiteMask;

		public OSInfo() { }

		/// <summary>
		/// Empty parts are skipped, so NTx86..1 sets only MinorVer, and parts after the fifth are
		/// ignored. Product type and suite mask are parsed as hex with an optional 0x prefix; a
		/// non-numeric version part makes int.Parse throw.
		/// </summary>
		public OSInfo(string targetOSString)
		{
			// Expected Format - [NTx86|NTamd64].6.1.2.1.0 - minimum fields must be specified to be valid.
			string[] fields = targetOSString.Split('.');
			int numFields = fields.Length;
			if (numFields == 0)
			{
				throw new ArgumentException("Wrong TargetOSString format or string empty");
			}

			for (int i = 0; i < numFields; i++)
				fields[i] = fields[i].Trim();

			// An empty or unknown first part throws; NTx64 is accepted as amd64 but printed back
			// as NTamd64.
			switch (fields[0])
			{
				case "NTx86":
					Arch = OSArchitecture.x86;
					break;
				case "NTamd64":
				case "NTx64":
					Arch = OSArchitecture.amd64;
					break;
				case "NTia64":
					Arch = OSArchitecture.ia64;
					break;
				case "NT":
					Arch = null;
					break;
				default:
					throw new ArgumentException("Unrecognized architecuter of given OS string");
			}
			if (numFields >= 2 && fields[1].Length > 0)
			{
				MajorVer = int.Parse(fields[1]);
			}
			if (numFields >= 3 && fields[2].Length > 0)
			{
				MinorVer = int.Parse(fields[2]);
			}
			if (numFields >= 4 && fields[3].Length > 0)
			{
				ProductType = System.Convert.ToInt32(fields[3], 16);
			}
			if (numFields >= 5 && fields[4].Length > 0 )
			{
				SuiteMask = System.Convert.ToInt32(fields[4], 16);
			}
		}

		public string MUPName
		{
			get
			{
				string osName = "Unknown";

				// If either version is null the lifted sum is null and no case matches, giving
				// Unknown. Example: 6.1 gives 601, which is Windows7 for product type 1 or null
				// and W2K8R2 otherwise.
				switch (MajorVer * 100 + MinorVer)
				{
					case 501:
						osName = "XP";
						break;
					case 502:
						osName = ProductType == null || ProductType == 1 ? "XP" : "W2K3";
						break;
					case 600:
						osName = ProductType == null || ProductType == 1 ? "Vista" : "W2K8";
						break;
					case 601:
						osName = ProductType == null || ProductType == 1 ? "Windows7" : "W2K8R2";
						break;
					case 602:
						osName = ProductType == null || ProductType == 1 ? "Windows8" : "W2K12";
						break;
					case 603:
						osName = ProductType == null || ProductType == 1 ? "Windows8.1" : "W2K12R2";
						break;
					case 1000:
						osName = ProductType == null || ProductType == 1 ? "Windows10" : "Next";
						break;
				}
				return osName;
			}
		}

		public string MUPArch
		{
			get
			{
				string massInstallerArch = "Unknown";

				switch (Arch)
				{
					case OSArchitecture.x86:
						massInstallerArch = "x86";
						break;
					case OSArchitecture.amd64:
						massInstallerArch = "x64";
						break;
					case OSArchitecture.ia64:
						massInstallerArch = "ia64";
						break;
				}
				return massInstallerArch;
			}
		}

		/// <summary>
		/// Missing leading fields leave empty slots so the output parses back to the same fields:
		/// Arch amd64 with only MinorVer 2 gives NTamd64..2, and ProductType 3 prints as 0x3.
		/// </summary>
		public override string ToString()
		{
			StringBuilder outOS = new StringBuilder();
			int numFields = 0;

			outOS.Append("NT");
			if (Arch != null)
			{
				outOS.Append(Arch.ToString());
			}
			if (MajorVer != null)
			{
				numFields = 1;
				outOS.Append(".").Append(MajorVer);
			}
			if (MinorVer != null)
			{
				for (; numFields < 2; numFields++)
					outOS.Append(".");
				outOS.Append(MinorVer);
			}
			if (ProductType != null)
			{
				for (; numFields < 3; numFields++)
					outOS.Append(".");
				outOS.Append(string.Format("0x{0:x}", ProductType));
			}
			if (SuiteMask != null)
			{
				for (; numFields < 4; numFields++)
					outOS.Append(".");
				outOS.Append(string.Format("0x{0:x}", SuiteMask));
			}
			return outOS.ToString();
		}

		/// <summary>
		/// Example: NTamd64.6.1 with no product type gives Windows7-x64.
		/// </summary>
		public string ToMUPString()
		{
			if (Arch == null || MajorVer == null || MinorVer == null)
				throw new Exception("Not enough details to generate MUP OS name.");
			return MUPName + "-" + MUPArch;
		}

		/// <summary>
		/// Here this is the wider pattern: the result is true when each non-null field here equals
		/// the same field in other. NT.6 is a subset of NTx86.6.1 but not the reverse, because a
		/// null in other never equals a value here.
		/// </summary>
		public bool isSubset(OSInfo other)
		{
			bool result = true;

			// Assume unspecified specified fields as "any", so we are subset of other
			// Anyway, if it was subset-of other, it will also be subset-of anything else
			result = result && (Arch == null || Arch == other.Arch);
			result = result && (MajorVer == null || MajorVer == other.MajorVer);
			result = result && (MinorVer == null || MinorVer == other.MinorVer);
			result = result && (ProductType == null || ProductType == other.ProductType);
			result = result && (SuiteMask == null || SuiteMask == other.SuiteMask);

			return result;
		}

		/// <summary>
		/// Treats this as a minimum requirement: architecture and product type must match when set,
		/// and the version must not exceed the given one. Example: 6.2 against 6.1 fails the minor
		/// check, while 6.1 against 10.0 passes. SuiteMask is not compared, and MinorVer is checked
		/// only when MajorVer is set and equal.
		/// </summary>
		public bool isCompatible(OSInfo fullOSInfo)
		{
			bool compatible = true;

			// parameter needs to be fully specified for comparison to work.
			if (fullOSInfo.Arch == null || fullOSInfo.MajorVer == null || fullOSInfo.MinorVer == null || fullOSInfo.ProductType == null)
			{
				throw new ArgumentException("Provided OSInfo is not complete.");
			}

			if (Arch != null && Arch != fullOSInfo.Arch)
			{
				compatible = false;
			}
			else if (MajorVer != null && MajorVer > fullOSInfo.MajorVer)
			{
				compatible = false;
			}
			else if (MajorVer != null && MajorVer == fullOSInfo.MajorVer && MinorVer != null && MinorVer > fullOSInfo.MinorVer)
			{
				compatible = false;
			}
			else if (ProductType != null && ProductType != fullOSInfo.ProductType)
			{
				compatible = false;
			}
			return compatible;
		}

		/// <summary>
		/// Compares major, minor, arch, product type and suite mask in that order and decides at
		/// the first field that differs. A set field beats a null one, a higher version beats a
		/// lower one, and two set discrete values tie even if they differ. A tie on every field
		/// gives false. Example: NTx86.6.1 against NT.6.1 ties on versions and wins on Arch.
		/// </summary>
		public bool isMoreSpecific(OSInfo other)
		{
			bool thisIsSpecific = false;
			bool dominantCheckPending = true;

			int majorVerResult = compareVersion(MajorVer, other.MajorVer);
			// minorVerResult is only used when the major versions tie.
			int minorVerResult = compareVersion(MinorVer, other.MinorVer);

			if (majorVerResult == 1)
			{
				thisIsSpecific = true;
				dominantCheckPending = false;
			}
			else if (majorVerResult == 0)
			{
				if (minorVerResult == 1)
				{
					thisIsSpecific = true;
					dominantCheckPending = false;
				}
				else if (minorVerResult == 0)
				{
					thisIsSpecific = false;
					dominantCheckPending = true;
				}
				else
				{
					thisIsSpecific = false;
					dominantCheckPending = false;
				}
			}
			else if (majorVerResult == -1)
			{
				thisIsSpecific = false;
				dominantCheckPending = false;
			}

			// Arch is only consulted while every earlier field has tied.
			if (dominantCheckPending && compareDiscreteValues(Arch, other.Arch) == 1)
			{
				thisIsSpecific = true;
				dominantCheckPending = false;
			}
			else if (dominantCheckPending && compareDiscreteValues(Arch, other.Arch) == 0)
			{
				thisIsSpecific = false;
				dominantCheckPending = true;
			}
			else if (dominantCheckPending)
			{
				thisIsSpecific = false;
				dominantCheckPending = false;
			}

			if (dominantCheckPending && compareDiscreteValues(ProductType, other.ProductType) == 1)
			{
				thisIsSpecific = true;
				dominantCheckPending = false;
			}
			else if (dominantCheckPending && compareDiscreteValues(ProductType, other.ProductType) == 0)
			{
				thisIsSpecific = false;
				dominantCheckPending = true;
			}
			else if (dominantCheckPending)
			{
				thisIsSpecific = false;
				dominantCheckPending = false;
			}

			if (dominantCheckPending && compareDiscreteValues(SuiteMask, other.SuiteMask) == 1)
			{
				thisIsSpecific = true;
				dominantCheckPending = false;
			}
			else if (dominantCheckPending && compareDiscreteValues(SuiteMask, other.SuiteMask) == 0)
			{
				thisIsSpecific = false;
				dominantCheckPending = true;
			}
			else if (dominantCheckPending)
			{
				thisIsSpecific = false;
				dominantCheckPending = false;
			}
			return thisIsSpecific;
		}

		#region OSInfo Equality Comparison

		public override bool Equals(Object obj)
		{
			if (obj is OSInfo)
			{
				OSInfo o = (OSInfo)obj;
				return ((Arch == o.Arch) && (MajorVer == o.MajorVer) && (MinorVer == o.MinorVer) &&
						(ProductType == o.ProductType) && (SuiteMask == o.SuiteMask));
			}
			return false;
		}

		/// <summary>
		/// Uses only major, minor and product type, so objects that are equal under Equals also
		/// share a hash. Example: 6.1 with product type 1 gives ((6 &lt;&lt; 8) + 1) &lt;&lt; 8,
		/// plus 1, which is 393473.
		/// </summary>
		public override int GetHashCode()
		{
			int hashCode = (MajorVer != null ? (int)MajorVer : 0) << 8;
			hashCode = (hashCode + (MinorVer != null ? (int)MinorVer : 0)) << 8;
			hashCode += (ProductType != null ? (int)ProductType : 0);
			return hashCode;
		}

		public static bool operator ==(OSInfo lhs, OSInfo rhs)
		{
			// The object casts make these plain reference checks instead of recursive calls into
			// this operator.
			if (((object)lhs) == null)
				return (object)rhs == null; // true if both are null, false if rhs is not null
			// lhs is not null so we can call Equals, which handles rhs == null
			return lhs.Equals(rhs);
		}
		public static bool operator !=(OSInfo lhs, OSInfo rhs)
		{
			if (((object)lhs) == null)
				return (object)rhs != null;  // false if both are null, true if rhs is not null
			// lhs is not null so we can call Equals, which handles rhs == null
			return !lhs.Equals(rhs);
		}

		#endregion

		/// <summary>
		/// Returns 1 when v1 is set and v2 is null or smaller, -1 in the mirrored cases, and 0 when
		/// both match or both are null.
		/// </summary>
		private int compareVersion(int? v1, int? v2)
		{
			if (v1 != null)
			{
				if (v2 != null)
				{
					if(v1 > v2)
					{
						return 1;
					}
					if(v1 < v2)
					{
						return -1;
					}
					return 0;
				}
				else
				{
					return 1;
				}
			}
			else if (v2 != null)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Looks only at whether each value is set, never at the values themselves.
		/// </summary>
		private int compareDiscreteValues<T>(T v1, T v2)
		{
			if (v1 != null && v2 == null)
			{
				return 1;
			}
			if (v1 == null && v2 != null)
			{
				return -1;
			}
			return 0;
		}

		#region IXmlSerializerable Members

		System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the attributes written by WriteXml, all in decimal, unlike the hex product type
		/// and suite mask of the dotted form; Arch is matched case-insensitively. MoveToContent
		/// puts the reader on the element so its attributes can be looked up.
		/// </summary>
		void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
		{
			reader.MoveToContent();
			if (reader["Arch"] != null)
			{
				Arch = (OSArchitecture)Enum.Parse(typeof(OSArchitecture), reader["Arch"], true);
			}
			if (reader["MajorVer"] != null)
			{
				MajorVer = int.Parse(reader["MajorVer"]);
			}
			if (reader["MinorVer"] != null)
			{
				MinorVer = int.Parse(reader["MinorVer"]);
			}
			if (reader["ProductType"] != null)
			{
				ProductType = int.Parse(reader["ProductType"]);
			}
			if (reader["SuiteMask"] != null)
			{
				SuiteMask = int.Parse(reader["SuiteMask"]);
			}
			// Advances the reader to the next node.
			reader.ReadStartElement();
		}

		/// <summary>
		/// Writes only the set fields as attributes inside the element the serializer opens, so an
		/// absent attribute reads back as null.
		/// </summary>
		void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
		{
			if (Arch != null)
			{
				writer.WriteAttributeString("Arch", Arch.Value.ToString());
			}
			if (MajorVer != null)
			{
				writer.WriteAttributeString("MajorVer", MajorVer.Value.ToString());
			}
			if (MinorVer != null)
			{
				writer.WriteAttributeString("MinorVer", MinorVer.Value.ToString());
			}
			if (ProductType != null)
			{
				writer.WriteAttributeString("ProductType", ProductType.Value.ToString());
			}
			if (SuiteMask != null)
			{
				writer.WriteAttributeString("SuiteMask", SuiteMask.Value.ToString());
			}
		}

		#endregion 
	}
}
