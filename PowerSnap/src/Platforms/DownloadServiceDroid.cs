using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using PowerSnap.Interfaces;

namespace PowerSnap.Platforms
{
    public class DownloadServiceDroid : IDownloadService
    {
        /// <summary>
        /// Downloads the document.
        /// </summary>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="documentUrl">The document URL.</param>
        /// <returns>Task&lt;System.String&gt;.</returns>
        public async Task<string> DownloadDocument(string documentName, string documentUrl)
        {
            var localPath = string.Empty;
            try
            {
                var httpClient = new HttpClient();
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Documents/";
                var documentFileName = documentName + ".pdf";
                localPath = Path.Combine(documentsPath, documentFileName);
                var url = new Uri(documentUrl);
                var bytes = await httpClient.GetByteArrayAsync(url);
                if(!Directory.Exists(documentsPath))
                {
                    Directory.CreateDirectory(documentsPath);
                }
                File.WriteAllBytes(localPath, bytes);
            }
            catch
            {
                localPath = string.Empty;
            }
            return localPath;
        }

        /// <summary>
        /// Opens the document.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="documentName">Name of the document.</param>
        /// <returns>Task.</returns>
        public async Task OpenDocument(string filePath, string documentName)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    await Launcher.OpenAsync(new OpenFileRequest
                    {
                        File = new ReadOnlyFile(filePath),
                        Title = documentName
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the document.
        /// </summary>
        public void ClearDocument()
        {
            try
            {
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Documents/";
                if(Directory.Exists(documentsPath))
                {
                    var files = Directory.EnumerateFiles(documentsPath);
                    foreach (var file in files)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch 
            {
            }
        }
    }
}
