/// <remarks>
/// For internal use only.
/// </remarks>
internal sealed class DrawingSeriesNode : ChartNodeBase<FlagBoundBrush, FeatureFlags2>
{
    #region Constructors

    public DrawingSeriesNode(FlagBoundBrush owner)
        : base(owner)
    {
    }
    #endregion
}
