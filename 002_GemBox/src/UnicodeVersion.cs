/// <summary>
/// Seven ushort values, 0 to 6, ordered from Unicode1 up to UnicodeFull.
/// </summary>
internal enum UnicodeVersion : ushort
{
    Unicode1 = 0,
    Unicode11 = 1,
    ISO10646 = 2,
    Unicode2 = 3,
    Unicode2Plus = 4,
    UnicodeVariationSequences = 5,
    UnicodeFull = 6,
}
