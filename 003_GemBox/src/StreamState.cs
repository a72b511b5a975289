/// <summary>
/// Stream state; Initialized is zero, then Reading or Writing.
/// </summary>
internal enum StreamState
{
    Initialized,
    Reading,
    Writing,
}
