/// <summary>
/// Chooses no copy, a shallow copy or a deep copy, with None as zero.
/// </summary>
internal enum CopyDepth
{
    None = 0,
    Shallow = 1,
    Deep = 2,
}
