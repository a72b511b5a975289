/*
 * Holds the settings of one GIF frame and converts them to and from a GifCodecFrame. The settings
 * are the color table mode, an optional color table, interlacing, the transparent index, the
 * disposal method and the frame delay. ToCodecFrame and FromCodecFrame copy each value across.
 * Enums are cast by their numeric value, and table colors are mapped one by one into a new array.
 * Clone gives the copy its own color table array.
 */
namespace GemBox.Imaging.Gif
{
    using System;
    using System.Linq;

    /// <summary>
    /// Represents the metadata of an animated GIF image frame.
    /// </summary>
    public sealed partial class GifFrameMetadata : ICloneable
    {
        private GifColorTableMode colorTableMode;
        private Color[] colorTable;
        private bool interlaced;
        private byte transparentIndex;
        private GifDisposalMethod disposalMethod;

        internal GifColorTableMode GetColorTableMode()
        {
            return this.colorTableMode;
        }

        internal void SetColorTableMode(GifColorTableMode value)
        {
            this.colorTableMode = value;
        }

        internal Color[] GetColorTable()
        {
            return this.colorTable;
        }

        internal void SetColorTable(Color[] value)
        {
            this.colorTable = value;
        }

        internal bool GetInterlaced()
        {
            return this.interlaced;
        }

        internal void SetInterlaced(bool value)
        {
            this.interlaced = value;
        }

        internal byte GetTransparentIndex()
        {
            return this.transparentIndex;
        }

        internal void SetTransparentIndex(byte value)
        {
            this.transparentIndex = value;
        }

        /// <summary>
        /// Gets and sets the duration of the current frame.
        /// </summary>
        public TimeSpan FrameDelay { get; set; }

        internal GifDisposalMethod GetDisposalMethod()
        {
            return this.disposalMethod;
        }

        internal void SetDisposalMethod(GifDisposalMethod value)
        {
            this.disposalMethod = value;
        }

        #region [Internal methods]

        /// <summary>
        /// The enum casts keep the underlying number, so each GifColorTableMode or
        /// GifDisposalMethod value lands on the codec value with the same number, whether or not it
        /// has a named counterpart.
        /// </summary>
        internal GifCodecFrame ToCodecFrame()
        {
            var codecFrame = new GifCodecFrame();
            codecFrame.mjl((GifCodecColorTableMode)this.GetColorTableMode());
            codecFrame.mjv((GifCodecDisposalMethod)this.GetDisposalMethod());
            codecFrame.mjt(this.FrameDelay);
            codecFrame.mjp(this.GetInterlaced());
            // The null-conditional keeps a missing table as null. Otherwise every color goes
            // through the shared FrameColorConverters instance into a fresh array.
            codecFrame.mjn(this.GetColorTable()?.Select(FrameColorConverters.Instance.akjb).ToArray());
            codecFrame.mjr(this.GetTransparentIndex());
            return codecFrame;
        }

        internal static GifFrameMetadata FromCodecFrame(GifCodecFrame gifFrameMetadata)
        {
            // A null codec frame gives null rather than a default metadata object, so callers must
            // handle a missing frame.
            if (gifFrameMetadata == null)
                return null;

            var metadata = new GifFrameMetadata();
            metadata.SetColorTableMode((GifColorTableMode)gifFrameMetadata.mjk());
            metadata.SetDisposalMethod((GifDisposalMethod)gifFrameMetadata.mju());
            metadata.FrameDelay = gifFrameMetadata.mjs();
            metadata.SetInterlaced(gifFrameMetadata.mjo());
            // This mirrors ToCodecFrame: a null table stays null, and any other table is rebuilt
            // color by color into a new array.
            metadata.SetColorTable(gifFrameMetadata.mjm()?.Select(Color.akhk).ToArray());
            metadata.SetTransparentIndex(gifFrameMetadata.mjq());
            return metadata;
        }

        #endregion

        /// <inheritdoc />
        public GifFrameMetadata Clone()
        {
            // MemberwiseClone copies every field shallowly, so the clone would still point at the
            // same color table array.
            var clone = (GifFrameMetadata)this.MemberwiseClone();

            // Copying the array means that replacing an entry in one object's table does not
            // change the other's.
            clone.colorTable = this.colorTable?.ToArray();

            return clone;
        }

        object ICloneable.Clone() => this.Clone();

        [Serializable]
        private sealed partial class FrameColorConverters
        {
            /// <summary>
            /// This is the single shared instance whose conversion method ToCodecFrame uses for
            /// each table color.
            /// </summary>
            internal static readonly FrameColorConverters Instance = new FrameColorConverters();
        }
    }
}
