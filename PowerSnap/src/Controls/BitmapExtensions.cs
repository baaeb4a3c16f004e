using SkiaSharp;

namespace PowerSnap.Extensions;

/// <summary>
/// Bitmap helpers of the photo editor.
/// </summary>
public static class BitmapExtensions
{
    /// <summary>
    /// Decodes the picked photo into a bitmap that the cropper can show.
    /// </summary>
    public static SKBitmap LoadBitmapResource(this Type type, Stream stream)
    {
        if (stream.CanSeek)
            stream.Position = 0;

        return SKBitmap.Decode(stream);
    }
}
