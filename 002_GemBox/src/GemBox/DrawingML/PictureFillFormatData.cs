/*
 * Describes a picture fill: the picture source, DPI, rotation flag, an optional source rectangle,
 * and one of two placement modes, stretch insets or tiling parameters. TileAsTexture chooses the
 * mode, and setting it to true or false discards the other mode's settings so the two never
 * coexist after a switch. SetSourceRectangle clears the stretch insets in the same way. Every
 * setting but the Xml string takes part in equality and hashing. The picture source is compared by
 * reference, not by content. Setters route through PdfObjectExtensions2.Assign, and static
 * delegate pairs give generic access to each property.
 */
using System;
using System.Diagnostics;

namespace GemBox.DrawingML
{
	/// <summary>
	/// Represents the picture fill DrawingML formatting options.
	/// </summary>
	internal sealed class PictureFillFormatData : FillStyleBase, IEquatable<PictureFillFormatData>
	{
		public static readonly Func<PictureFillFormatData, PictureSource> PictureContentGet = data => data.PictureContent;
		public static readonly Action<PictureFillFormatData, PictureSource> PictureContentSet = (data, value) => data.PictureContent = value;

		public static readonly Func<PictureFillFormatData, Nullable<int>> DpiGet = data => data.Dpi;
		public static readonly Action<PictureFillFormatData, Nullable<int>> DpiSet = (data, value) => data.Dpi = value;

		public static readonly Func<PictureFillFormatData, Nullable<bool>> RotateWithShapeGet = data => data.RotateWithShape;
		public static readonly Action<PictureFillFormatData, Nullable<bool>> RotateWithShapeSet = (data, value) => data.RotateWithShape = value;

		public static readonly Func<PictureFillFormatData, Nullable<bool>> TileAsTextureGet = data => data.TileAsTexture;
		public static readonly Action<PictureFillFormatData, Nullable<bool>> TileAsTextureSet = (data, value) => data.TileAsTexture = value;

		/// <summary>
		/// Stretch and tiling accessors are grouped as setter-then-getter pairs; each one simply
		/// forwards to the instance property.
		/// </summary>
		public static readonly Action<PictureFillFormatData, Nullable<double>> StretchLeftSet = (data, value) => data.StretchLeft = value;
		public static readonly Func<PictureFillFormatData, Nullable<double>> StretchLeftGet = data => data.StretchLeft;
		public static readonly Action<PictureFillFormatData, Nullable<double>> StretchRightSet = (data, value) => data.StretchRight = value;
		public static readonly Func<PictureFillFormatData, Nullable<double>> StretchRightGet = data => data.StretchRight;
		public static readonly Action<PictureFillFormatData, Nullable<double>> StretchTopSet = (data, value) => data.StretchTop = value;
		public static readonly Func<PictureFillFormatData, Nullable<double>> StretchTopGet = data => data.StretchTop;
		public static readonly Action<PictureFillFormatData, Nullable<double>> StretchBottomSet = (data, value) => data.StretchBottom = value;
		public static readonly Func<PictureFillFormatData, Nullable<double>> StretchBottomGet = data => data.StretchBottom;

		public static readonly Action<PictureFillFormatData, Nullable<double>> TilingOffsetXSet = (data, value) => data.TilingOffsetX = value;
		public static readonly Func<PictureFillFormatData, Nullable<double>> TilingOffsetXGet = data => data.TilingOffsetX;
		public static readonly Action<PictureFillFormatData, Nullable<double>> TilingScaleXSet = (data, value) => data.TilingScaleX = value;
		public static readonly Func<PictureFillFormatData, Nullable<double>> TilingScaleXGet = data => data.TilingScaleX;
		public static readonly Action<PictureFillFormatData, Nullable<double>> TilingOffsetYSet = (data, value) => data.TilingOffsetY = value;
		public static readonly Func<PictureFillFormatData, Nullable<double>> TilingOffsetYGet = data => data.TilingOffsetY;
		public static readonly Action<PictureFillFormatData, Nullable<double>> TilingScaleYSet = (data, value) => data.TilingScaleY = value;
		public static readonly Func<PictureFillFormatData, Nullable<double>> TilingScaleYGet = data => data.TilingScaleY;
		public static readonly Action<PictureFillFormatData, Nullable<TextAnchor>> TilingAlignmentSet = (data, value) => data.TilingAlignment = value;
		public static readonly Func<PictureFillFormatData, Nullable<TextAnchor>> TilingAlignmentGet = data => data.TilingAlignment;
		public static readonly Action<PictureFillFormatData, Nullable<FlipMode>> TilingMirrorTypeSet = (data, value) => data.TilingMirrorType = value;
		public static readonly Func<PictureFillFormatData, Nullable<FlipMode>> TilingMirrorTypeGet = data => data.TilingMirrorType;

