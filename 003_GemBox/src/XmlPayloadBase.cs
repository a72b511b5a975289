/// <summary>
/// Covariant copy source whose Copy returns a class-typed T.
/// </summary>
internal interface XmlPayloadBase<out T> where T : class
{
    T Copy();
}
