/// <summary>
/// Common abstract base returned by the planar reader factory; it holds no state.
/// </summary>
internal abstract class PlanarPixelSource<T0> where T0 : unmanaged, IArithmetic<T0>
{
    protected PlanarPixelSource() { }
}
