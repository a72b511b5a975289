/*
 * Serves as the base for colour adapters. Subclasses implement Adapt, and ComputeAdaptation builds
 * the 3x3 matrix that maps colours from one white point to another using the Bradford
 * cone-response matrix and its inverse.
 */
using System.Numerics;

internal abstract class ColorFilter
{
    public abstract RgbColor2 Adapt(RgbColor2 color);

    protected ColorFilter()
    {
    }

    private static readonly Matrix3x3 bradford = new Matrix3x3(new double[] {
        0.8951, 0.2664, -0.1614,
        -0.7502, 1.7135, 0.0367,
        0.0389, -0.0685, 1.0296 });

    private static readonly Matrix3x3 inverseBradford = new Matrix3x3(new double[] {
         0.9869929,-0.1470543,0.1599627,
         0.4323053,0.5183603, 0.0492912,
        -0.0085287,0.0400428, 0.9684867 });

    /// <summary>
    /// Equal white points return a default-constructed matrix without further work. Otherwise the
    /// product applies bradford first, scales each cone channel by target over source, and converts
    /// back. For example, transformed first components of 0.94 and 0.99 give a scale of about
    /// 1.053.
    /// </summary>
    protected static Matrix3x3 ComputeAdaptation(RgbColor2 source, RgbColor2 target)
    {
        if (target == source)
        {
            return new Matrix3x3();
        }

        // chromatic adaptation written using categorization matrix, scaling and inverse categorization matrix
        // https://en.wikipedia.org/wiki/Chromatic_adaptation#von_Kries_transform

        source = bradford * source;
        target = bradford * target;

        return inverseBradford * new Matrix3x3(new double[] { target.X / source.X, 0, 0, 0, target.Y / source.Y, 0, 0, 0, target.Z / source.Z }) * bradford;
    }
}
