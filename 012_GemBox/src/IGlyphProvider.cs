/// <summary>
/// Exposes its glyph source as a property bag.
/// </summary>
internal interface IGlyphProvider
{
    IPropertyBag GetSource();
}
