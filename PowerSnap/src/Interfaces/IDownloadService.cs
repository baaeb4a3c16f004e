namespace PowerSnap.Interfaces
{
    /// <summary>
    /// Downloads a file document to the device and opens it (Platforms/DownloadServiceDroid).
    /// </summary>
    public interface IDownloadService
    {
        Task<string> DownloadDocument(string documentName, string documentUrl);

        Task OpenDocument(string filePath, string documentName);

        void ClearDocument();
    }
}
