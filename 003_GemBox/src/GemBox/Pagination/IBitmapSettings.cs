/*
 * Adds an output format code and a TIFF compression code, both held as plain ints, to the shared
 * image settings.
 */
namespace GemBox.Pagination;

internal interface IBitmapSettings : IImageSettings
{
    int /*ImageCodec.Format*/ Format { get; }

    int /*ImageCodec.TiffCompression*/ TiffCompression { get; }
}
