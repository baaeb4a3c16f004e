using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using SkiaSharp;

namespace PowerSnap.Controls;

/// <summary>
/// Shows a photo with a crop frame of a fixed aspect ratio that the user drags over it;
/// CroppedBitmap is the part of the photo inside the frame. Built on SkiaSharp bitmaps and MAUI views
/// (SkiaSharp.Views isn't served here).
/// </summary>
public class PhotoCropperCanvasView : ContentView
{
    private readonly SKBitmap _bitmap;
    private readonly Rectangle _frame;
    private SKRectI _cropRect;
    private SKRectI _panStartRect;

    /// <param name="bitmap">The photo.</param>
    /// <param name="aspectRatio">Width over height of the crop frame (1 for the square profile photo).</param>
    public PhotoCropperCanvasView(SKBitmap bitmap, float? aspectRatio = null)
    {
        _bitmap = bitmap;

        var ratio = aspectRatio ?? (float)bitmap.Width / bitmap.Height;
        var width = Math.Min(bitmap.Width, (int)(bitmap.Height * ratio));
        var height = (int)(width / ratio);
        var left = (bitmap.Width - width) / 2;
        var top = (bitmap.Height - height) / 2;
        _cropRect = new SKRectI(left, top, left + width, top + height);

        var image = new Image
        {
            Aspect = Aspect.Fill,
            Source = ImageSource.FromStream(() => SKImage.FromBitmap(bitmap).Encode().AsStream())
        };
        _frame = new Rectangle { Stroke = Colors.White, StrokeThickness = 2, InputTransparent = true };

        var pan = new PanGestureRecognizer();
        pan.PanUpdated += OnPanUpdated;
        var host = new AbsoluteLayout { Children = { image, _frame } };
        host.GestureRecognizers.Add(pan);
        host.SizeChanged += (sender, args) => PlaceViews(image);
        Content = host;
    }

    /// <summary>
    /// Gets the part of the photo inside the crop frame.
    /// </summary>
    public SKBitmap CroppedBitmap
    {
        get
        {
            var cropped = new SKBitmap(_cropRect.Width, _cropRect.Height);
            using (var canvas = new SKCanvas(cropped))
            {
                canvas.DrawBitmap(_bitmap, _cropRect, new SKRect(0, 0, _cropRect.Width, _cropRect.Height));
            }

            return cropped;
        }
    }

    private double DisplayScale => Width > 0 && Height > 0 ? Math.Min(Width / _bitmap.Width, Height / _bitmap.Height) : 0;

    private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
    {
        if (e.StatusType == GestureStatus.Started)
        {
            _panStartRect = _cropRect;
        }
        else if (e.StatusType == GestureStatus.Running && DisplayScale > 0)
        {
            var dx = (int)(e.TotalX / DisplayScale);
            var dy = (int)(e.TotalY / DisplayScale);
            dx = Math.Clamp(dx, -_panStartRect.Left, _bitmap.Width - _panStartRect.Right);
            dy = Math.Clamp(dy, -_panStartRect.Top, _bitmap.Height - _panStartRect.Bottom);
            _cropRect = new SKRectI(_panStartRect.Left + dx, _panStartRect.Top + dy, _panStartRect.Right + dx, _panStartRect.Bottom + dy);
            PlaceViews((Image)((AbsoluteLayout)Content).Children[0]);
        }
    }

    private void PlaceViews(Image image)
    {
        var scale = DisplayScale;
        var offsetX = (Width - _bitmap.Width * scale) / 2;
        var offsetY = (Height - _bitmap.Height * scale) / 2;
        AbsoluteLayout.SetLayoutBounds(image, new Rect(offsetX, offsetY, _bitmap.Width * scale, _bitmap.Height * scale));
        AbsoluteLayout.SetLayoutBounds(_frame, new Rect(offsetX + _cropRect.Left * scale, offsetY + _cropRect.Top * scale, _cropRect.Width * scale, _cropRect.Height * scale));
    }
}
