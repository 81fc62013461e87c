// Stand-in for the UWP Windows.Storage API, with the members that the tray's WriteTaskFile calls:
// the app's local cache folder is a folder under the user's local application data.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage.Streams
{
    public enum UnicodeEncoding { Utf8, Utf16LE }
}

namespace Windows.Storage
{
    public enum CreationCollisionOption { ReplaceExisting }

    public sealed class ApplicationData
    {
        static readonly ApplicationData mCurrent = new ApplicationData();

        public static ApplicationData Current { get { return mCurrent; } }

        public StorageFolder LocalCacheFolder
        {
            get { return new StorageFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Packages", "IAStorIcon", "LocalCache")); }
        }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }

        public string Path { get; private set; }

        /// <summary>
        /// Runs synchronously and ignores options, always emptying an existing file; UWP returns an
        /// IAsyncOperation, not a Task.
        /// </summary>
        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            Directory.CreateDirectory(Path);
            var file = System.IO.Path.Combine(Path, desiredName);
            File.WriteAllText(file, string.Empty);
            return Task.FromResult(new StorageFile(file));
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path) { Path = path; }

        public string Path { get; private set; }
    }

    public static class FileIO
    {
        public static Task WriteTextAsync(StorageFile file, string contents, Streams.UnicodeEncoding encoding)
        {
            File.WriteAllText(file.Path, contents, encoding == Streams.UnicodeEncoding.Utf16LE ? System.Text.Encoding.Unicode : new System.Text.UTF8Encoding(false));
            return Task.FromResult(0);
        }
    }
}
