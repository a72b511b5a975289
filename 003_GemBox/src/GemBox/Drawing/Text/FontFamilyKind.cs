namespace GemBox.Drawing.Text
{
using GemBox.Drawing.Text.Fonts;


    /// <summary>
    /// Unknown is 0. Serif through Fantasy match the CSS generic font family names.
    /// </summary>
    internal enum FontFamilyKind {

        // Fields.
        Unknown,
        Serif,
        SansSerif,
        Monospace,
        Cursive,
        Fantasy,
    }
}
