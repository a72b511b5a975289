/// <summary>
/// Holds one metafile record whose type is always fixed to EMR_COMMENT_BEGINGROUP, storing its
/// comment data and description as read-only values once constructed.
/// </summary>
internal sealed record CommentBeginGroupRecord : MetafileRecord, IRecordEquatable
{
    /// <summary>
    /// Offset and size go to the base record unchanged; no argument is checked here, so null
    /// comment or description is stored as given.
    /// </summary>
    public CommentBeginGroupRecord(MetafileContext context, uint offset, uint size, CommentData comment, string description)
        : base(context, offset, size, RecordType.EMR_COMMENT_BEGINGROUP)
    {
        Comment = comment;
        Description = description;
    }

    public CommentData Comment { get; }

    public string Description { get; }
}
