/// <summary>
/// Reports a font's family and style names and whether it is bold or italic.
/// </summary>
internal interface IFontInfo
{
    string GetFamilyName();
    string GetStyleName();
    bool IsBold();
    bool IsItalic();
}
