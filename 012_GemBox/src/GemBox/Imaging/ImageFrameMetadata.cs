using System;

namespace GemBox.Imaging
{
    /// <summary>
    /// Specifies frame metadata.
    /// </summary>
    public sealed class ImageFrameMetadata : ICloneable
    {
        /// <summary>
        /// Created lazily by the Gif getter. It stays null until it is read or loaded by
        /// FromNative.
        /// </summary>
        Gif.GifFrameMetadata gifFrameMetadata;

        internal ImageFrameMetadata()
        {
        }

        /// <summary>
        /// Gets GIF frame metadata.
        /// </summary>
        public Gif.GifFrameMetadata Gif => gifFrameMetadata ?? (gifFrameMetadata = GifFormat.GetInstance().__nc67be8875e524f42ed94e5c9());

        #region Internal

        internal FrameMetadataBag ToNative()
        {
            var m = new FrameMetadataBag();
            // When the GIF metadata was never touched, null is stored rather than defaults being
            // created.
            m.eiy(gifFrameMetadata?.ios());
            return m;
        }

        internal static ImageFrameMetadata FromNative(FrameMetadataBag m)
        {
            // A null bag gives null, not an empty metadata object.
            return m == null ? null : new ImageFrameMetadata {gifFrameMetadata = GemBox.Imaging.Gif.GifFrameMetadata.ion(m.eiy())};
        }

        #endregion

        /// <summary>
        /// Creates a new <see cref="ImageFrameMetadata"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="ImageFrameMetadata"/> that is a copy of this instance.</returns>
        public ImageFrameMetadata Clone()
        {
            var other = (ImageFrameMetadata) MemberwiseClone();
            // Deep-copies the GIF part so that the clone and the original never share a mutable
            // instance.
            other.gifFrameMetadata = gifFrameMetadata?.Clone();
            return other;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
