/// <summary>
/// Resize handle kinds numbered 0 to 3, with Down as the zero default.
/// </summary>
internal enum ResizeHandleKind
{
    Down = 0,
    Up = 1,
    Corner = 2,
    CornerDummy = 3
}
