/*
 * Image formats for saving: Bmp, Gif, Jpeg, Png, Tiff or Wmp.
 */
namespace GemBox.Pdf;

internal enum ImageSaveFormat
{
    Bmp,
    Gif,
    Jpeg,
    Png,
    Tiff,
    Wmp,
}
