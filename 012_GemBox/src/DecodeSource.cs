/// <summary>
/// Pixel source whose Interpolate takes a position, a level, a QuadNode, a size and the previous
/// ProfileSnapshot, and returns a new snapshot.
/// </summary>
internal interface DecodeSource : IPixelGrid, IPixelOperations
{
    ProfileSnapshot Interpolate(int x, int y, int level, QuadNode node, int width, int height, ProfileSnapshot previous);
}
