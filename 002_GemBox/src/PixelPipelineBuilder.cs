internal sealed partial class PixelPipelineBuilder : ProcessingBase {
    private sealed partial class ProcessorBinder<T0> : BindingBase where T0 : unmanaged, IPixel<T0> {
        /// <summary>
        /// Stores the buffer, builder, surface and options that BindPixelType later hands to the
        /// converter; builder c also supplies further converter arguments there.
        /// </summary>
        public ProcessorBinder(ImageBuffer b, PixelPipelineBuilder c, PixelSurface<T0> d, ProcessingOptions f) {
            afrz = b;
            afsa = c;
            afsb = d;
            afsc = f;
        }

        /// <summary>
        /// Holds the processor made by the latest BindPixelType call; the private setter keeps
        /// outside code read-only.
        /// </summary>
        public PixelProcessor<T0> ResultProcessor {
            get {
                return afsd;
            }
            private set {
                afsd = value;
            }
        }

        /// <summary>
        /// Builds a converter from T0 to TPixelFg, pairing surface b with the stored surface; each
        /// call replaces the previous result.
        /// </summary>
        public void BindPixelType<TPixelFg>(PixelSurface<TPixelFg> b) where TPixelFg : unmanaged, IPixel<TPixelFg> {
            ResultProcessor = new PixelConverter<T0, TPixelFg>(afrz, b, afsb, afsc, afsa.afru(), afsa.afrw(), afsa.afrx(), afsa.afry(), afsa.bfks);
        }
    }
}
