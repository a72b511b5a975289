using System;
using System.Linq;

namespace GemBox.Imaging.Gif
{
    /// <summary>
    /// Represents the metadata of a <see cref="Gif">Graphics Interchange Format (GIF)</see> frame.
    /// </summary>
    public sealed class GifFrameMetadata : ICloneable
    {
        private GifColorTableMode colorTableMode;
        private Color[] localColors;
        private bool userInputFlag;
        private byte transparentIndex;
        private GifDisposalMethod disposalMethod;

        /// <summary>Initializes a new instance of the <see cref="GifFrameMetadata"/> class.</summary>
        public GifFrameMetadata()
        {
        }

        internal GifColorTableMode GetColorTableMode()
        {
            return colorTableMode;
        }

        internal void SetColorTableMode(GifColorTableMode value)
        {
            colorTableMode = value;
        }

        internal Color[] GetLocalColors()
        {
            return localColors;
        }

        internal void SetLocalColors(Color[] value)
        {
            localColors = value;
        }

        internal bool GetUserInputFlag()
        {
            return userInputFlag;
        }

        internal void SetUserInputFlag(bool value)
        {
            userInputFlag = value;
        }

        internal byte GetTransparentIndex()
        {
            return transparentIndex;
        }

        internal void SetTransparentIndex(byte value)
        {
            transparentIndex = value;
        }

        /// <summary>
        /// Gets or sets the delay to wait before processing the next frame.
        /// </summary>
        /// <value>Delay to wait before processing the next frame.</value>
        public TimeSpan FrameDelay { get; set; }

        internal GifDisposalMethod GetDisposalMethod()
        {
            return disposalMethod;
        }

        internal void SetDisposalMethod(GifDisposalMethod value)
        {
            disposalMethod = value;
        }

        /// <summary>
        /// The enum casts keep the numeric value, so each frame enum must keep the same values as
        /// its block counterpart.
        /// </summary>
        internal GifFrameBlock ToFrameBlock()
        {
            var block = new GifFrameBlock();
            block.SetColorTableKind((GifColorTableKind)GetColorTableMode());
            block.SetDisposalKind((GifDisposalKind)GetDisposalMethod());
            block.SetDelay(FrameDelay);
            block.SetUserInputFlag(GetUserInputFlag());
            // A null colour list stays null in the block, and a non-null one becomes a new palette
            // array in the same order.
            block.SetPalette(GetLocalColors()?.Select(color => color.ToPaletteEntry()).ToArray());
            block.SetTransparentIndex(GetTransparentIndex());
            return block;
        }

        /// <summary>
        /// Turns a block back into metadata, mirroring ToFrameBlock field for field. A null block
        /// gives null rather than default settings.
        /// </summary>
        internal static GifFrameMetadata FromFrameBlock(GifFrameBlock block)
        {
            if (block == null)
                return null;

            var metadata = new GifFrameMetadata();
            metadata.SetColorTableMode((GifColorTableMode)block.GetColorTableKind());
            metadata.SetDisposalMethod((GifDisposalMethod)block.GetDisposalKind());
            metadata.FrameDelay = block.GetDelay();
            metadata.SetUserInputFlag(block.GetUserInputFlag());
            // A block without a palette leaves the local colours null.
            metadata.SetLocalColors(block.GetPalette()?.Select(Color.FromPaletteEntry).ToArray());
            metadata.SetTransparentIndex(block.GetTransparentIndex());
            return metadata;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public GifFrameMetadata Clone()
        {
            // MemberwiseClone copies the array reference, so the colours get their own array
            // below. Changing the clone's colour array then leaves this instance's array
            // unchanged.
            var cloned = (GifFrameMetadata)this.MemberwiseClone();
            cloned.localColors = localColors?.ToArray();
            return cloned;
        }

        object ICloneable.Clone() => this.Clone();
    }
}
