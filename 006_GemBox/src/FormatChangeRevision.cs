using GemBox.Document.Tracking;

/// <summary>
/// Represents a format change revision.
/// </summary>
internal sealed partial class FormatChangeRevision : Revision2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FormatChangeRevision"/> class.
    /// </summary>
    public FormatChangeRevision() : base(RevisionType.FormatChange)
    {
    }

    public TextStyle GetFormatDetail()
    {
        return this.formatDetail;
    }

    public void SetFormatDetail(TextStyle value)
    {
        this.formatDetail = value;
    }

    /// <summary>
    /// The format detail is deep cloned (or left null) before the base fields are copied, so the
    /// clone shares no style with the original.
    /// </summary>
    public override Revision2 Clone()
    {
        var clone = new FormatChangeRevision();

        clone.SetFormatDetail(this.GetFormatDetail()?.Clone());

        this.CopyTo(clone);

        return clone;
    }
}
