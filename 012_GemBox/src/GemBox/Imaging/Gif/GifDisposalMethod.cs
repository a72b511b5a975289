/*
 * GIF frame disposal choices; Unspecified is zero, so default values map to it.
 */
namespace GemBox.Imaging.Gif;

public enum GifDisposalMethod
{
    Unspecified = 0,
    NotDispose = 1,
    RestoreToBackground = 2,
    RestoreToPrevious = 3,
}
