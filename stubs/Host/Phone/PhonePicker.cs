// Phone stand-in host: the phone's gallery, camera and file picker. They hand back a PNG photo or a PDF
// document that the phone keeps in its "Pictures" folder.
using System.Text;
using Microsoft.Maui.Media;
using SkiaSharp;

namespace PowerSnap.Host
{
    public class PhonePicker : IMediaPicker, IFilePicker
    {
        private readonly string _folder;

        public PhonePicker(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
            // A 1200 x 600 pixel PNG, larger than the app keeps, and a one-page PDF.
            using (var photo = new SKBitmap(1200, 600))
            {
                photo.Erase(SKColors.SteelBlue);
                File.WriteAllBytes(Photo, SKImage.FromBitmap(photo).Encode().ToArray());
            }
            File.WriteAllText(Document, "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n", Encoding.ASCII);
        }

        public bool IsCaptureSupported => true;

        private string Photo => Path.Combine(_folder, "photo.png");

        private string Document => Path.Combine(_folder, "contract.pdf");

        public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            return Picked("gallery", Photo, "image/png");
        }

        public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null)
        {
            return new List<FileResult> { await PickPhotoAsync(options) };
        }

        public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            return Picked("camera", Photo, "image/png");
        }

        public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null)
        {
            return Task.FromResult<FileResult>(null);
        }

        public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null)
        {
            return Task.FromResult(new List<FileResult>());
        }

        public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null)
        {
            return Task.FromResult<FileResult>(null);
        }

        public Task<FileResult> PickAsync(PickOptions options = null)
        {
            var types = options?.FileTypes?.Value ?? Enumerable.Empty<string>();
            return types.Any(t => t.Contains("pdf", StringComparison.OrdinalIgnoreCase))
                ? Picked("files", Document, "application/pdf")
                : Picked("files", Photo, "image/png");
        }

        public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            return new[] { await PickAsync(options) };
        }

        private static Task<FileResult> Picked(string source, string path, string contentType)
        {
            Phone.Print($"{source}: picked {Path.GetFileName(path)}");
            return Task.FromResult(new FileResult(path, contentType));
        }
    }
}
