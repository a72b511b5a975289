/// <summary>
/// Byte-sized flag: None at zero, or UnsafeToBreak at one.
/// </summary>
internal enum LineBreakFlag : byte
{
    None = 0,
    UnsafeToBreak = 1,
}
