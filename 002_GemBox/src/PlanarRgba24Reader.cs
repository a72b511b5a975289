internal sealed partial class PlanarRgba24Reader<T0> : fun<T0> where T0 : unmanaged, erh<T0> {
    /// <summary>
    /// PixelDecoderFactory passes true for isBigEndian only when the byte order is BigEndian.
    /// </summary>
    public PlanarRgba24Reader(cmn? alphaValue, bool isBigEndian) {
        this.alphaValue = alphaValue;
        this.isBigEndian = isBigEndian;
    }
}
