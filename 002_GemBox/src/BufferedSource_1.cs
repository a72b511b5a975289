/*
 * Creates the reader by storing the given image cache and the hasData flag.
 */
#pragma warning disable 1591
internal sealed partial class BufferedSource<T0> : PixelReaderBase<T0> where T0 : unmanaged, IPixel<T0> {
	public BufferedSource(ImageCache value, bool hasData) { aibv = value; aibu = hasData; }
#pragma warning restore 1591
}
