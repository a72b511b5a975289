/*
 * Lists font file formats, from composite families and collections to TrueType, OpenType, bitmap,
 * Type 1 and CFF.
 */
namespace GemBox.Drawing.Text.Fonts {
    using System.Windows;
    using System.Windows.Media;

    internal enum FontFormat {

        // Fields.
        Unknown,
        CompositeFamily,
        TrueTypeOpenCollection,
        TrueType,
        OpenType,
        Bitmap,
        BitmapApple,
        Type1,
        CFF,
    }
}
