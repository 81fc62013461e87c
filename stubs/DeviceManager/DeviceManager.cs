// Stand-in for Windows' device manager (SetupAPI) behind Intel.Tools.DeviceManager:
// the devices are kept in an XML device file that the DEVICEMANAGER_DEVICES environment
// variable names; installing a driver and setting a description write that file back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Intel.Tools.DeviceManager
{
    public class Device
    {
        /// <summary>Set by Windows when a device has no working driver (yellow bang).</summary>
        public const int CONFIGFLAG_REINSTALL = 0x20;
        public const int CONFIGFLAG_FAILEDINSTALL = 0x40;

        string mDescription;

        [XmlElement("HardwareID")]
        public List<string> HardwareIDs = new List<string>();
        [XmlAttribute] public string FriendlyName;
        [XmlAttribute] public string Provider;
        [XmlAttribute] public string Driver;
        [XmlAttribute] public string InfPath;
        [XmlAttribute] public string PackageInfoName;
        [XmlAttribute] public int ConfigFlags;

        [XmlIgnore]
        internal DeviceList List;

        [XmlAttribute]
        public string Description
        {
            get { return mDescription; }
            set
            {
                mDescription = value;
                if (List != null)
                    List.Save();
            }
        }

        public bool IsYellowBangPresent
        {
            get { return (ConfigFlags & (CONFIGFLAG_REINSTALL | CONFIGFLAG_FAILEDINSTALL)) != 0; }
        }

        public bool HasValidInfPath
        {
            get { return !string.IsNullOrWhiteSpace(InfPath) && InfPath.EndsWith(".inf", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>The device's first hardware ID, bus, vendor and device only.</summary>
        public string SimpleHardwareID
        {
            get { return HardwareIDs.Count == 0 ? string.Empty : HardwareID.Parse(HardwareIDs[0]).Simple; }
        }

        public bool MatchesHardwareID(string hardwareID)
        {
            return HardwareIDs.Any(id => string.Equals(id, hardwareID, StringComparison.OrdinalIgnoreCase));
        }

        public bool MatchesHardwareID(HardwareID hardwareID)
        {
            return MatchesHardwareID(hardwareID.ToString());
        }

        /// <summary>Reads the present devices.</summary>
        public static DeviceList GetList()
        {
            return DeviceList.Load(Environment.GetEnvironmentVariable("DEVICEMANAGER_DEVICES"));
        }
    }

    public class DeviceList : List<Device>, IDisposable
    {
        static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<Device>), new XmlRootAttribute("Devices"));
        string mFile;
        bool mLoading;

        internal static DeviceList Load(string file)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new FileNotFoundException("Device file not found (DEVICEMANAGER_DEVICES): " + file);
            var list = new DeviceList { mFile = file, mLoading = true };
            using (var reader = File.OpenText(file))
                list.AddRange((List<Device>)Serializer.Deserialize(reader));
            list.ForEach(d => d.List = list);
            list.mLoading = false;
            return list;
        }

        internal void Save()
        {
            if (mLoading || mFile == null)
                return;
            using (var writer = File.CreateText(mFile))
                Serializer.Serialize(writer, new List<Device>(this));
        }

        public void Dispose() { }
    }

    public class HardwareID
    {
        static readonly Regex Pattern = new Regex(@"^(\w+)\\VEN_([0-9A-F]{4})&DEV_([0-9A-F]{4})((?:&\w+_[0-9A-F]+)*)$", RegexOptions.IgnoreCase);
        readonly string mID;

        HardwareID(string id, string simple) { mID = id; Simple = simple; }

        /// <summary>Bus, vendor and device, such as PCI\VEN_8086&amp;DEV_A102.</summary>
        public string Simple { get; private set; }

        public static HardwareID Parse(string hardwareID)
        {
            var match = Pattern.Match(Regex.Replace(hardwareID ?? string.Empty, @"\s", ""));
            if (!match.Success)
                throw new FormatException("Not a hardware ID: " + hardwareID);
            return new HardwareID(match.Value.ToUpperInvariant(),
                string.Format(@"{0}\VEN_{1}&DEV_{2}", match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value).ToUpperInvariant());
        }

        public override string ToString() { return mID; }
    }

    public static class InfInfo
    {
        /// <summary>Maps each INF file to the hardware IDs of its model sections.</summary>
        public static Dictionary<string, List<string>> GetHardwareIDMap(IEnumerable<string> infFiles)
        {
            return infFiles.ToDictionary(inf => inf, inf => ReadModels(inf).Select(m => m.Value).Distinct(StringComparer.OrdinalIgnoreCase).ToList());
        }

        /// <summary>The model lines of an INF: device description and hardware ID.</summary>
        internal static List<KeyValuePair<string, string>> ReadModels(string inf)
        {
            var sections = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            List<string> current = null;
            foreach (var raw in File.ReadAllLines(inf))
            {
                // This stub cuts a line at its first semicolon even inside a quoted string,
                // whereas a semicolon within quotes in an INF is not a comment.
                var line = Regex.Replace(raw, @";.*$", "").Trim();
                var header = Regex.Match(line, @"^\[(.+)\]$");
                if (header.Success)
                    sections[header.Groups[1].Value.Trim()] = current = new List<string>();
                else if (line.Length > 0 && current != null)
                    current.Add(line);
            }
            Func<string, List<string>> section = name => sections.ContainsKey(name) ? sections[name] : new List<string>();
            var strings = section("Strings").Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim().Trim('"'), StringComparer.OrdinalIgnoreCase);
            Func<string, string> resolve = s => Regex.Replace(s.Trim(), @"%(\w+)%", m => strings.ContainsKey(m.Groups[1].Value) ? strings[m.Groups[1].Value] : m.Value);
            var models = new List<KeyValuePair<string, string>>();
            foreach (var manufacturer in section("Manufacturer").Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
            {
                var parts = manufacturer[1].Split(',').Select(p => p.Trim()).ToArray();
                // This stub reads the undecorated models section and every decorated one, whatever
                // the platform, whereas Windows uses the section whose decoration best matches the
                // running platform.
                var names = new[] { parts[0] }.Concat(parts.Skip(1).Select(d => parts[0] + "." + d));
                foreach (var line in names.SelectMany(section).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
                    foreach (var id in line[1].Split(',').Skip(1).Select(i => i.Trim()).Where(i => i.Length > 0))
                        models.Add(new KeyValuePair<string, string>(resolve(line[0]), id));
            }
            return models;
        }
    }

    public static class Driver
    {
        /// <summary>Installs an INF on every present device that one of its hardware IDs matches.</summary>
        public static void Install(string infPath, out bool rebootRequired, out string destinationInfPath)
        {
            Bind(InfInfo.ReadModels(infPath), infPath, out rebootRequired, out destinationInfPath);
        }

        /// <summary>Installs an INF on the present devices that match the hardware ID.</summary>
        public static void Install(string hardwareID, string infPath, out bool rebootRequired, out string destinationInfPath)
        {
            var models = InfInfo.ReadModels(infPath).Where(m => string.Equals(m.Value, hardwareID, StringComparison.OrdinalIgnoreCase)).ToList();
            if (models.Count == 0)
                throw new ArgumentException("The INF does not name the hardware ID: " + hardwareID);
            Bind(models, infPath, out rebootRequired, out destinationInfPath);
        }

        static void Bind(List<KeyValuePair<string, string>> models, string infPath, out bool rebootRequired, out string destinationInfPath)
        {
            // This stub never asks for a restart and returns the full path of the source INF as
            // the destination, whereas Windows copies an installed INF into its driver store under
            // a published oemNN.inf name and can report that a restart is needed.
            rebootRequired = false;
            destinationInfPath = Path.GetFullPath(infPath);
            using (var devices = Device.GetList())
            {
                foreach (var model in models)
                    foreach (var device in devices.Where(d => d.MatchesHardwareID(model.Value)))
                    {
                        device.InfPath = destinationInfPath;
                        device.Driver = Path.GetFileNameWithoutExtension(infPath);
                        device.ConfigFlags &= ~(Device.CONFIGFLAG_REINSTALL | Device.CONFIGFLAG_FAILEDINSTALL);
                        // setting the description writes the device file back
                        device.Description = model.Key;
                    }
            }
        }
    }
}
