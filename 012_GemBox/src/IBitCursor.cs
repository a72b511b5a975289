/// <summary>
/// Bit accessor that can also be reset through Reset2.
/// </summary>
internal interface IBitCursor : IBitAccessor
{
    void Reset2();
}
