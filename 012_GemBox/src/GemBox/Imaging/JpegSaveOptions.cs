using System.Diagnostics;

namespace GemBox.Imaging
{
    /// <summary>
    /// Encapsulates JPEG image-save options.
    /// </summary>
    public sealed class JpegSaveOptions : SaveOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JpegSaveOptions"/> class.
        /// </summary>
        public JpegSaveOptions()
        {
        }

        internal override ImageFileFormat GetFileFormat() => ImageFileFormat.Jpeg;

        /// <summary>
        /// Defaults to white, so transparent areas have a background when saved as JPEG.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Color fill = Color.White;

        /// <summary>
        /// Gets or sets a background color used by <see cref="Color.Transparent"/>.
        /// The default color is <see cref="Color.White"/>.
        /// </summary>
        public Color Fill
        {
            get => fill;
            set => fill = value;
        }

        internal override void WriteOptions(EncodeOptions encodeOptions)
        {
            // The encoder receives the fill colour as a packed ARGB integer.
            encodeOptions.Fill = Fill.ToArgb();
        }
    }
}
