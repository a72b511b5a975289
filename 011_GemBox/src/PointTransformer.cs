/// <summary>
/// Maps a point's x, y and percentage level into a three-component hnf, dividing x and y by the
/// pixel size of its aasz scale and weighting them by a factor derived from that level.
/// </summary>
internal sealed class PointTransformer : ScaleFactors
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public hnf ToProjectedPoint(in boy point)
    {
        float level = point.aasw;
        float factor, root;
        float x = point.aasx;
        float y = point.aasy;
        float scaleX = point.aasz.bohy;
        float scaleY = point.aasz.bohz;
        float scaleZ = point.aasz.boia;
        float width = ScaleFactors.GetPixelWidth(point.aasz);
        float height = ScaleFactors.GetPixelHeight(point.aasz);
        // If acyl returns 0.25, root is 0.5, and x at half the width gives first = (0.25 + 0.25) *
        // scaleX.
        factor = AlphaPremultiplier.acyl(level / 100f);
        root = System.MathF.Sqrt(factor);
        float second = factor * scaleY;
        float first = (x / width * root + factor) * scaleX;
        // Unlike x, the y term subtracts the factor and is negated through -scaleZ.
        float third = (y / height * root - factor) * -scaleZ;
        return new hnf(first, second, third);
    }
}
