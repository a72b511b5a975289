/*
 * Holds the settings of a picture fill: the picture content, its resolution and rotation
 * behaviour, an optional source crop rectangle, and one of two layout modes, either stretch insets
 * or tiling offsets, scale, alignment and mirroring. Each property writes its backing field
 * through SetAndNotifyIfDifferent, inherited from FillDataBase, and static delegates expose
 * reading or writing of the properties. TileAsTexture links the two modes: setting it to true or
 * false clears the fields of the mode it turns off. Equals and GetHashCode cover every field, so
 * two instances with the same settings count as equal and hash alike.
 */
using System;

namespace GemBox.Presentation
{
	internal sealed class PictureFillFormatData : FillDataBase, IEquatable<PictureFillFormatData>
	{
		/// <summary>
		/// Identifies this data as a picture fill; GetHashCode mixes it in, so a picture fill
		/// hashes apart from other fill kinds whose field hashes happen to match.
		/// </summary>
		public override FillType FillDataType => FillType.Picture;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PictureContent pictureContent;
		public PictureContent PictureContent
		{
			get => this.pictureContent;
			set => this.SetAndNotifyIfDifferent(ref this.pictureContent, value);
		}
		/// <summary>
		/// Static accessor delegates let code read or write the property by passing a ready-made
		/// delegate instead of writing its own lambda; the same pattern repeats for the properties
		/// below.
		/// </summary>
		public static readonly Func<PictureFillFormatData, PictureContent> PictureContentGet = x => x.PictureContent;
		public static readonly Action<PictureFillFormatData, PictureContent> PictureContentSet = (x, y) => x.PictureContent = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int? dpi;
		public int? Dpi
		{
			get => this.dpi;
			set => this.SetAndNotifyIfDifferent(ref this.dpi, value);
		}
		public static readonly Func<PictureFillFormatData, int?> DpiGet = x => x.Dpi;
		public static readonly Action<PictureFillFormatData, int?> DpiSet = (x, y) => x.Dpi = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool? rotateWithShape;
		public bool? RotateWithShape
		{
			get => this.rotateWithShape;
			set => this.SetAndNotifyIfDifferent(ref this.rotateWithShape, value);
		}
		public static readonly Func<PictureFillFormatData, bool?> RotateWithShapeGet = x => x.RotateWithShape;
		public static readonly Action<PictureFillFormatData, bool?> RotateWithShapeSet = (x, y) => x.RotateWithShape = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ImageRectangle? srcRect;
		public ImageRectangle? SourceRectangle
		{
			get =>  this.srcRect;
			set => this.SetAndNotifyIfDifferent(ref this.srcRect, value);
		}
		public static readonly Func<PictureFillFormatData, ImageRectangle?> SourceRectangleGet = x => x.SourceRectangle;
        public static readonly Action<PictureFillFormatData, ImageRectangle?> SourceRectangleSet = (x, y) => x.SourceRectangle = y;
        /// <summary>
        /// Takes a non-nullable rectangle and lifts it into the nullable property, so it fits where
        /// an Action over plain ImageRectangle is needed; through this delegate the rectangle can
        /// never be cleared to null.
        /// </summary>
        public static readonly Action<PictureFillFormatData, ImageRectangle> SetSourceRectangle = (x, y) => x.SourceRectangle = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool? tileAsTexture;
		public bool? TileAsTexture
		{
			get => this.tileAsTexture;
			// The value is stored first, then the switch reads the stored field: true drops the
			// four stretch insets, false drops all six tiling fields, and null keeps both groups.
			// For example, setting true while StretchLeft is 0.1 leaves StretchLeft null.
			set
			{
				// A named constant supplies the switch's constant pattern for the true case of the
				// nullable bool; false falls through to default.
				const bool True = true;

				this.SetAndNotifyIfDifferent(ref this.tileAsTexture, value);

				switch (this.tileAsTexture)
				{
					case null:
						break;

					case True:
						// The clearing writes backing fields directly rather than through the
						// property setters, so SetAndNotifyIfDifferent is not called for them; it
						// also runs when the new value equals the old one.
						this.stretchLeft = null;
						this.stretchRight = null;
						this.stretchTop = null;
						this.stretchBottom = null;
						break;

					default:
						// Only false reaches here, since null is handled by the first case.
						this.tilingOffsetX = null;
						this.tilingScaleX = null;
						this.tilingOffsetY = null;
						this.tilingScaleY = null;
						this.tilingAlignment = null;
						this.tilingMirrorType = null;
						break;
				}
			}
		}
		public static readonly Func<PictureFillFormatData, bool?> TileAsTextureGet = x => x.TileAsTexture;
		public static readonly Action<PictureFillFormatData, bool?> TileAsTextureSet = (x, y) => x.TileAsTexture = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private double? stretchLeft;
		public double? StretchLeft
		{
			get => this.stretchLeft;
			set => this.SetAndNotifyIfDifferent(ref this.stretchLeft, value);
		}
		public static readonly Action<PictureFillFormatData, double?> StretchLeftSet = (x, y) => x.StretchLeft = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private double? stretchRight;
		public double? StretchRight
		{
			get => this.stretchRight;
			set => this.SetAndNotifyIfDifferent(ref this.stretchRight, value);
		}
		public static readonly Action<PictureFillFormatData, double?> StretchRightSet = (x, y) => x.StretchRight = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private double? stretchTop;
		public double? StretchTop
		{
			get => this.stretchTop;
			set => this.SetAndNotifyIfDifferent(ref this.stretchTop, value);
		}
		public static readonly Action<PictureFillFormatData, double?> StretchTopSet = (x, y) => x.StretchTop = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private double? stretchBottom;
		public double? StretchBottom
		{
			get => this.stretchBottom;
			set => this.SetAndNotifyIfDifferent(ref this.stretchBottom, value);
		}
		public static readonly Action<PictureFillFormatData, double?> StretchBottomSet = (x, y) => x.StretchBottom = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private Length? tilingOffsetX;
		public Length? TilingOffsetX
		{
			get => this.tilingOffsetX;
			set => this.SetAndNotifyIfDifferent(ref this.tilingOffsetX, value);
		}
		public static readonly Action<PictureFillFormatData, Length?> TilingOffsetXSet = (x, y) => x.TilingOffsetX = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private double? tilingScaleX;
		public double? TilingScaleX
		{
			get => this.tilingScaleX;
			set => this.SetAndNotifyIfDifferent(ref this.tilingScaleX, value);
		}
		public static readonly Action<PictureFillFormatData, double?> TilingScaleXSet = (x, y) => x.TilingScaleX = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private Length? tilingOffsetY;
		public Length? TilingOffsetY
		{
			get => this.tilingOffsetY;
			set => this.SetAndNotifyIfDifferent(ref this.tilingOffsetY, value);
		}
		public static readonly Action<PictureFillFormatData, Length?> TilingOffsetYSet = (x, y) => x.TilingOffsetY = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private double? tilingScaleY;
		public double? TilingScaleY
		{
			get => this.tilingScaleY;
			set => this.SetAndNotifyIfDifferent(ref this.tilingScaleY, value);
		}
		public static readonly Action<PictureFillFormatData, double?> TilingScaleYSet = (x, y) => x.TilingScaleY = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private RectangleAlignment? tilingAlignment;
		public RectangleAlignment? TilingAlignment
		{
			get => this.tilingAlignment;
			set => this.SetAndNotifyIfDifferent(ref this.tilingAlignment, value);
		}
		public static readonly Action<PictureFillFormatData, RectangleAlignment?> TilingAlignmentSet = (x, y) => x.TilingAlignment = y;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private TileMirrorTypes? tilingMirrorType;
		public TileMirrorTypes? TilingMirrorType
		{
			get => this.tilingMirrorType;
			set => this.SetAndNotifyIfDifferent(ref this.tilingMirrorType, value);
		}
		public static readonly Action<PictureFillFormatData, TileMirrorTypes?> TilingMirrorTypeSet = (x, y) => x.TilingMirrorType = y;

