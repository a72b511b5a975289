/// <summary>
/// Base for color transforms that map one color vector to another, with a helper that builds a
/// chromatic adaptation matrix from a source and a target vector using the fixed Bradford matrix
/// and its inverse.
/// </summary>
internal abstract class ColorAdaptation
{
    public abstract ColorVector Transform(ColorVector color);

    protected ColorAdaptation()
    {
    }

    private static readonly AdaptationMatrix Bradford = new AdaptationMatrix(new double[] { 0.8951, 0.2664, -0.1614, -0.7502, 1.7135, 0.0367, 0.0389, -0.0685, 1.0296 });

    private static readonly AdaptationMatrix InverseBradford = new AdaptationMatrix(new double[] { 0.9869929, -0.1470543, 0.1599627, 0.4323053, 0.5183603, 0.0492912, -0.0085287, 0.0400428, 0.9684867 });

    protected static AdaptationMatrix ComputeAdaptation(ColorVector source, ColorVector target)
    {
        // When source and target are equal, the default matrix value is returned and no scale is
        // computed.
        if (target == source)
            return default(AdaptationMatrix);

        // Both vectors are moved into Bradford space so that the per-channel ratios can be taken
        // there.
        source = Bradford * source;
        target = Bradford * target;

        AdaptationMatrix scale = new AdaptationMatrix(new double[]
        {
            target.X / source.X, 0d, 0d,
            0d, target.Y / source.Y, 0d,
            0d, 0d, target.Z / source.Z
        });

        // Matrices apply right to left: convert into Bradford space, scale each channel by its
        // target/source ratio, then convert back with the inverse.
        return InverseBradford * scale * Bradford;
    }
}
