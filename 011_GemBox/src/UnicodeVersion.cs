/// <summary>
/// ushort-backed Unicode coverage levels in declared order, with Unicode1 at 0.
/// </summary>
internal enum UnicodeVersion : ushort
{
    Unicode1,
    Unicode11,
    ISO10646,
    Unicode2,
    Unicode2Plus,
    UnicodeVariationSequences,
    UnicodeFull
}
