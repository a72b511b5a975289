/// <summary>
/// Creates pictures, cell comments and charts at a client anchor, and builds anchors from eight
/// integers.
/// </summary>
internal interface IShapeFactory
{
    #region Methods

    ISheetImage CreatePicture(IClientAnchor p0, int p1);
    hqz CreateCellComment(IClientAnchor p0);
    IChartBuilder CreateChart(IClientAnchor p0);
    IClientAnchor CreateAnchor(int p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7);

    #endregion
}
