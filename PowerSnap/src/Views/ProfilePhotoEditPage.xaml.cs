/*
 * Shows the view model's image in a photo cropper and passes the cropped result back as an encoded
 * image stream. OnNavigatedTo reads the image from the binding context and adds the cropper to
 * canvasViewHost. The crop button needs that to have run first, or it does nothing. On iOS,
 * leaving the page with a short navigation stack also navigates back one level.
 */
using PowerSnap.Extensions;
using PowerSnap.ViewModels;
using SkiaSharp;
using System;
using System.Linq;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using PowerSnap.Controls;
using PhotoCropperCanvasView = PowerSnap.Controls.PhotoCropperCanvasView;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using PowerSnap.Infrastructure;

namespace PowerSnap.Views
{
    public partial class ProfilePhotoEditPage : BaseContentPage
    {
        /// <summary>
        /// Stops a second crop from starting while one is still awaiting the view model. It is
        /// cleared in finally, even when the crop fails.
        /// </summary>
        private bool _isExecuting = false;
        private SKBitmap _croppedBitmap;
        private ProfilePhotoEditPageViewModel _vm;
        private PhotoCropperCanvasView _photoCropper;

        public ProfilePhotoEditPage()
        {
            try
            {
                InitializeComponent();
                Shell.SetTabBarIsVisible(this, false);
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async void CropSelectionButtonClicked(object sender, EventArgs args)
        {
            try
            {
                if (_isExecuting)
                    return;

                _isExecuting = true;
                // If no cropper was built (no view model or no image), the bitmap is null and no
                // crop is sent.
                _croppedBitmap = _photoCropper?.CroppedBitmap;
                if (_croppedBitmap != null)
                {
                    using var image = SKImage.FromBitmap(_croppedBitmap);
                    using var encodedImage = image.Encode();
                    var imageStream = encodedImage.AsStream();

                    // The encoded data is disposed when the if block ends after this await, so the
                    // view model must read the stream before its task completes.
                    await _vm.CropSelectedImage(imageStream);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            finally
            {
                _isExecuting = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs only on iOS and only when fewer than two pages are on the stack. The navigation
            // back is queued on the main thread and not awaited.
            if (DeviceInfo.Platform == DevicePlatform.iOS && Shell.Current.CurrentPage.Navigation.NavigationStack.Count < 2)
            {
                ThreadingHelpers.InvokeOnMainThreadAsync(async () => { await Shell.Current.GoToAsync(".."); });
            }

        }

        protected override void OnNavigatedTo(NavigatedToEventArgs args)
        {
            // If the binding context is another type, _vm is null and no cropper is created.
            _vm = this.BindingContext as ProfilePhotoEditPageViewModel;

            if (_vm?.ImageFile != null)
            {
                var stream = _vm.ImageFile;
                if (stream != null)
                {
                    SKBitmap bitmap = this.GetType().LoadBitmapResource(stream);
                    _photoCropper = new PhotoCropperCanvasView(bitmap, 1);
                    this.canvasViewHost.Children.Add(_photoCropper);
                }
            }

            base.OnNavigatedTo(args);
        }
    }
}
