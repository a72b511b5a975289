/// <summary>
/// Processing modes; None is zero and is the default.
/// </summary>
internal enum ProcessingMode : int
{
    None = 0,
    Standard = 1,
}
