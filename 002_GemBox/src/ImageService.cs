/// <summary>
/// Holds JPEG encoding options as plain mutable fields exposed through get and set method pairs. It
/// encodes an image frame by handing this instance, as the options, to a JpegPixelEncoder. The
/// synchronous and asynchronous paths build the encoder the same way, with a configuration taken
/// from the frame, and differ only in which ImageSaveExtensions method they call. Setters accept
/// any value, and no range checks are made here.
/// </summary>
internal sealed class ImageService : ImageEncoderBase, IJpegOptions
    {
        /// <summary>
        /// Null until SetColorModel is called.
        /// </summary>
        System.Nullable<ColorModel> colorModel;
        int quality = 75;
        JpegLevel level = JpegLevel.Level4;
        bool useSubsampling = true;
        int horizontalSampling = 1, threshold = 50, maxDepth = 60;
        /// <summary>
        /// Null until SetQuantization is called; no default table is created here.
        /// </summary>
        QuantizationTable quantization;
        bool isProgressive;
        int maxSize = 100;

        public ImageService()
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Nullable<ColorModel> GetColorModel() => colorModel;

        public void SetColorModel(System.Nullable<ColorModel> value) => colorModel = value;

        [System.Runtime.CompilerServices.SpecialName]
        public int GetQuality() => quality;

        public void SetQuality(int value) => quality = value;

        [System.Runtime.CompilerServices.SpecialName]
        public JpegLevel GetLevel() => level;

        public void SetLevel(JpegLevel value) => level = value;

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetUseSubsampling() => useSubsampling;

        public void SetUseSubsampling(bool value) => useSubsampling = value;

        [System.Runtime.CompilerServices.SpecialName]
        public int GetHorizontalSampling() => horizontalSampling;

        public void SetHorizontalSampling(int value) => horizontalSampling = value;

        [System.Runtime.CompilerServices.SpecialName]
        public int GetThreshold() => threshold;

        public void SetThreshold(int value) => threshold = value;

        [System.Runtime.CompilerServices.SpecialName]
        public int GetMaxDepth() => maxDepth;

        public void SetMaxDepth(int value) => maxDepth = value;

        [System.Runtime.CompilerServices.SpecialName]
        public QuantizationTable GetQuantization() => quantization;

        public void SetQuantization(QuantizationTable value) => quantization = value;

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetIsProgressive() => isProgressive;

        public void SetIsProgressive(bool value) => isProgressive = value;

        [System.Runtime.CompilerServices.SpecialName]
        public int GetMaxSize() => maxSize;

        public void SetMaxSize(int value) => maxSize = value;

        public void Encode<TPixel>(ImageFrame<TPixel> frame, System.IO.Stream stream)
            where TPixel : unmanaged, IPixel<TPixel>
        {
            // A new encoder is created for every call, so no encoder instance carries over between
            // encodes.
            ImageSaveExtensions.Save(new JpegPixelEncoder(this, ConfigurationHelper.GetConfiguration(frame)), frame, stream);
        }

        public System.Threading.Tasks.Task EncodeAsync<TPixel>(ImageFrame<TPixel> frame, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken)
            where TPixel : unmanaged, IPixel<TPixel>
        {
            // The task comes straight from SaveAsync. The token is passed through unchanged, and
            // nothing here observes it.
            return ImageSaveExtensions.SaveAsync(new JpegPixelEncoder(this, ConfigurationHelper.GetConfiguration(frame)), frame, stream, cancellationToken);
        }
    }
