internal sealed partial class Rgba24PlanarReader<T0> : PlanarPixelSource<T0> where T0 : unmanaged, IArithmetic<T0>
{
    /// <summary>
    /// Stores the alpha options and whether 24-bit samples are big-endian.
    /// </summary>
    public Rgba24PlanarReader(AlphaOptions? alpha, bool bigEndian) => (adrr, adrq) = (alpha, bigEndian);
}
