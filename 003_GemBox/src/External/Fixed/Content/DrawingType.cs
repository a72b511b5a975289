/*
 * Lists the kinds of drawing element that fixed page content can hold.
 */
namespace External.Fixed.Content
{
    internal enum DrawingType
    {
        Page,
        Marked,
        Text,
        Path,
        Image
    }
}
