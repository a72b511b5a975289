/// <summary>
/// A contract with one method, GetStyle, which returns a MaskBuffer.
/// </summary>
internal interface FontCache
{
    MaskBuffer GetStyle();
}
