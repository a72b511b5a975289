/// <summary>
/// Render surface that interpolates one pixel channel at x and y, given a mode, size and
/// background.
/// </summary>
internal interface IInterpolator : IRenderSurface, IGraphicsContext2
{
    Pixel Interpolate(int x, int y, int channel, InterpolationMode mode, int width, int height, Pixel background);
}
