/// <summary>
/// Ushort-backed page kinds numbered from 1, so default(PageKind), zero, matches no member.
/// </summary>
internal enum PageKind : ushort
{
    FullImage = 1,
    Preview = 2,
    SinglePage = 3,
}
