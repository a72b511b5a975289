/// <summary>
/// Four gradient kinds with explicit values 0 to 3; LinearAngle is the zero default.
/// </summary>
internal enum GradientKind2
{
    LinearAngle = 0,
    Path = 1,
    LinearVector = 2,
    Radial = 3
}
