/// <summary>
/// Writes styles to a block range.
/// </summary>
internal interface IBlockWriter
{
    /// <summary>
    /// range arrives by read-only reference, so ApplyStyle cannot reassign it.
    /// </summary>
    void ApplyStyle(in BlockRange range);
}
