// Stand-in for DTF's cabinet library (Microsoft.Deployment.Compression.Cab):
// CabInfo.Unpack hands on to Debian's cabextract.
using System;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace Microsoft.Deployment.Compression
{
    public class ArchiveProgressEventArgs : EventArgs
    {
        public ArchiveProgressEventArgs(string currentFileName) { CurrentFileName = currentFileName; }

        public string CurrentFileName { get; private set; }
    }
}

namespace Microsoft.Deployment.Compression.Cab
{
    public class CabInfo
    {
        readonly string mPath;

        public CabInfo(string path) { mPath = path; }

        /// <summary>Extracts every file of the cabinet into a folder, reporting each one.</summary>
        public void Unpack(string destDirectory, EventHandler<ArchiveProgressEventArgs> progressHandler)
        {
            Directory.CreateDirectory(destDirectory);
            var before = Directory.GetFiles(destDirectory, "*", SearchOption.AllDirectories);
            Msitools.Run("cabextract", "-q", "-d", destDirectory, mPath);
            // Only files that were not in the folder before are reported, once each after
            // extraction has ended. DTF's CabInfo raises progress events while it unpacks.
            if (progressHandler != null)
                foreach (var file in Directory.GetFiles(destDirectory, "*", SearchOption.AllDirectories).Except(before))
                    progressHandler(this, new ArchiveProgressEventArgs(file));
        }
    }
}
