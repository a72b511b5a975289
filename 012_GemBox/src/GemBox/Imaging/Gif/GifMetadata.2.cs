/*
 * Holds GIF-wide settings and converts them to and from GifCodecMetadata. The settings are the
 * repeat count, the color table mode, an optional color table, the transparent index and comments.
 * A new instance starts with RepeatCount 1. On export the count is clamped into ushort range, but
 * on import it is assigned as given. Clone copies the color table and comments into new arrays.
 */
namespace GemBox.Imaging.Gif
{
    using System;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Represents the metadata of an animated GIF image.
    /// </summary>
    public sealed partial class GifMetadata : ICloneable
    {
        private GifColorTableMode colorTableMode;
        private byte transparentIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="GifMetadata" /> class.
        /// </summary>
        public GifMetadata()
        {
            // A fresh object plays the animation once unless the caller changes the count. Zero
            // means repeat indefinitely.
            this.RepeatCount = 1;
        }

        #region [Internal methods]

        /// <summary>
        /// A negative count becomes 1, not 0, so it never turns into infinite looping. Values above
        /// 65535 are capped. For example, -5 gives 1, 70000 gives 65535, and 0 and 3 pass
        /// unchanged.
        /// </summary>
        internal ushort GetClampedRepeatCount()
        {
            return this.RepeatCount < 0 ? (ushort)1 : this.RepeatCount > ushort.MaxValue ? ushort.MaxValue : (ushort)this.RepeatCount;
        }

        /// <summary>
        /// Gets and sets the number of times to repeat the playback of the animation, or zero (0) to repeat indefinitely.
        /// </summary>
        public int RepeatCount { get; set; }

        internal GifColorTableMode GetColorTableMode()
        {
            return this.colorTableMode;
        }

        internal void SetColorTableMode(GifColorTableMode value)
        {
            this.colorTableMode = value;
        }

        #endregion

        #region [Debugger]

        /// <summary>
        /// Hidden from debugger variable windows, like Comments below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Color[] ColorTable { get; set; }

        internal byte GetTransparentIndex()
        {
            return this.transparentIndex;
        }

        internal void SetTransparentIndex(byte value)
        {
            this.transparentIndex = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal System.Collections.Generic.IList<string> Comments { get; set; }

        #endregion

        #region [Internal methods]

        internal GifCodecMetadata ToCodecMetadata()
        {
            var codecMetadata = new GifCodecMetadata();
            codecMetadata.agab(this.GetTransparentIndex());
            codecMetadata.afzx((GifCodecColorTableMode)this.GetColorTableMode());
            codecMetadata.agad(this.Comments);
            // A null table stays null. Otherwise each color goes through the shared
            // MetadataColorConverters instance into a new array.
            codecMetadata.anas = this.ColorTable?.Select(MetadataColorConverters.Instance.akjv).ToArray();
            codecMetadata.afzv(this.GetClampedRepeatCount());
            return codecMetadata;
        }

        internal static GifMetadata FromCodecMetadata(GifCodecMetadata gifMetadata)
        {
            // Null input gives null, so callers must handle missing metadata.
            if (gifMetadata == null)
                return null;

            var metadata = new GifMetadata();
            metadata.SetTransparentIndex(gifMetadata.agaa());
            metadata.SetColorTableMode((GifColorTableMode)gifMetadata.afzw());
            metadata.Comments = gifMetadata.agac();
            metadata.ColorTable = gifMetadata.anas?.Select(Color.akhk).ToArray();
            // The value is assigned without clamping. Range limits apply only when exporting,
            // through GetClampedRepeatCount.
            metadata.RepeatCount = gifMetadata.afzu();
            return metadata;
        }

        #endregion

        /// <inheritdoc />
        public GifMetadata Clone()
        {
            var clone = (GifMetadata)this.MemberwiseClone();

            clone.ColorTable = this.ColorTable?.ToArray();
            // ToArray gives the clone a string array. Through IList, entries in it can be
            // replaced, but adding or removing throws NotSupportedException.
            clone.Comments = this.Comments?.ToArray();

            return clone;
        }

        object ICloneable.Clone() => this.Clone();

        [Serializable]
        private sealed partial class MetadataColorConverters
        {
            /// <summary>
            /// This is the single shared instance whose conversion method ToCodecMetadata uses for
            /// each table color.
            /// </summary>
            internal static readonly MetadataColorConverters Instance = new MetadataColorConverters();
        }
    }
}
