/// <summary>
/// The first member is 0x80000001 written in decimal. It is larger than int.MaxValue, so the
/// underlying type must stay uint.
/// </summary>
internal enum EmfCommentType : uint
{
    // Used EMR_COMMENT types.
    EMR_COMMENT_WINDOWS_METAFILE = 2147483649u,
    EMR_COMMENT_BEGINGROUP = 2u,
    EMR_COMMENT_ENDGROUP = 3u,
    EMR_COMMENT_MULTIFORMATS = 0x40000004u,
    EMR_COMMENT_UNICODE_STRING = 0x00000040u,
    EMR_COMMENT_UNICODE_END = 0x00000080u,
}
