/*
 * Holds the file-level GIF settings: repeat count, global color table mode, global palette,
 * background index and comments. It converts them to and from BasicMetadata. ToMetadataBag clamps
 * the repeat count into the ushort range and converts the palette entry by entry. FromMetadataBag
 * reverses each step and returns null for null input. Clone copies the palette and comment
 * collections so the copy can be changed without touching the original.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Imaging.Gif
{
	/// <summary>
	/// Represents the GIF file metadata.
	/// </summary>
	/// <seealso cref="GemBox.Imaging.Gif.GifFrameMetadata"/>
	public sealed class GifMetadata : System.ICloneable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GifMetadata"/> class.
		/// </summary>
		public GifMetadata()
		{
			// A new instance plays once by default, whereas 0 means play until the user stops it.
			this.RepeatCount = 1;
		}

		#endregion

		#region Private Fields

		private int repeat;

		private GifColorTableMode colorTableMode;

		private Color[] globalColors;

		private byte backgroundColorIndex;

		private IList<string> comments;

		#endregion

		#region Internal Properties

		/// <summary>
		/// Fits repeat into 16 bits: negative values become 1, values above 65535 become 65535, and
		/// the rest pass through unchanged, for example -3 gives 1, 70000 gives 65535 and 5 gives
		/// 5.
		/// </summary>
		internal ushort GetClampedRepeatCount()
		{
			if (this.repeat < 0)
				return 1;
			else if (this.repeat > ushort.MaxValue)
				return ushort.MaxValue;
			else
				return (ushort)this.repeat;
		}

		internal GifColorTableMode GetColorTableMode()
		{
			return this.colorTableMode;
		}

		internal void SetColorTableMode(GifColorTableMode value)
		{
			this.colorTableMode = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Color[] GlobalColorTable
		{
			get { return this.globalColors; }
			set { this.globalColors = value; }
		}

		internal byte GetBackgroundIndex()
		{
			return this.backgroundColorIndex;
		}

		internal void SetBackgroundIndex(byte value)
		{
			this.backgroundColorIndex = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal IList<string> Comments
		{
			get { return this.comments; }
			set { this.comments = value; }
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the GIF file repeat count. 
		/// A RepeatCount of 0 instructs an animation to play until the user stops it.
		/// </summary>
		public int RepeatCount
		{
			get { return this.repeat; }
			set { this.repeat = value; }
		}

		#endregion

		#region Internal Methods

		internal BasicMetadata ToMetadataBag()
		{
			var internalMetadata = new BasicMetadata();

			internalMetadata.SetBackgroundIndex(this.GetBackgroundIndex());
			// The cast keeps the numeric value, so GifColorTableMode and LocationKind must agree
			// value for value; the reverse cast in FromMetadataBag relies on the same match.
			internalMetadata.SetColorTableMode((LocationKind)this.GetColorTableMode());
			internalMetadata.SetComments(this.Comments);
			internalMetadata.Palette = this.GlobalColorTable == null ? null : this.GlobalColorTable.Select(x => x.ToPaletteColor()).ToArray();
			// The clamped value is written instead of repeat, so a RepeatCount outside 0 to 65535
			// comes back changed after a round trip through BasicMetadata.
			internalMetadata.SetRepeatCount(this.GetClampedRepeatCount());

			return internalMetadata;
		}

		internal static GifMetadata FromMetadataBag(BasicMetadata internalMetadata)
		{
			if (internalMetadata == null)
				return null;

			var fileMetadata = new GifMetadata();

			fileMetadata.SetBackgroundIndex(internalMetadata.GetBackgroundIndex());
			fileMetadata.SetColorTableMode((GifColorTableMode)internalMetadata.GetColorTableMode());
			fileMetadata.Comments = internalMetadata.GetComments();
			fileMetadata.GlobalColorTable = internalMetadata.Palette == null ? null : internalMetadata.Palette.Select(x => Color.FromPaletteColor(x)).ToArray();
			fileMetadata.RepeatCount = internalMetadata.GetRepeatCount();

			return fileMetadata;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a new <see cref="GifMetadata"/> that is a copy of the current instance.
		/// </summary>
		/// <returns>A new <see cref="GifMetadata"/> that is a copy of this instance.</returns>
		public GifMetadata Clone()
		{
			var clone = (GifMetadata)this.MemberwiseClone();

			clone.globalColors = this.globalColors == null ? null : this.globalColors.ToArray();
			// Comments are copied into a string array, so the clone's list is separate from the
			// original's, but as an array it has a fixed size.
			clone.comments = this.comments == null ? null : this.comments.ToArray();

			return clone;
		}

		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion
	}
}
