/// <summary>
/// Unknown is 0, so an unset observer is never taken as a real standard observer.
/// </summary>
internal enum ColorObserver : uint
{
    Unknown,
    Cie1931Observer, // CIE 1931 2-degree standard observer.
    Cie1964Observer, // CIE 1964 10-degree standard observer.
}
