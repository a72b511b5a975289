/// <summary>
/// Three states, none, open or close, named like BoundaryState's members but int-sized.
/// </summary>
internal enum StreamState
{
    None = 0,
    Open = 1,
    Close = 2,
}
