internal interface IRasterFilter : IRenderSurface, IGraphicsContext2
{
    new int ComputeOffset(int p0);
    new int ComputeExtent(int p0);
    new ContentNode Transform(int p0, int p1, int p2, InterpolationMode p3, ContentNode p4);
    new ContentNode Blend(int p0, int p1, int p2, InterpolationMode p3, ContentNode p4);
}
