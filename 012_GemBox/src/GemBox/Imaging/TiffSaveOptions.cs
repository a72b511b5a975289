using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace GemBox.Imaging
{
    /// <summary>
    /// Provides options for saving images in TIFF format.
    /// </summary>
    public sealed class TiffSaveOptions : SaveOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TiffSaveOptions"/> class.
        /// </summary>
        public TiffSaveOptions()
        {
        }

        internal override ImageFileFormat Format() => ImageFileFormat.Tiff;

        /// <summary>
        /// Starts at TiffCompression's zero value, which a new instance, including TiffDefault,
        /// saves with.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TiffCompression _compression;

        /// <summary>
        /// Gets or sets the compression type to use when saving.
        /// </summary>
        public TiffCompression Compression
        {
            get => _compression;
            set => _compression = value;
        }

        /// <summary>
        /// Passes the enum's integer value, so renumbering TiffCompression members changes what the
        /// encoder receives.
        /// </summary>
        internal override void ApplyTo(EncodeOptions options) =>
            options.SetOffset((int)Compression);
    }
}
