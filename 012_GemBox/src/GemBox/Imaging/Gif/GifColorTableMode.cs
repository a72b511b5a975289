/*
 * Public choice between a global and a per-image local color table.
 */
namespace GemBox.Imaging.Gif;

public enum GifColorTableMode
{
    Global = 0,
    Local = 1,
}
