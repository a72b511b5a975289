/// <summary>
/// Image canvas with grid metrics that also accepts a depth setting.
/// </summary>
internal interface IDrawingTarget : IImageCanvas, IGridMetrics
{
    void SetDepth(int depth);
}
