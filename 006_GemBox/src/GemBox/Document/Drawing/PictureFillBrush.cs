using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GemBox.Document.Drawing
{
	public sealed class PictureFillBrush : Brush
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pictureId;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PictureContent? pictureContent;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool rotateWithShape = true;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelativeRectangle cropRectangle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool tile;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double stretchLeft;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double stretchRight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double stretchTop;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double stretchBottom;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double tileOffsetX;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double tileOffsetY;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double tileScaleX = 1;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double tileScaleY = 1;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RectangleAlignment tileAlignment = RectangleAlignment.TopLeft;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TileMirrorTypes tileMirrorType;

		internal PictureFillBrush()
			: base(BrushKind.PictureFill)
		{
		}

		/// <summary>
		/// Chains to this() so the brush kind and the field defaults are set before the content is
		/// assigned.
		/// </summary>
		internal PictureFillBrush(PictureContent pictureContent) : this()
		{
			PictureContent = pictureContent;
		}

		internal int GetIndex() => pictureId;

		internal void SetIndex(int value) => pictureId = value;

		/// <summary>
		/// Gets the image data of the background image.
		/// </summary>
		public PictureContent? PictureContent
		{
			get => pictureContent;
			internal set => pictureContent = value;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the picture fill rotates with the filled shape.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the picture fill rotates with the filled shape; otherwise, <see langword="false"/>.
		/// The default value is <see langword="true"/>.
		/// </value>
		public bool RotateWithShape
		{
			get => rotateWithShape;
			set => rotateWithShape = value;
		}

		/// <summary>
		/// Gets or sets the relative percentage of the picture to remove from the left side of the shape.
		/// </summary>
		/// <value>
		/// The left cropping percentage. The default value is <c>0</c>.
		/// </value>
		public double CropLeft
		{
			get => GetCropRectangle().Left;
			// Each crop setter stores a copy of the rectangle with one side changed, so the other
			// three sides are kept.
			set => SetCropRectangle(GetCropRectangle().SetLeft(value));
		}

		/// <summary>
		/// Gets or sets the relative percentage of the picture to remove from the right side of the shape.
		/// </summary>
		/// <value>
		/// The right cropping percentage. The default value is <c>0</c>.
		/// </value>
		public double CropRight
		{
			get => GetCropRectangle().Right;
			set => SetCropRectangle(GetCropRectangle().SetRight(value));
		}

		/// <summary>
		/// Gets or sets the relative percentage of the picture to remove from the top of the shape.
		/// </summary>
		/// <value>
		/// The top cropping percentage. The default value is <c>0</c>.
		/// </value>
		public double CropTop
		{
			get => GetCropRectangle().Top;
			set => SetCropRectangle(GetCropRectangle().SetTop(value));
		}

		/// <summary>
		/// Gets or sets the relative percentage of the picture to remove from the bottom of the shape.
		/// </summary>
		/// <value>
		/// The bottom cropping percentage. The default value is <c>0</c>.
		/// </value>
		public double CropBottom
		{
			get => GetCropRectangle().Bottom;
			set => SetCropRectangle(GetCropRectangle().SetBottom(value));
		}

		internal RelativeRectangle GetCropRectangle() => cropRectangle;

		internal void SetCropRectangle(RelativeRectangle value) => cropRectangle = value;

		/// <summary>
		/// Gets or sets a value that indicates whether the to tile the picture as a texture behind the shape.
		/// </summary>
		/// <value>
		/// <see langword="true"/> to tile the picture as a texture behind the shape; otherwise, <see langword="false"/>.
		/// The default value is <see langword="false"/>.
		/// <para>
		/// Refer to <see langword="IsMaterial"/> property on
		/// <a href="https://msdn.microsoft.com/en-us/library/documentformat.openxml.vml.fill.aspx">vml.fill</a>
		/// element for more details.
		/// </para>
		/// </value>
		public bool TileAsTexture
		{
			get => tile;
			set => tile = value;
		}

		/// <summary>
		/// Gets or sets the left edge of the picture fill used as the basis of
		/// the texture's tiling calculation.
		/// </summary>
		/// <value>
		/// The left edge of the picture fill.
		/// </value>
		public double StretchLeft
		{
			get => stretchLeft;
			set => stretchLeft = value;
		}

		/// <summary>
		/// Gets or sets the right edge of the picture fill used as the basis of
		/// the texture's tiling calculation.
		/// </summary>
		/// <value>
		/// The right edge of the picture fill.
		/// </value>
		public double StretchRight
		{
			get => stretchRight;
			set => stretchRight = value;
		}

		/// <summary>
		/// Gets or sets the top edge of the picture fill used as the basis of
		/// the texture's tiling calculation.
		/// </summary>
		/// <value>
		/// The top edge of the picture fill.
		/// </value>

		public double StretchTop
		{
			get => stretchTop;
			set => stretchTop = value;
		}

		/// <summary>
		/// Gets or sets the bottom edge of the picture fill used as the basis of
		/// the texture's tiling calculation.
		/// </summary>
		/// <value>
		/// The bottom edge of the picture fill.
		/// </value>
		public double StretchBottom
		{
			get => stretchBottom;
			set => stretchBottom = value;
		}

		/// <summary>
		/// Gets or sets how far the picture fill is offset horizontally from the edge of the shape.
		/// </summary>
		/// <value>
		/// The distance from the edge of the shape to the picture fill. The default value is <c>0</c>.
		/// </value>
		public double TilingOffsetX
		{
			get => tileOffsetX;
			set => tileOffsetX = value;
		}

		/// <summary>
		/// Gets or sets the relative percentage to horizontally scale the picture fill.
		/// </summary>
		/// <value>
		/// The horizontal scaling percentage of the picture fill. The default value is <c>1</c>.
		/// </value>
		public double TilingScaleX
		{
			get => tileScaleX;
			set => tileScaleX = value;
		}

		/// <summary>
		/// Gets or sets how far the picture fill is offset vertically from the edge of the shape.
		/// </summary>
		/// <value>
		/// The distance from the edge of the shape to the picture fill. The default value is <c>0</c>.
		/// </value>
		public double TilingOffsetY
		{
			get => tileOffsetY;
			set => tileOffsetY = value;
		}

		/// <summary>
		/// Gets or sets the relative percentage to vertically scale the picture fill.
		/// </summary>
		/// <value>
		/// The vertical scaling percentage of the picture fill. The default value is <c>1</c>.
		/// </value>
		public double TilingScaleY
		{
			get => tileScaleY;
			set => tileScaleY = value;
		}

		/// <summary>
		/// Gets or sets the edge of the shape where the picture is anchored.
		/// </summary>
		/// <value>
		/// Position where the picture is anchored. The default value is <see cref="RectangleAlignment.TopLeft"/>.
		/// </value>
		public RectangleAlignment TilingAlignment
		{
			get => tileAlignment;
			set => tileAlignment = value;
		}

		/// <summary>
		/// Gets or sets the direction or directions that the image is mirrored.
		/// </summary>
		/// <value>
		/// Directions in which the image is mirrored. The default value is <see cref="TileMirrorTypes.None"/>.
		/// </value>
		public TileMirrorTypes TilingMirrorType
		{
			get => tileMirrorType;
			set => tileMirrorType = value;
		}

		internal void SetContent(PictureContent pictureContent)
		{
			PictureContent = pictureContent;
		}

		/// <summary>
		/// Sets the image data from a file.
		/// </summary>
		/// <param name="picturePath">File name with path of image to be read.</param>
		/// <param name="isLink">
		/// <see langword="true"/> to create an object directly from an image file loaded with a link;
		/// <see langword="false"/> to embed an image as <see cref="Content"/> object.
		/// The default value is <see langword="false"/>.
		/// </param>
		/// <exception cref="ArgumentException">
		/// <paramref name="picturePath"/> is <see langword="null"/> or empty string, or is not a path of a known image type.
		/// </exception>
		public PictureContent SetData(string picturePath, bool isLink = false)
		{
			if (string.IsNullOrEmpty(picturePath))
				throw new ArgumentException(Resources.ArgumentNullOrEmpty, nameof(picturePath));

			// A linked picture reads no file and checks no type. The content gets a null content
			// type and only the path.
			if (isLink)
				return SetData(new Content((string?) null, picturePath));

			// An unrecognised path throws before any file is touched.
			if (!ContentTypeMapper.TryGetContentType(picturePath, out PictureContentType contentType))
				throw new ArgumentException(Resources.InvalidImagePath, nameof(picturePath));

			return SetData(picturePath, contentType);
		}

		/// <summary>
		/// Sets the image data from a file and sets <see cref="Content.ContentType"/> property.
		/// </summary>
		/// <param name="picturePath">File name with path of image to be read.</param>
		/// <param name="contentType">Image content type.</param>
		/// <exception cref="DocumentModelException">
		/// <paramref name="picturePath"/> is not an image file or
		/// invalid <see cref="Content.ContentType"/> specified.
		/// </exception>
		public PictureContent SetData(string picturePath, PictureContentType contentType)
		{
			return SetData(picturePath, ContentTypeMapper.GetMimeType(contentType));
		}

		/// <summary>
		/// Sets the image data from a file and sets <see cref="Content.ContentType"/> property.
		/// </summary>
		/// <param name="picturePath">File name with path of image to be read.</param>
		/// <param name="contentType">Image content type.</param>
		/// <exception cref="DocumentModelException">
		/// <paramref name="picturePath"/> is not an image file or
		/// invalid <see cref="Content.ContentType"/> specified.
		/// </exception>
		/// <exception cref="ArgumentException"><paramref name="contentType"/> or <paramref name="picturePath"/> is <see langword="null"/> or empty string.</exception>
		public PictureContent SetData(string picturePath, string contentType)
		{
			// contentType is checked before picturePath, so when both are empty the exception
			// names contentType.
			var mimeType = string.IsNullOrEmpty(contentType)
				? throw new ArgumentException(Resources.ArgumentNullOrEmpty, nameof(contentType))
				: contentType;

			// The file is read only after both arguments have passed their checks.
			var stream = string.IsNullOrEmpty(picturePath)
				? throw new ArgumentException(Resources.ArgumentNullOrEmpty, nameof(picturePath))
				: FileLoader.ReadFile(picturePath);

			return SetData(new Content(mimeType, stream));
		}

		/// <summary>
		/// Sets the image data from a stream and sets <see cref="Content.PictureFormat"/> property.
		/// </summary>
		/// <param name="stream">Image stream.</param>
		/// <exception cref="ArgumentException">
		/// <paramref name="stream"/> is not an image stream of a known format.
		/// </exception>
		public PictureContent SetData(Stream stream)
		{
			// Detecting the format and building the content both use the data, so a stream that
			// cannot seek is copied into memory first. The caller's stream is left at its end and
			// is not disposed.
			if (!stream.CanSeek)
			{
				var dataStream = new MemoryStream();
				stream.CopyTo(dataStream);
				dataStream.Position = 0;
				stream = dataStream;
			}

			// Data of no recognised picture format is rejected here rather than stored.
			if (!ContentTypeMapper.TryGetPictureFormat(stream, out PictureFormat pictureFormat))
				throw new ArgumentException(Resources.CouldNotReadPicture, nameof(stream));

			return SetData(stream, ContentTypeMapper.ToContentType(pictureFormat));
		}

		/// <summary>
		/// Sets the image data from image stream and sets <see cref="Content.PictureFormat"/> property.
		/// </summary>
		/// <param name="stream">Image stream.</param>
		/// <param name="contentType">Image content type.</param>
		public PictureContent SetData(Stream stream, PictureContentType contentType)
		{
			return SetData(stream, ContentTypeMapper.GetMimeType(contentType));
		}

		/// <summary>
		/// Sets the image data from image stream and sets <see cref="Content.ContentType"/> property.
		/// </summary>
		/// <param name="stream">Image stream.</param>
		/// <param name="contentType">Image content type.</param>
		/// <exception cref="DocumentModelException">
		/// <paramref name="contentType"/> is not supported <see cref="Content.ContentType"/>.
		/// </exception>
		/// <exception cref="ArgumentException"><paramref name="contentType"/> is <see langword="null"/> or empty string.</exception>
		public PictureContent SetData(Stream stream, string contentType)
		{
			ArgumentGuard.NotNull(stream, "stream");

			if (string.IsNullOrEmpty(contentType))
				throw new ArgumentException(Resources.ArgumentNullOrEmpty, nameof(contentType));

			return SetData(new Content(contentType, stream));
		}

		/// <summary>
		/// Sets the image data from an image content.
		/// </summary>
		/// <param name="content">Image content.</param>
		/// <exception cref="DocumentModelException"><paramref name="content"/> has unsupported mime-type.</exception>
		public PictureContent SetData(Content content)
		{
			ArgumentGuard.NotNull(content, "content");

			// When there is no current picture, the inherited compression type is null.
			var pictureContent = new PictureContent(content)
			{
				// Inherit compression type.
				CompressionType = PictureContent?.CompressionType,
			};

			SetContent(pictureContent);

			return pictureContent;
		}

		/// <summary>
		/// Sets the image data from an image content and sets the compression type.
		/// </summary>
		/// <param name="content">Image content.</param>
		/// <param name="compressionType">Image compression type.</param>
		/// <exception cref="DocumentModelException"><paramref name="content"/> has unsupported mime-type.</exception>
		public PictureContent SetData(Content content, PictureCompressionType compressionType)
		{
			ArgumentGuard.NotNull(content, "content");

			// An explicit compression type replaces any type the current picture had.
			var pictureContent = new PictureContent(content, compressionType);

			SetContent(pictureContent);

			return pictureContent;
		}

		public override int GetHashCode()
		{
			var value = new HashCode();

			value.Add(base.GetHashCode());
			// Null content adds nothing to the hash.
			if (PictureContent != null)
				value.Add(PictureContent.GetHashCode());
			// Any field added to or removed from this list must be changed in IsEqualTo as well.
			value.Add(GetIndex().GetHashCode());
			value.Add(RotateWithShape.GetHashCode());
			value.Add(TileAsTexture.GetHashCode());
			value.Add(StretchLeft.GetHashCode());
			value.Add(StretchRight.GetHashCode());
			value.Add(StretchTop.GetHashCode());
			value.Add(StretchBottom.GetHashCode());
			value.Add(TilingOffsetX.GetHashCode());
			value.Add(TilingScaleX.GetHashCode());
			value.Add(TilingOffsetY.GetHashCode());
			value.Add(TilingScaleY.GetHashCode());
			value.Add(TilingAlignment.GetHashCode());
			value.Add(TilingMirrorType.GetHashCode());
			value.Add(CropLeft.GetHashCode());
			value.Add(CropRight.GetHashCode());
			value.Add(CropTop.GetHashCode());
			value.Add(CropBottom.GetHashCode());

			return value.ToHashCode();
		}

		public override bool Equals(object obj) => obj is PictureFillBrush other && IsEqualTo(other);

		/// <summary>
		/// PictureContent is compared by reference, so two brushes holding separately loaded copies
		/// of the same image are not equal.
		/// </summary>
		internal bool IsEqualTo(PictureFillBrush? other) =>
			(ReferenceEquals(this, other)) || (other != null &&
			ReferenceEquals(PictureContent, other.PictureContent) &&
			GetIndex() == other.GetIndex() &&
			RotateWithShape == other.RotateWithShape &&
			TileAsTexture == other.TileAsTexture &&
			StretchLeft == other.StretchLeft &&
			StretchRight == other.StretchRight &&
			StretchTop == other.StretchTop &&
			StretchBottom == other.StretchBottom &&
			TilingOffsetX == other.TilingOffsetX &&
			TilingScaleX == other.TilingScaleX &&
			TilingOffsetY == other.TilingOffsetY &&
			TilingScaleY == other.TilingScaleY &&
			TilingAlignment == other.TilingAlignment &&
			TilingMirrorType == other.TilingMirrorType &&
			CropLeft == other.CropLeft &&
			CropRight == other.CropRight &&
			CropTop == other.CropTop &&
			CropBottom == other.CropBottom);

		internal override Brush CloneBrush()
		{
			// The copy is shallow and shares the same PictureContent, so the clone is equal to its
			// source until either one changes.
			var clone = (PictureFillBrush) MemberwiseClone();
			clone.SetCache(null);
			return clone;
		}
	}
}
