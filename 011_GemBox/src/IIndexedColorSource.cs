/// <summary>
/// Supplies a palette slot as a ColorIndex.
/// </summary>
internal interface IIndexedColorSource
{
    ColorIndex GetColorIndex();
}
