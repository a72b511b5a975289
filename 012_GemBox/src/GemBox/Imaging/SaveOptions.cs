using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using GemBox.Imaging.Gif;

namespace GemBox.Imaging
{
    /// <summary>
    /// Provides options for saving images.
    /// </summary>
    public abstract class SaveOptions
    {
        /// <summary>
        /// private protected means only types in this assembly can derive, which keeps the set of
        /// formats closed.
        /// </summary>
        private protected SaveOptions()
        {
        }

        /// <summary>
        /// Gets the default save options for GIF format.
        /// </summary>
        public static GifSaveOptions GifDefault => new GifSaveOptions();

        /// <summary>
        /// Gets the default save options for JPEG format.
        /// </summary>
        public static JpegSaveOptions JpegDefault => new JpegSaveOptions();

        /// <summary>
        /// Gets the default save options for PNG format.
        /// </summary>
        public static PngSaveOptions PngDefault => new PngSaveOptions();

        /// <summary>
        /// Gets the default save options for TIFF format.
        /// </summary>
        public static TiffSaveOptions TiffDefault => new TiffSaveOptions();

        internal abstract ImageFileFormat Format();

        internal abstract void ApplyTo(EncodeOptions options);

        /// <summary>
        /// Returns a new object on every call, since each Default property constructs one, so
        /// callers can modify it freely.
        /// </summary>
        internal static SaveOptions ForFormat(ImageFileFormat format)
        {
            switch (format)
            {
                case ImageFileFormat.Gif:
                    return GifDefault;

                case ImageFileFormat.Jpeg:
                    return JpegDefault;

                case ImageFileFormat.Png:
                    return PngDefault;

                case ImageFileFormat.Tiff:
                    return TiffDefault;

                // Any other format throws here instead of falling back to a default.
                default: throw new InvalidOperationException(StringResources.GetString(1104263738));
            }
        }
    }
}
