/// <summary>
/// Seven toolbar button layouts combining text and icon, with TextOnly as zero.
/// </summary>
internal enum ToolbarButtonStyle
{
    TextOnly = 0,
    IconOnly = 1,
    TextBelowIcon = 2,
    TextAboveIcon = 3,
    TextRightOfIcon = 4,
    TextLeftOfIcon = 5,
    TextOverIcon = 6
}
