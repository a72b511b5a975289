/// <summary>
/// Byte-sized none, open or close marker whose Label strings match the member names.
/// </summary>
internal enum BoundaryState : byte
{
    [Label("None")]
    None = 0,
    [Label("Open")]
    Open = 1,
    [Label("Close")]
    Close = 2,
}