		/// <summary>
		/// Plain get/set of the nullable source rectangle; unlike SetSourceRectangle below, this
		/// setter leaves the stretch insets untouched.
		/// </summary>
		public static readonly Func<PictureFillFormatData, Nullable<DoubleQuad>> SourceRectangleGet = data => data.SourceRectangle;

		public static readonly Action<PictureFillFormatData, Nullable<DoubleQuad>> SourceRectangleSet = (data, value) => data.SourceRectangle = value;

		/// <summary>
		/// Sets the rectangle through the property, then nulls the four stretch fields directly,
		/// bypassing their Assign-based setters. Example: with StretchLeft = 0.1 and StretchTop =
		/// 0.2, calling this leaves only the new SourceRectangle set and both insets null. The
		/// non-nullable DoubleQuad argument converts implicitly to the nullable property.
		/// </summary>
		public static readonly Action<PictureFillFormatData, DoubleQuad> SetSourceRectangle = (data, value) =>
		{
			data.SourceRectangle = value;
			data.stretchLeft = null;
			data.stretchRight = null;
			data.stretchTop = null;
			data.stretchBottom = null;
		};


		/// <summary>
		/// Auto-property with no backing field attribute; it is excluded from Equals and
		/// GetHashCode, so two fills differing only in Xml compare equal.
		/// </summary>
		internal string Xml { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PictureSource pictureContent;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> dpi;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<bool> rotateWithShape;
		/// <summary>
		/// Source rectangle storage; a nullable struct, so it is compared with lifted ==.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<DoubleQuad> srcRect;

		/// <summary>
		/// Null means no mode chosen, true means tiled, false means stretched; see the
		/// TileAsTexture setter.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<bool> tileAsTexture;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> stretchLeft;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> stretchRight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> stretchTop;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> stretchBottom;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> tilingOffsetX;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> tilingScaleX;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> tilingOffsetY;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> tilingScaleY;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<TextAnchor> tilingAlignment;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<FlipMode> tilingMirrorType;


		/// <summary>
		/// Always reports Picture; GetHashCode mixes this value in first.
		/// </summary>
		public override FillKind FillDataType
		{
			get
			{
				return FillKind.Picture;
			}
		}

		public PictureSource PictureContent
		{
			get { return pictureContent; }
			set { PdfObjectExtensions2.Assign(this, ref pictureContent, value); }
		}

		public Nullable<int> Dpi
		{
			get { return dpi; }
			set { PdfObjectExtensions2.Assign(this, ref dpi, value); }
		}

		public Nullable<bool> RotateWithShape
		{
			get { return rotateWithShape; }
			set { PdfObjectExtensions2.Assign(this, ref rotateWithShape, value); }
		}

		public Nullable<DoubleQuad> SourceRectangle
		{
			get { return srcRect; }
			set { PdfObjectExtensions2.Assign(this, ref srcRect, value); }
		}

		/// <summary>
		/// Assign runs first, then the branch reads the stored field, so the clearing follows
		/// whatever value was actually stored. True drops the four stretch insets, false drops all
		/// six tiling fields, and null keeps both groups. Example: with TilingScaleX = 1.5 set,
		/// assigning false leaves TilingScaleX null.
		/// </summary>
		public Nullable<bool> TileAsTexture
		{
			get { return tileAsTexture; }
			set
			{
				PdfObjectExtensions2.Assign(this, ref tileAsTexture, value);

				// Cleared fields are written directly, not through their property setters.
				if (tileAsTexture is true)
				{
					stretchLeft = null;
					stretchRight = null;
					stretchTop = null;
					stretchBottom = null;
				}
				else if (tileAsTexture is false)
				{
					tilingOffsetX = null;
					tilingScaleX = null;
					tilingOffsetY = null;
					tilingScaleY = null;
					tilingAlignment = null;
					tilingMirrorType = null;
				}
			}
		}

		/// <summary>
		/// A stretch inset is discarded when TileAsTexture becomes true or SetSourceRectangle runs.
		/// </summary>
		public Nullable<double> StretchLeft
		{
			get { return stretchLeft; }
			set { PdfObjectExtensions2.Assign(this, ref stretchLeft, value); }
		}

		public Nullable<double> StretchRight
		{
			get { return stretchRight; }
			set { PdfObjectExtensions2.Assign(this, ref stretchRight, value); }
		}

		public Nullable<double> StretchTop
		{
			get { return stretchTop; }
			set { PdfObjectExtensions2.Assign(this, ref stretchTop, value); }
		}

		public Nullable<double> StretchBottom
		{
			get { return stretchBottom; }
			set { PdfObjectExtensions2.Assign(this, ref stretchBottom, value); }
		}

		/// <summary>
		/// Tiling fields are discarded when TileAsTexture becomes false.
		/// </summary>
		public Nullable<double> TilingOffsetX
		{
			get { return tilingOffsetX; }
			set { PdfObjectExtensions2.Assign(this, ref tilingOffsetX, value); }
		}
		public Nullable<double> TilingScaleX
		{
			get { return tilingScaleX; }
			set { PdfObjectExtensions2.Assign(this, ref tilingScaleX, value); }
		}

		public Nullable<double> TilingOffsetY
		{
			get { return tilingOffsetY; }
			set { PdfObjectExtensions2.Assign(this, ref tilingOffsetY, value); }
		}

		public Nullable<double> TilingScaleY
		{
			get { return tilingScaleY; }
			set { PdfObjectExtensions2.Assign(this, ref tilingScaleY, value); }
		}

		public Nullable<TextAnchor> TilingAlignment
		{
			get { return tilingAlignment; }
			set { PdfObjectExtensions2.Assign(this, ref tilingAlignment, value); }
		}

		public Nullable<FlipMode> TilingMirrorType
		{
			get { return tilingMirrorType; }
			set { PdfObjectExtensions2.Assign(this, ref tilingMirrorType, value); }
		}


		/// <summary>
		/// A non-picture fill casts to null here and compares unequal.
		/// </summary>
		public override bool Equals(FillStyleBase other)
		{
			return this.Equals(other as PictureFillFormatData);
		}

		/// <summary>
		/// Same reference is equal at once. pictureContent is compared by reference identity
		/// through the object casts, so two distinct PictureSource objects are unequal even if
		/// their content matches. All nullable fields use lifted ==, so doubles must match exactly
		/// and null equals only null.
		/// </summary>
		public bool Equals(PictureFillFormatData other)
		{
			return (object) this == (object) other || (
				other != null &&
				(object) this.pictureContent == (object) other.pictureContent &&
				this.dpi == other.dpi &&
				this.rotateWithShape == other.rotateWithShape &&
				this.srcRect == other.srcRect &&
				this.tileAsTexture == other.tileAsTexture &&
				this.stretchLeft == other.stretchLeft &&
				this.stretchRight == other.stretchRight &&
				this.stretchTop == other.stretchTop &&
				this.stretchBottom == other.stretchBottom &&
				this.tilingOffsetX == other.tilingOffsetX &&
				this.tilingScaleX == other.tilingScaleX &&
				this.tilingOffsetY == other.tilingOffsetY &&
				this.tilingScaleY == other.tilingScaleY &&
				this.tilingAlignment == other.tilingAlignment &&
				this.tilingMirrorType == other.tilingMirrorType);
		}

		/// <summary>
		/// Mixes the fill kind and then every field Equals compares, in the same order. A null
		/// picture source contributes 0, as does every unset Nullable.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = new HashCodeBuilder();

			hashCode.Add((int)this.FillDataType);
			hashCode.Add(this.pictureContent?.GetHashCode() ?? 0);
			hashCode.Add(this.dpi.GetHashCode());
			hashCode.Add(this.rotateWithShape.GetHashCode());
			hashCode.Add(this.srcRect.GetHashCode());
			hashCode.Add(this.tileAsTexture.GetHashCode());
			hashCode.Add(this.stretchLeft.GetHashCode());
			hashCode.Add(this.stretchRight.GetHashCode());
			hashCode.Add(this.stretchTop.GetHashCode());
			hashCode.Add(this.stretchBottom.GetHashCode());
			hashCode.Add(this.tilingOffsetX.GetHashCode());
			hashCode.Add(this.tilingScaleX.GetHashCode());
			hashCode.Add(this.tilingOffsetY.GetHashCode());
			hashCode.Add(this.tilingScaleY.GetHashCode());
			hashCode.Add(this.tilingAlignment.GetHashCode());
			hashCode.Add(this.tilingMirrorType.GetHashCode());

			return (int)hashCode;
		}
	}
}
