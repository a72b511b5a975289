/*
 * Image output settings: cropping to content, an optional pixel size, DPI on each axis, a pixel
 * format code, and whether an empty result throws.
 */
namespace GemBox.Pagination;

internal interface IImageSettings
{
    bool IsCroppedToContent { get; }

    int? PixelWidth { get; }

    int? PixelHeight { get; }

    double DpiX { get; }

    double DpiY { get; }

    int /*ImageCodec.PixelFormat*/ PixelFormat { get; }

    bool ThrowOnEmptyResult { get; }
}
