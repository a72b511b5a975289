/// <summary>
/// Colorimetric observer as a uint, with Unknown at 0, then CIE 1931 and CIE 1964.
/// </summary>
internal enum ColorObserver : uint
{
    Unknown,
    Cie1931Observer,
    Cie1964Observer
}