		/// <summary>
		/// A null or a fill of another kind becomes null through the cast, so the typed overload
		/// returns false for it.
		/// </summary>
		public override bool Equals(FillDataBase other) => this.Equals(other as PictureFillFormatData);

		/// <summary>
		/// The same reference is equal at once; otherwise every field must match, PictureContent by
		/// reference and the rest by value, where two nulls match and a null never matches a value.
		/// </summary>
		public bool Equals(PictureFillFormatData other)
		{
			return ReferenceEquals(this, other)
				|| other != null
					&& ReferenceEquals(this.pictureContent, other.pictureContent)
					&& this.dpi == other.dpi
					&& this.rotateWithShape == other.rotateWithShape
					&& this.srcRect == other.srcRect
					&& this.tileAsTexture == other.tileAsTexture
					&& this.stretchLeft == other.stretchLeft
					&& this.stretchRight == other.stretchRight
					&& this.stretchTop == other.stretchTop
					&& this.stretchBottom == other.stretchBottom

					&& this.tilingOffsetX == other.tilingOffsetX
					&& this.tilingScaleX == other.tilingScaleX
					&& this.tilingOffsetY == other.tilingOffsetY
					&& this.tilingScaleY == other.tilingScaleY
					&& this.tilingAlignment == other.tilingAlignment
					&& this.tilingMirrorType == other.tilingMirrorType;
		}

		/// <summary>
		/// Hashes the fill type and every field, with 0 for each null, so instances that are equal
		/// under Equals hash alike; the same PictureContent reference always yields the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCombiner.GetHashCodeHelper(new int[] {
				this.FillDataType.GetHashCode(),
				this.pictureContent?.GetHashCode() ?? 0,
				this.dpi?.GetHashCode() ?? 0,
				this.rotateWithShape?.GetHashCode() ?? 0,
				this.srcRect?.GetHashCode() ?? 0,
				this.tileAsTexture?.GetHashCode() ?? 0,
				this.stretchLeft?.GetHashCode() ?? 0,
				this.stretchRight?.GetHashCode() ?? 0,
				this.stretchTop?.GetHashCode() ?? 0,
				this.stretchBottom?.GetHashCode() ?? 0,

				this.tilingOffsetX?.GetHashCode() ?? 0,
				this.tilingScaleX?.GetHashCode() ?? 0,
				this.tilingOffsetY?.GetHashCode() ?? 0,
				this.tilingScaleY?.GetHashCode() ?? 0,
				this.tilingAlignment?.GetHashCode() ?? 0,
				this.tilingMirrorType?.GetHashCode() ?? 0 });
		}
	}
}
