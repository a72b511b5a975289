internal sealed partial class FrameSequenceProvider : ImageProcessorBase {
    public FrameSequenceProvider() {
    }

    /// <summary>
    /// Builds no frames itself; it returns a FrameEnumerator, carrying the caller's source, as the
    /// sequence.
    /// </summary>
    public System.Collections.Generic.IEnumerable<PixelFrame<TPixel>> EnumerateFrames<TPixel>(PixelFrameSource<TPixel> source) where TPixel : unmanaged, IPixel<TPixel> {
        FrameSequenceProvider.FrameEnumerator<TPixel> enumerator =
            new FrameSequenceProvider.FrameEnumerator<TPixel>(-2);
        // The source is assigned after construction, since the constructor takes only the integer
        // argument.
        enumerator.source = source;
        return enumerator;
    }
}
