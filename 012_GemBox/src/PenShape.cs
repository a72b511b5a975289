/// <summary>
/// Pen shapes; Unknown is zero, so an unset value reads as Unknown.
/// </summary>
internal enum PenShape : int
{
    Unknown = 0,
    PrinterDefault = 1,
    Round = 2,
    Diamond = 3,
    Ellipse = 4,
    Line = 5,
    Square = 6,
    Cross = 7,
}
