/// <summary>
/// Glyph provider that also exposes a typed Enumerator2 through GetEnumerator.
/// </summary>
internal interface Sequence<T>
    : IGlyphProvider
{
    Enumerator2<T> GetEnumerator();
}
