/// <summary>
/// A geometry with an index, a depth, an origin, an offset, an extent and a frame buffer.
/// </summary>
internal interface IShapeGeometry2
{
    int Index();

    BoxSize GetOrigin();

    BoxSize GetOffset();

    BoxSize GetExtent();

    int Depth();

    ImageBuffer<Frame> GetFrameBuffer();
}
