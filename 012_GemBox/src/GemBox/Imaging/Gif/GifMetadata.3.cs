using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Imaging.Gif
{
    /// <summary>
    /// Represents the metadata of a <see cref="Gif">Graphics Interchange Format (GIF)</see>.
    /// </summary>
    public sealed class GifMetadata : ICloneable
    {
        private GifColorTableMode colorTableMode;
        private byte transparentIndex;

        /// <summary>Initializes a new instance of the <see cref="GifMetadata"/> class.</summary>
        public GifMetadata()
        {
            // Defaults to one pass through the frames, since 0 means looping until the user stops
            // it.
            RepeatCount = 1;
        }

        /// <summary>
        /// Fits RepeatCount into the 16-bit range the block stores. For example, -5 gives 1, 70000
        /// gives 65535, and 0 stays 0 (continuous).
        /// </summary>
        internal ushort GetRepeatCountClamped()
        {
            if (RepeatCount < 0)
                return 1;

            if (RepeatCount > 65535)
                return 65535;

            return (ushort)RepeatCount;
        }

        /// <summary>
        /// Gets or sets the number of times to cycle through all image frames.
        /// A value of <c>0</c> indicates to cycle continuously until stopped by the user.
        /// </summary>
        /// <value>Number of times to cycle through all image frames.</value>
        public int RepeatCount { get; set; }

        internal GifColorTableMode GetColorTableMode()
        {
            return colorTableMode;
        }

        internal void SetColorTableMode(GifColorTableMode value)
        {
            colorTableMode = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Color[] LocalColors { get; set; }

        internal byte GetTransparentIndex()
        {
            return transparentIndex;
        }

        internal void SetTransparentIndex(byte value)
        {
            transparentIndex = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IList<string> Comments { get; set; }

        /// <summary>
        /// The enum cast keeps the numeric value, so both enums must keep matching values. A null
        /// colour list stays null in the block.
        /// </summary>
        internal GifImageBlock ToImageBlock()
        {
            var block = new GifImageBlock();
            block.SetTransparentIndex(GetTransparentIndex());
            block.SetColorTableKind((GifColorTableKind)GetColorTableMode());
            block.SetComments(Comments);
            block.Palette = LocalColors?.Select(color => color.ToPaletteEntry()).ToArray();
            block.SetRepeatCount(GetRepeatCountClamped());
            return block;
        }

        internal static GifMetadata FromImageBlock(GifImageBlock block)
        {
            if (block == null)
                return null;

            var metadata = new GifMetadata();
            metadata.SetTransparentIndex(block.GetTransparentIndex());
            metadata.SetColorTableMode((GifColorTableMode)block.GetColorTableKind());
            metadata.Comments = block.GetComments();
            metadata.LocalColors = block.Palette?.Select(Color.FromPaletteEntry).ToArray();
            // The stored count is read back as is, with no clamping.
            metadata.RepeatCount = block.GetRepeatCount();
            return metadata;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public GifMetadata Clone()
        {
            // MemberwiseClone shares references, so the colours and comments are copied into new
            // arrays. The clone's comments are a fixed-size array, so adding or removing items
            // throws, while replacing an item works.
            var cloned = (GifMetadata)this.MemberwiseClone();
            cloned.LocalColors = LocalColors?.ToArray();
            cloned.Comments = Comments?.ToArray();
            return cloned;
        }

        object ICloneable.Clone() => this.Clone();
    }
}
