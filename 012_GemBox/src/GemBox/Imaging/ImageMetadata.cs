/*
 * Holds image-level metadata: a horizontal and a vertical DPI, and GIF metadata that is created on
 * the first read of the Gif property. ToNative and FromNative copy these values to and from a
 * MetadataBag. Clone copies the DPI values and gives the copy its own GIF metadata.
 */
using System;

namespace GemBox.Imaging
{
    /// <summary>
    /// Specifies image metadata.
    /// </summary>
    public sealed class ImageMetadata : ICloneable
    {
        double dpiX;
        double dpiY;
        Gif.GifMetadata gifMetadata;

        /// <summary>
        /// Both DPI values start as NaN until SetDpiX, SetDpiY or FromNative assigns them.
        /// </summary>
        internal ImageMetadata()
        {
            dpiX = double.NaN;
            dpiY = double.NaN;
        }

        internal double GetDpiX()
        {
            return dpiX;
        }

        internal void SetDpiX(double value)
        {
            dpiX = value;
        }

        internal double GetDpiY()
        {
            return dpiY;
        }

        internal void SetDpiY(double value)
        {
            dpiY = value;
        }

        /// <summary>
        /// Gets GIF metadata.
        /// </summary>
        public Gif.GifMetadata Gif => gifMetadata ?? (gifMetadata = GifFormat.GetInstance().__n035b55f97f0283c6a97e0171());

        #region Internal

        /// <summary>
        /// The field is read here instead of the Gif property, so ToNative does not create GIF
        /// metadata that was never accessed and passes null for it.
        /// </summary>
        internal MetadataBag ToNative()
        {
            var m = new MetadataBag();
            m.bji(GetDpiX());
            m.bjj(GetDpiY());
            m.bjk(gifMetadata?.iph());
            return m;
        }

        /// <summary>
        /// A null bag gives a null result instead of an empty metadata object.
        /// </summary>
        internal static ImageMetadata FromNative(MetadataBag m)
        {
            if (m == null)
                return null;

            var metadata = new ImageMetadata();
            metadata.SetDpiX(m.bji());
            metadata.SetDpiY(m.bjj());
            metadata.gifMetadata = GemBox.Imaging.Gif.GifMetadata.ipc(m.bjk());

            return metadata;
        }

        #endregion

        /// <summary>
        /// Creates a new <see cref="ImageMetadata"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="ImageMetadata"/> that is a copy of this instance.</returns>
        public ImageMetadata Clone()
        {
            // MemberwiseClone copies both DPI values. The GIF part is cloned separately so the
            // copy and the original do not share it.
            var other = (ImageMetadata) MemberwiseClone();
            other.gifMetadata = gifMetadata?.Clone();
            return other;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
