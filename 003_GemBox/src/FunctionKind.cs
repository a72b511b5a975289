/// <summary>
/// Function kinds: zero is Sampled, 1 has no member, and Unknown is -1.
/// </summary>
internal enum FunctionKind : int
{
    Unknown = -1,
    Sampled = 0,
    ExponentialInterpolation = 2,
    Stitching = 3,
    PostScriptCalculator = 4,
}
