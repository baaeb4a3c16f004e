/*
 * Receives an image stream and an action string through Shell query parameters, and sends an
 * edited image back to the previous page. CropSelectedImage copies the incoming stream into
 * memory. It exposes the bytes both as an ImageSource and as a base64 string, then navigates up
 * one level with a parameter dictionary built from those two values. CancelButtonTapped goes back
 * without passing anything. ApplyQueryAttributes fills ImageFile and PhotoAction from the
 * navigation query and empties the query once it has been read.
 */
using Microsoft.Maui.Controls;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using SkiaSharp;

namespace PowerSnap.ViewModels
{
    /// <summary>
    /// Each attribute maps a query key onto the property of the same name, matching the keys that
    /// ApplyQueryAttributes reads by nameof.
    /// </summary>
    [QueryProperty("ImageFile", "ImageFile")]
    [QueryProperty("PhotoAction", "PhotoAction")]
    public class ProfilePhotoEditPageViewModel : ViewModelBase, IQueryAttributable
    {
        private Stream _imageFile;
        private string _photoAction;
        private ImageSource _croppedImage;
        private string _base64EncodedImageString;

        public Stream ImageFile
        {
            get { return _imageFile; }
            set
            {
                // Stream does not override Equals, so this is a reference check: PropertyChanged
                // fires only when a different stream object is assigned.
                if (Equals(_imageFile, value))
                    return;

                _imageFile = value;
                RaisePropertyChanged();
            }
        }
        public string PhotoAction
        {
            get { return _photoAction; }
            set
            {
                // Ordinal comparison means values that differ only in case or culture still count
                // as a change.
                if (string.Equals(_photoAction, value, StringComparison.Ordinal))
                    return;

                _photoAction = value;
                RaisePropertyChanged();
            }
        }
        public ImageSource CroppedImage
        {
            get => _croppedImage;
            set
            {
                if (Equals(_croppedImage, value))
                    return;

                _croppedImage = value;
                RaisePropertyChanged();
            }
        }
        public string Base64EncodedImageString
        {
            get => _base64EncodedImageString;
            set
            {
                if (string.Equals(_base64EncodedImageString, value, StringComparison.Ordinal))
                    return;

                _base64EncodedImageString = value;
                RaisePropertyChanged();
            }
        }

        private CustomDelegateTimerCommand _cancelButtonTappedCommand;
        public CustomDelegateTimerCommand CancelButtonTappedCommand
        {
            get => _cancelButtonTappedCommand;
            set
            {
                if (Equals(_cancelButtonTappedCommand, value))
                    return;

                _cancelButtonTappedCommand = value;
                RaisePropertyChanged();
            }
        }
        private SKData _image;
        public SKData Image
        {
            get => _image;
            set
            {
                if (Equals(_image, value))
                    return;

                _image = value;
                RaisePropertyChanged();
            }
        }
        public ProfilePhotoEditPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
        {
            // The cancel command is always executable, because its predicate returns true
            // unconditionally.
            CancelButtonTappedCommand = new CustomDelegateTimerCommand(CancelButtonTapped, () => true);
        }

        public async Task CancelButtonTapped()
        {
            // Navigation is dispatched to the main thread, so the command can be invoked from any
            // thread.
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await AppNavigationService.GoBackAsync(true);
            });
        }

        public async Task CropSelectedImage(Stream stream)
        {
            try
            {
                // When the stream is null, no copy is made, but navigation still happens with
                // whatever CroppedImage and Base64EncodedImageString already hold (both null on a
                // fresh instance).
                if (stream != null)
                {
                    // The stream is copied in 16 KB chunks until Read returns 0. For example, a 40
                    // KB image is read as 16, 16 and 8 KB, and then a final read of 0 ends the
                    // loop.
                    byte[] buffer = new byte[16 * 1024];
                    using (MemoryStream ms = new MemoryStream())
                    {
                        int read;
                        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, read);
                        }
                        // The factory builds a new MemoryStream from a fresh copy of the bytes
                        // each time the image is loaded. The source therefore stays readable after
                        // ms is disposed at the end of the using block, and it can be loaded more
                        // than once.
                        CroppedImage = ImageSource.FromStream(() => new MemoryStream(ms.ToArray()));
                        Base64EncodedImageString = Convert.ToBase64String(ms.ToArray());

                    }
                }

                // The same image and string are sent under both the profile keys and the company
                // keys, with flags marking both as available and not deleted.
                var navigationParameter = new Dictionary<string, object>
                {
                    ["Image"] = CroppedImage,
                    ["ImageVisibility"] = true,
                    ["Base64ImageString"] = Base64EncodedImageString,
                    ["IsChangeImageTapped"] = true,
                    ["CompanyImage"] = CroppedImage,
                    ["Base64CompanyImageString"] = Base64EncodedImageString,
                    ["CompanyImageVisibility"] = true,
                    ["IsProfileLogoDeleted"] = false,
                    ["IsProfileLogoAvailable"] = true,
                    ["IsCompanyLogoDeleted"] = false,
                    ["IsCompanyLogoAvailable"] = true,

                };
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    // The ".." route pops one level and hands navigationParameter to the page
                    // being returned to.
                    await AppNavigationService.NavigateToAsync("..", navigationParameter, true);
                });
            }
            catch (Exception ex)
            {
                // Any failure while copying or navigating is logged and swallowed, so the page
                // stays where it is.
                AppLogger.LogException(ex);
            }
        }
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // A null or empty query is ignored. Otherwise both keys are read by indexer and cast,
            // so each must be present with a Stream and a string value.
            if (query != null && query.Count > 0)
            {
                ImageFile = (Stream)query[nameof(ImageFile)];
                PhotoAction = (string)query[nameof(PhotoAction)];
                // Clearing the dictionary means a later call with the same instance finds Count 0
                // and leaves both properties unchanged.
                query.Clear();
            }
        }
    }
}
