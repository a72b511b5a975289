/*
 * Holds the GIF settings for one frame: color table mode, local palette, transparency flag and
 * index, display delay and disposal method. It converts them to and from FrameMetadataInfo.
 * ToFrameDataBag and FromFrameDataBag mirror each other field by field. They cast enums by
 * underlying value and map each palette entry through ToPaletteColor or Color.FromPaletteColor.
 * FrameDelay is the only public setting, and Clone gives a copy whose palette array is separate
 * from the original's.
 */
using System.Linq;

namespace GemBox.Imaging.Gif
{
	/// <summary>
	/// Represents the GIF file frame metadata.
	/// </summary>
	/// <seealso cref="GemBox.Imaging.Gif.GifMetadata"/>
	public sealed class GifFrameMetadata : System.ICloneable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GifFrameMetadata" /> class.
		/// </summary>
		public GifFrameMetadata()
		{
		}

		#endregion

		#region Private Fields

		private GifColorTableMode colorTableMode;

		/// <summary>
		/// Local palette for this frame; null means no local table, and both conversions keep null
		/// as null rather than producing an empty array.
		/// </summary>
		private Color[] localColors;

		private bool usesTransparency;

		/// <summary>
		/// Byte index into the palette, so it ranges from 0 to 255; it is carried through the
		/// conversions even when usesTransparency is false.
		/// </summary>
		private byte transparentColorIndex;

		private System.TimeSpan delay;

		private GifDisposalMethod disposalMethod;

		#endregion

		#region Internal Methods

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
			return this.localColors;
		}

		internal void SetColorTable(Color[] value)
		{
			this.localColors = value;
		}

		internal bool GetUsesTransparency()
		{
			return this.usesTransparency;
		}

		internal void SetUsesTransparency(bool value)
		{
			this.usesTransparency = value;
		}

		internal byte GetTransparentColorIndex()
		{
			return this.transparentColorIndex;
		}

		internal void SetTransparentColorIndex(byte value)
		{
			this.transparentColorIndex = value;
		}

		internal GifDisposalMethod GetDisposalMethod()
		{
			return this.disposalMethod;
		}

		internal void SetDisposalMethod(GifDisposalMethod value)
		{
			this.disposalMethod = value;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the frame display time for GIF file.
		/// </summary>
		/// <value>The frame display time for GIF file.</value>
		public System.TimeSpan FrameDelay
		{
			get { return this.delay; }
			set { this.delay = value; }
		}

		#endregion

		#region Internal Methods

		internal FrameMetadataInfo ToFrameDataBag()
		{
			var frameInfo = new FrameMetadataInfo();

			// Enum casts go by underlying number, so GifColorTableMode and LocationKind, and
			// likewise GifDisposalMethod and FrameDisposal, must keep matching values for a round
			// trip to preserve them.
			frameInfo.SetColorTableMode((LocationKind)this.GetColorTableMode());
			frameInfo.SetDisposal((FrameDisposal)this.GetDisposalMethod());
			frameInfo.SetDelay(this.FrameDelay);
			frameInfo.SetUsesTransparency(this.GetUsesTransparency());
			// Every Color is converted into a new array, so later edits to this frame's array do
			// not show up in the returned info.
			frameInfo.SetPalette(this.GetColorTable() == null ? null : this.GetColorTable().Select(x => x.ToPaletteColor()).ToArray());
			frameInfo.SetTransparentColorIndex(this.GetTransparentColorIndex());

			return frameInfo;
		}

		internal static GifFrameMetadata FromFrameDataBag(FrameMetadataInfo frameMetadata)
		{
			// A null info yields null rather than a metadata object with default values.
			if (frameMetadata == null)
				return null;

			var frame = new GifFrameMetadata();

			frame.SetColorTableMode((GifColorTableMode)frameMetadata.GetColorTableMode());
			frame.SetDisposalMethod((GifDisposalMethod)frameMetadata.GetDisposal());
			frame.FrameDelay = frameMetadata.GetDelay();
			frame.SetUsesTransparency(frameMetadata.GetUsesTransparency());
			frame.SetColorTable(frameMetadata.GetPalette() == null ? null : frameMetadata.GetPalette().Select(x => Color.FromPaletteColor(x)).ToArray());
			frame.SetTransparentColorIndex(frameMetadata.GetTransparentColorIndex());

			return frame;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a new <see cref="GifFrameMetadata"/> that is a copy of the current instance.
		/// </summary>
		/// <returns>A new <see cref="GifFrameMetadata"/> that is a copy of this instance.</returns>
		public GifFrameMetadata Clone()
		{
			var clone = (GifFrameMetadata)this.MemberwiseClone();

			// MemberwiseClone would share the array reference, so the array is copied to keep
			// palette edits on the clone away from the original; null stays null.
			clone.localColors = this.localColors == null ? null : this.localColors.ToArray();

			return clone;
		}

		object System.ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion
	}
}
