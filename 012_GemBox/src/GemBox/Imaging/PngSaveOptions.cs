namespace GemBox.Imaging
{
    /// <summary>
    /// Encapsulates PNG image-save options.
    /// </summary>
    public sealed class PngSaveOptions : SaveOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PngSaveOptions"/> class.
        /// </summary>
        public PngSaveOptions()
        {
        }

        internal override ImageFileFormat GetFileFormat() => ImageFileFormat.Png;

        /// <summary>
        /// PNG has no extra encoder options, so nothing is written.
        /// </summary>
        internal override void WriteOptions(EncodeOptions encodeOptions)
        {
        }
    }
}
