// Phone stand-in host: the app's data and cache folders, under the phone's folder.
namespace PowerSnap.Host
{
    public class PhoneFileSystem : IFileSystem
    {
        private readonly string _root;

        public PhoneFileSystem(string root)
        {
            _root = root;
            Directory.CreateDirectory(AppDataDirectory);
            Directory.CreateDirectory(CacheDirectory);
        }

        public string AppDataDirectory => Path.Combine(_root, "files");

        public string CacheDirectory => Path.Combine(_root, "cache");

        public Task<Stream> OpenAppPackageFileAsync(string filename)
        {
            return Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
        }

        public Task<bool> AppPackageFileExistsAsync(string filename)
        {
            return Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
        }
    }
}
