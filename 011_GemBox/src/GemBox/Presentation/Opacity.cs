/*
 * Two opacity values numbered from one, so default zero names neither.
 */
namespace GemBox.Presentation;

internal enum Opacity : int
{
    TRANSPARENT = 1,
    OPAQUE = 2
}
