// Stand-in for PSI, the storage driver interface that the console's view models read and act
// through. The storage system (controllers with their disks and volumes) is kept in a storage
// description file: the one the PSI_STORAGE_DESCRIPTION environment variable names, else
// StorageDescription.xml beside this assembly. Creating a volume and unlocking a disk change it
// and write it back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace PSI
{
    public class PsiDisk
    {
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string Model { get; set; }
        [XmlAttribute] public string Type { get; set; } = "SATA";
        [XmlAttribute] public long SizeMB { get; set; }
        [XmlAttribute] public bool Locked { get; set; }
        [XmlAttribute] public string Password { get; set; }
        /// <summary>The volume the disk belongs to; none when it is free.</summary>
        [XmlAttribute] public string Volume { get; set; }

        public bool IsFree => string.IsNullOrEmpty(Volume) && !Locked;
    }

    public class PsiVolume
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string RaidLevel { get; set; }
        [XmlAttribute] public long SizeMB { get; set; }
        [XmlAttribute] public int StripSizeKB { get; set; }
        [XmlElement("Disk")] public List<string> Disks { get; set; } = new List<string>();
    }

    public class PsiController
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlElement("Disk")] public List<PsiDisk> Disks { get; set; } = new List<PsiDisk>();
        [XmlElement("Volume")] public List<PsiVolume> Volumes { get; set; } = new List<PsiVolume>();
    }

    [XmlRoot("Storage")]
    public class PsiStorage
    {
        [XmlElement("Controller")] public List<PsiController> Controllers = new List<PsiController>();
    }

    public static class PsiSystemDataModel
    {
        static readonly XmlSerializer Serializer = new XmlSerializer(typeof(PsiStorage));
        static PsiStorage mStorage;

        public static string DescriptionFile
        {
            get
            {
                return Environment.GetEnvironmentVariable("PSI_STORAGE_DESCRIPTION")
                    ?? Path.Combine(Path.GetDirectoryName(typeof(PsiSystemDataModel).Assembly.Location), "StorageDescription.xml");
            }
        }

        public static List<PsiController> Controllers
        {
            get
            {
                if (mStorage == null)
                    ForceDataRefresh();
                return mStorage.Controllers;
            }
        }

        /// <summary>Reads the storage system again.</summary>
        public static void ForceDataRefresh()
        {
            using (var reader = File.OpenText(DescriptionFile))
                mStorage = (PsiStorage)Serializer.Deserialize(reader);
        }

        static void Write()
        {
            using (var writer = File.CreateText(DescriptionFile))
                Serializer.Serialize(writer, mStorage);
        }

        /// <summary>
        /// Creates a volume on free disks of one controller, using that percentage of the space
        /// the RAID level makes of them.
        /// </summary>
        public static PsiVolume CreateVolume(string controller, string name, string raidLevel, IList<string> diskIds, int percent, int stripSizeKB)
        {
            var owner = Controllers.FirstOrDefault(c => c.Name == controller)
                ?? throw new ArgumentException("No such controller: " + controller);
            var disks = diskIds.Select(id => owner.Disks.FirstOrDefault(d => d.Id == id && d.IsFree)).ToList();
            if (disks.Any(d => d == null))
                throw new InvalidOperationException("A disk is not free: " + string.Join(", ", diskIds));
            if (string.IsNullOrWhiteSpace(name) || owner.Volumes.Any(v => v.Name == name))
                throw new ArgumentException("The volume name is empty or taken: " + name);
            if (percent < 1 || percent > 100)
                throw new ArgumentOutOfRangeException(nameof(percent));
            var volume = new PsiVolume
            {
                Name = name,
                RaidLevel = raidLevel,
                StripSizeKB = stripSizeKB,
                SizeMB = Capacity(raidLevel, disks.Select(d => d.SizeMB).ToList()) * percent / 100,
                Disks = diskIds.ToList(),
            };
            disks.ForEach(d => d.Volume = name);
            owner.Volumes.Add(volume);
            Write();
            return volume;
        }

        /// <summary>The space a RAID level makes of disks of these sizes, in MB.</summary>
        public static long Capacity(string raidLevel, IList<long> diskSizesMB)
        {
            long smallest = diskSizesMB.Min();
            switch (raidLevel)
            {
                case "RAID0": return smallest * diskSizesMB.Count;
                case "RAID1":
                case "Recovery": return smallest;
                case "RAID5": return smallest * (diskSizesMB.Count - 1);
                case "RAID10": return smallest * diskSizesMB.Count / 2;
                default: throw new ArgumentException("Unknown RAID level: " + raidLevel);
            }
        }

        /// <summary>Unlocks a locked disk with its password; false when the password is wrong.</summary>
        public static bool UnlockDisk(string diskId, string password)
        {
            var disk = Controllers.SelectMany(c => c.Disks).FirstOrDefault(d => d.Id == diskId && d.Locked)
                ?? throw new ArgumentException("No locked disk: " + diskId);
            if (disk.Password != password)
                return false;
            disk.Locked = false;
            Write();
            return true;
        }
    }
}
