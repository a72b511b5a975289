/// <summary>
/// Uint-backed colorimetric observers; Unknown is zero and is the default.
/// </summary>
internal enum ColorObserver : uint
{
    Unknown = 0u,
    Cie1931Observer = 1u,
    Cie1964Observer = 2u,
}
