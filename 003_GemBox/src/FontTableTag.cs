/// <summary>
/// Uint tag values naming font formats; the @ lets the keyword true serve as a member name.
/// </summary>
internal enum FontTableTag : uint
{
    Version1Tag = 65536u,
    OTTO = 1330926671u,
    @true = 1953658213u,
    TrueTypeCollectionTag = 1953784678u
}
