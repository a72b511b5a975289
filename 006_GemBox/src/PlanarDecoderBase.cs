/// <summary>
/// Empty base type that CreatePlanarDecoder returns for planar layouts.
/// </summary>
internal abstract class PlanarDecoderBase<TSourcePixel> where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
}
