/// <summary>
/// Line properties that are present.
/// </summary>
[System.Flags]
internal enum LineFlags
{
    /// <summary>
    /// Each value is a distinct power of two from 1 to 4096, so the flags combine with bitwise OR,
    /// and 0 means none is present.
    /// </summary>
    Transform = 1,
    StartCap = 2,
    EndCap = 4,
    Join = 8,
    MiterLimit = 16,
    LineStyle = 32,
    DashedLineCap = 64,
    DashedLineOffset = 128,
    DashedLine = 256,
    NonCenter = 512,
    CompoundLine = 1024,
    CustomStartCap = 2048,
    CustomEndCap = 4096
}
