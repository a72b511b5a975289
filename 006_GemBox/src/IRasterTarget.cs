/// <summary>
/// Target of raster output.
/// </summary>
internal interface IRasterTarget : IIndexMapper2, IEquatableStructure
{
    /// <summary>
    /// SetDepth is the only member added to the two inherited interfaces.
    /// </summary>
    void SetDepth(int depth);
}
