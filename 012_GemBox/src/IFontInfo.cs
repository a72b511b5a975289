/// <summary>
/// Font description: family, style, weight, stretch, bold, italic, size, line height.
/// </summary>
internal interface IFontInfo
{
    bool IsBold();

    string GetFamilyName();

    string GetStyleName();

    int GetWeight();

    int GetStretch();

    bool IsItalic();

    double GetSize();

    double GetLineHeight();
}
