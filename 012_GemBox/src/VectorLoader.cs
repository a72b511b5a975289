/*
 * Pixel copier whose constructor only stores its flag in the inherited ahnz field.
 */
using System.Buffers.Binary;
using System.Numerics;
using System.Security;
internal sealed class VectorLoader<TPixel> : PixelCopierBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
    public VectorLoader(bool flag) {
        ahnz = flag;
    }
}
