/// <summary>
/// Two uint background fills; no member has value 0, the default.
/// </summary>
internal enum BackgroundFill : uint
{
    TRANSPARENT = 1,
    OPAQUE      = 2,
}
