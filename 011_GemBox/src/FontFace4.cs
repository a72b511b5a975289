/// <summary>
/// Twelve faces in three families of four, each family ordered regular, bold, italic, bold italic,
/// so ArialItalic is 4 + 3 = 7; only the styled members carry a CMapInfo name, written in
/// Family,Style form.
/// </summary>
internal enum FontFace4 : int
{
    TimesNewRoman = 1,

    [CMapInfo("TimesNewRoman,Bold", false)]
    TimesNewRomanBold = 2,

    [CMapInfo("TimesNewRoman,Italic", false)]
    TimesNewRomanItalic = 3,

    [CMapInfo("TimesNewRoman,BoldItalic", false)]
    TimesNewRomanBoldItalic = 4,

    Arial = 5,

    [CMapInfo("Arial,Bold", false)]
    ArialBold = 6,

    [CMapInfo("Arial,Italic", false)]
    ArialItalic = 7,

    [CMapInfo("Arial,BoldItalic", false)]
    ArialBoldItalic = 8,

    CourierNew = 9,

    [CMapInfo("CourierNew,Bold", false)]
    CourierNewBold = 10,

    [CMapInfo("CourierNew,Italic", false)]
    CourierNewItalic = 11,

    [CMapInfo("CourierNew,BoldItalic", false)]
    CourierNewBoldItalic = 12,
}
