using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Imaging.Gif
{
	/// <summary>
	/// Represents meta-data for a GIF frame.
	/// </summary>
	public sealed class GifFrameMetadata : ICloneable
	{
		private GifColorTableMode colorTableMode;
		private Color[] colorTable;
		private bool hasTransparency;
		private byte transparentColorIndex;
		private GifDisposalMethod disposalMethod;

		#region GifColorTableMode

		internal GifColorTableMode GetColorTableMode() => colorTableMode;
		internal void SetColorTableMode(GifColorTableMode value) => colorTableMode = value;

		#endregion

		#region ColorTable

		internal Color[] GetColors() => colorTable;
		internal void SetColors(Color[] value) => colorTable = value;

		#endregion

		#region HasTransparency

		internal bool GetHasTransparency() => hasTransparency;
		internal void SetHasTransparency(bool value) => hasTransparency = value;

		#endregion

		#region TransparentColorIndex

		internal byte GetTransparentIndex() => transparentColorIndex;
		internal void SetTransparentIndex(byte value) => transparentColorIndex = value;

		#endregion

		#region FrameDelay

		/// <summary>
		/// Gets or sets the delay between frame contents.
		/// </summary>
		/// <value>The delay between frame contents.</value>
		public TimeSpan FrameDelay { get; set; }

		#endregion

		#region DisposalMethod

		internal GifDisposalMethod GetDisposalMethod() => disposalMethod;
		internal void SetDisposalMethod(GifDisposalMethod value) => disposalMethod = value;

		#endregion

		/// <summary>
		/// Copies every frame setting into the native control. FrameDelay is passed through as a
		/// TimeSpan.
		/// </summary>
		internal GifFrameControl ToNative()
		{
			var metadata = new GifFrameControl();

			metadata.SetContext((ColorTableScope)this.GetColorTableMode());
			metadata.SetPolicy((OrientationValue)this.GetDisposalMethod());
			metadata.SetTimeout(this.FrameDelay);
			metadata.SetIsEnabled(this.GetHasTransparency());
			// A null palette stays null rather than becoming an empty array.
			metadata.SetEntries(this.GetColors()?.Select(c => c.ToPaletteEntry()).ToArray());
			metadata.SetLevel(this.GetTransparentIndex());

			return metadata;
		}

		/// <summary>
		/// Returns null for null input, so callers must check the result.
		/// </summary>
		internal static GifFrameMetadata FromNative(GifFrameControl metadata)
		{
			if (metadata != null)
			{
				return new GifFrameMetadata {
					colorTableMode = (GifColorTableMode)metadata.GetContext(),
					disposalMethod = (GifDisposalMethod)metadata.GetPolicy(),
					FrameDelay = metadata.GetTimeout(),
					hasTransparency = metadata.GetIsEnabled(),
					colorTable = metadata.GetEntries()?.Select(c => Color.FromPaletteEntry(c)).ToArray(),
					transparentColorIndex = metadata.GetLevel(),
				};
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the GIF image meta-data.
		/// </summary>
		/// <returns>A copy of the current GIF image meta-data.</returns>
		public GifFrameMetadata Clone()
		{
			// MemberwiseClone would share the palette array, so the palette is copied to keep
			// changes in the clone out of the original.
			var result = (GifFrameMetadata)this.MemberwiseClone();
			result.colorTable = this.colorTable?.ToArray();
			return result;
		}

		object ICloneable.Clone() => this.Clone();
	}

	/// <summary>
	/// Represents meta-data for a GIF image.
	/// </summary>
	public sealed class GifMetadata : ICloneable
	{
		private GifColorTableMode colorTableMode;
		private Color[] colorTable;
		private byte transparentColorIndex;
		private IList<string> commentExtensions;

		#region ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="GifMetadata"/> class with a default repeat count of 1.
		/// </summary>
		public GifMetadata()
		{
			// The default repeat count is 1.
			this.RepeatCount = 1;
		}

		#endregion

		#region RepeatCount
		/// <summary>
		/// Fits RepeatCount into a ushort. For example, -5 becomes 1, 70000 becomes 65535, and 0
		/// stays 0.
		/// </summary>
		internal ushort GetClampedRepeatCount()
		{
			if (RepeatCount < 0)
				return 1;
			else if (RepeatCount > ushort.MaxValue)
				return ushort.MaxValue;
			else
				return (ushort)RepeatCount;
		}

		/// <summary>
		/// Gets or sets the number of times to play the entire animation.
		/// </summary>
		/// <value>The repeat count.</value>
		public int RepeatCount { get; set; }

		#endregion

		#region ColorTableMode

		internal GifColorTableMode GetColorTableMode() => colorTableMode;
		internal void SetColorTableMode(GifColorTableMode value) => colorTableMode = value;

		#endregion

		#region ColorTable

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Color[] Palette { get => colorTable; set => colorTable = value; }

		#endregion

		#region TransparentColorIndex

		internal byte GetTransparentIndex() => transparentColorIndex;
		internal void SetTransparentIndex(byte value) => transparentColorIndex = value;

		#endregion

		#region CommentExtensions

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal IList<string> Comments { get => commentExtensions; set => commentExtensions = value; }

		#endregion

		internal ColorTable ToNative()
		{
			var metadata = new ColorTable();

			metadata.SetTransparentIndex(this.GetTransparentIndex());
			metadata.SetColorTableMode((ColorTableScope)this.GetColorTableMode());
			metadata.SetComments(Comments);
			metadata.Entries = this.Palette?.Select(c => c.ToPaletteEntry()).ToArray();
			// The clamped value is written, so out-of-range counts are never stored as they are.
			metadata.SetRepeatCount(this.GetClampedRepeatCount());

			return metadata;
		}

		internal static GifMetadata FromNative(ColorTable metadata)
		{
			if (metadata != null)
			{
				// RepeatCount is read back without clamping.
				return new GifMetadata {
					transparentColorIndex = metadata.GetTransparentIndex(),
					colorTableMode = (GifColorTableMode)metadata.GetColorTableMode(),
					commentExtensions = metadata.GetComments(),
					colorTable = metadata.Entries?.Select(c => Color.FromPaletteEntry(c)).ToArray(),
					RepeatCount = metadata.GetRepeatCount(),
				};
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the GIF image meta-data.
		/// </summary>
		/// <returns>A copy of the current GIF image meta-data.</returns>
		public GifMetadata Clone()
		{
			var result = (GifMetadata)this.MemberwiseClone();
			result.colorTable = this.colorTable?.ToArray();
			// The comments are copied into an array. The clone's Comments list is therefore
			// fixed-size, and Add or Remove on it throws NotSupportedException.
			result.commentExtensions = this.commentExtensions?.ToArray();
			return result;
		}

		object ICloneable.Clone() => this.Clone();
	}
}
