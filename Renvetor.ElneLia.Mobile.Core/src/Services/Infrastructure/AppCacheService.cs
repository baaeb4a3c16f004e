using System.Text.Json;
using Renvetor.ElneLia.Mobile.Core.Enums;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Infrastructure
{
    /// <summary>
    /// Keeps the ClientState in memory and saves it as JSON in the app's data folder; the sign-in tokens
    /// (AuthInfo) also go to secure storage, and single values are kept by AppProperty key beside the state.
    /// </summary>
    public class AppCacheService : IAppCacheService<ClientState>
    {
        private const string AuthInfoKey = nameof(ClientState.AuthInfo);

        private readonly SemaphoreSlim _fileLock = new SemaphoreSlim(1, 1);
        private readonly string _stateFileName;
        private readonly string _propertiesFileName;

        /// <param name="cacheFileName">Name of the state's file in the app's data folder (the app's AppCacheFileName).</param>
        public AppCacheService(string cacheFileName = "ClientState.appcache")
        {
            _stateFileName = cacheFileName;
            _propertiesFileName = cacheFileName + ".properties";
        }

        public ClientState State { get; private set; } = new ClientState();

        public async Task Save()
        {
            await WriteFileAsync(_stateFileName, JsonSerializer.Serialize(State)).ConfigureAwait(false);
        }

        public async Task Save<T>(AppProperty key, T value) where T : class
        {
            var properties = await ReadPropertiesAsync().ConfigureAwait(false);
            properties[key.ToString()] = value as string ?? JsonSerializer.Serialize(value);
            await WriteFileAsync(_propertiesFileName, JsonSerializer.Serialize(properties)).ConfigureAwait(false);
        }

        public async Task<string> GetValue(AppProperty key)
        {
            var properties = await ReadPropertiesAsync().ConfigureAwait(false);
            return properties.TryGetValue(key.ToString(), out var value) ? value : null;
        }

        public async Task SaveToSecureStorage()
        {
            await SecureStorage.Default.SetAsync(AuthInfoKey, JsonSerializer.Serialize(State.AuthInfo)).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the saved state, and the tokens from secure storage when the saved state has none;
        /// false when nothing was saved yet.
        /// </summary>
        public async Task<bool> Restore()
        {
            string json = await ReadFileAsync(_stateFileName).ConfigureAwait(false);
            if (json == null)
            {
                return false;
            }
            State = JsonSerializer.Deserialize<ClientState>(json) ?? new ClientState();
            if (State.AuthInfo == null)
            {
                string authInfo = await SecureStorage.Default.GetAsync(AuthInfoKey).ConfigureAwait(false);
                State.AuthInfo = string.IsNullOrEmpty(authInfo) ? null : JsonSerializer.Deserialize<AuthInfo>(authInfo);
            }
            return true;
        }

        private async Task<Dictionary<string, string>> ReadPropertiesAsync()
        {
            string json = await ReadFileAsync(_propertiesFileName).ConfigureAwait(false);
            return json == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(json);
        }

        private async Task<string> ReadFileAsync(string fileName)
        {
            string path = Path.Combine(FileSystem.Current.AppDataDirectory, fileName);
            await _fileLock.WaitAsync().ConfigureAwait(false);
            try
            {
                return File.Exists(path) ? await File.ReadAllTextAsync(path).ConfigureAwait(false) : null;
            }
            finally
            {
                _fileLock.Release();
            }
        }

        private async Task WriteFileAsync(string fileName, string json)
        {
            string folder = FileSystem.Current.AppDataDirectory;
            await _fileLock.WaitAsync().ConfigureAwait(false);
            try
            {
                Directory.CreateDirectory(folder);
                await File.WriteAllTextAsync(Path.Combine(folder, fileName), json).ConfigureAwait(false);
            }
            finally
            {
                _fileLock.Release();
            }
        }
    }
}
