/// <summary>
/// Queries for a font's vertical metrics (em square, ascender, descender and line gap from several
/// header sources, cap height), a typo-metrics switch, and layout-table presence per script and
/// language.
/// </summary>
internal interface BoundsBase
{
    int GetEmSquare();

    int GetHorizontalHeaderAscender();

    int GetTypoAscender();

    int GetWindowsAscender();

    int GetHorizontalHeaderDescender();

    int GetTypoDescender();

    int GetWindowsDescender();

    int GetHorizontalHeaderLineGap();

    int GetTypoLineGap();

    int GetCapHeight();

    bool GetUseTypoMetrics();

    bool QueryOptLayoutTableExists(
        int rghTable,
        int script,
        int language
    );
}
