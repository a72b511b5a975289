/// <summary>
/// Specifies the EMF comment record types.
/// </summary>
internal enum EmfCommentType : uint
{
    /// <summary>
    /// The underlying type must be uint, because 0x80000001 exceeds int.MaxValue.
    /// </summary>
    EMR_COMMENT_WINDOWS_METAFILE = 0x80000001,

    EMR_COMMENT_BEGINGROUP = 2,

    EMR_COMMENT_ENDGROUP = 3,
    
    EMR_COMMENT_MULTIFORMATS = 0x40000004,

    EMR_COMMENT_UNICODE_STRING = 0x40,

    EMR_COMMENT_UNICODE_END    = 0x80,
}
