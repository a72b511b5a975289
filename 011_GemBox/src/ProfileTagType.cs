/// <summary>
/// Five tag types with explicit uint codes; none is zero, so the default value matches no member.
/// </summary>
internal enum ProfileTagType : uint
{
    CurveSet = 1668707188,

    Matrix = 1835103334,

    Clut = 1668052340,

    BAcs = 1648444243,

    EAcs = 1698775891,
}
