/// <summary>
/// Four explicit values 0 through 3; Unspecified is zero and the default.
/// </summary>
internal enum OrientationValue
{
    Unspecified = 0,
    NotDispose = 1,
    RestoreToBackground = 2,
    RestoreToPrevious = 3,
}
