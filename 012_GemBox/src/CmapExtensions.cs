/// <summary>
/// Returns the base of the 256-code Private Use Area block holding a cmap entry's first PUA code,
/// or 0xF000 when it has none.
/// </summary>
internal static class CmapExtensions
{
    // 01. PUA-to-char CMAPs.
    public static ushort GetPrivateUseBase(this CharacterMapEntry entry)
    {
        var result = (ushort)0;

        foreach (var pair in entry)
        {
            var cc = (ushort)pair.Key;
            if (cc is >= /* PUA starting */ 0xE000 and <= /* PUA ending */ 0xF8FF)
            {
                // Masking keeps only the high byte, so 0xF041 gives 0xF000.
                result = (ushort)(cc & 0xFF00);
                break;
            }
        }

        if (result == 0)
        {
            result = 0xF000;
        }

        return result;
    }
}
