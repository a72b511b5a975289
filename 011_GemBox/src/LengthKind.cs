/// <summary>
/// How a length is measured: Auto is 0, AtLeast is 1 and Exact is 2.
/// </summary>
internal enum LengthKind : int
{
    Auto = 0,

    AtLeast = 1,

    Exact = 2,
}
