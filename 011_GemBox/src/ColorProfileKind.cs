/// <summary>
/// Specifies the ICC profile type.
/// </summary>
internal enum ColorProfileKind
{
    /// <summary>
    /// Each value packs the four characters shown in its trailing comment, with the first character
    /// in the high byte.
    /// </summary>
    LCS_PROFILE_LINKED  = 0x4C494E4B, // 'LINK'
    LCS_PROFILE_EMBEDDED= 0x4D424544, // 'EMBD'
}
