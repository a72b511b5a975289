/*
 * Lets a shape be filled with a picture. PictureBrush holds the picture plus its tiling, stretch
 * and crop settings. Every path-based and stream-based SetData overload ends up building a
 * Content, which SetData(Content) or SetData(Content, PictureCompressionType) wraps in a new
 * PictureContent and attaches to the brush. Equals and GetHashCode look at the attached
 * PictureContent, by reference and by hash respectively, and at every setting. PictureContent
 * pairs a Content with a compression type, lazily works out pixel size, and exposes its bitmap
 * effects through an accessor that reads and writes its own field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Drawing;
using GemBox.Drawing.Imaging;

namespace GemBox.Document.Drawing {

	public sealed class PictureBrush : Brush {

		/// <summary>
		/// Every brush starts with no picture, and the one-argument constructor then attaches the
		/// given content.
		/// </summary>
		internal PictureBrush() : base(BrushKind.Picture) { }
		internal PictureBrush(PictureContent pictureContent) : this() => this.PictureContent = pictureContent;

		/// <summary>
		/// Opaque integer that is stored and returned as-is; nothing here interprets it, but it
		/// takes part in both equality and hashing.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int stateFlags;
		internal int GetStateFlags() => stateFlags;
		internal void SetStateFlags(int hashCode) => stateFlags = hashCode;

		public PictureContent PictureContent { get; internal set; }
		/// <summary>
		/// Defaults to true, so a new brush differs from one with this turned off under both Equals
		/// and GetHashCode.
		/// </summary>
		public bool RotateWithShape { get => this.rotateWithShape; set => this.rotateWithShape = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool rotateWithShape = true;

		/// <summary>
		/// Each crop setter passes the current rectangle through the matching Set method and stores
		/// the result, so all four sides live in one RelativeRectangle value.
		/// </summary>
		public double CropLeft { get => GetCropRectangle().Left; set => SetCropRectangle(GetCropRectangle().SetLeft(value)); }
		public double CropRight { get => GetCropRectangle().Right; set => SetCropRectangle(GetCropRectangle().SetRight(value)); }
		public double CropTop { get => GetCropRectangle().Top; set => SetCropRectangle(GetCropRectangle().SetTop(value)); }
		public double CropBottom { get => GetCropRectangle().Bottom; set => SetCropRectangle(GetCropRectangle().SetBottom(value)); }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		RelativeRectangle cropRectangle;
		internal RelativeRectangle GetCropRectangle() => cropRectangle;
		internal void SetCropRectangle(RelativeRectangle cropRectangle) => this.cropRectangle = cropRectangle;

		public bool TileAsTexture { get => this.tileAsTexture; set => this.tileAsTexture = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool tileAsTexture;

		public double StretchLeft { get => this.stretchLeft; set => this.stretchLeft = value; }
		public double StretchRight { get => this.stretchRight; set => this.stretchRight = value; }
		public double StretchTop { get => this.stretchTop; set => this.stretchTop = value; }
		public double StretchBottom { get => this.stretchBottom; set => this.stretchBottom = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double stretchLeft, stretchRight, stretchTop, stretchBottom;

		public double TilingOffsetX { get => this.tilingOffsetX; set => this.tilingOffsetX = value; }
		public double TilingScaleX { get => this.tilingScaleX; set => this.tilingScaleX = value; }
		public double TilingOffsetY { get => tilingOffsetY; set => tilingOffsetY = value; }
		public double TilingScaleY { get => this.tilingScaleY; set => this.tilingScaleY = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		double tilingOffsetX, tilingScaleX = 1, tilingOffsetY, tilingScaleY = 1;

		public RectangleAlignment TilingAlignment { get => this.tilingAlignment; set => this.tilingAlignment = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		RectangleAlignment tilingAlignment = RectangleAlignment.TopLeft;

		public TileMirrorTypes TilingMirrorType { get => this.tilingMirrorType; set => this.tilingMirrorType = value; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		TileMirrorTypes tilingMirrorType;

		/// <summary>
		/// Accepts null, which clears the picture; the public setter of PictureContent is internal,
		/// so outside code changes the picture only through SetData.
		/// </summary>
		internal void AttachContent(PictureContent? pictureContent) => this.PictureContent = pictureContent;

		/// <summary>
		/// With isLink the path is kept as a reference with a null content type and the file is
		/// never read; otherwise the content type is inferred from the path and the file is loaded.
		/// </summary>
		public PictureContent SetData(string picturePath, bool isLink = false) {

			if (string.IsNullOrEmpty(picturePath))
				throw new ArgumentException(ResourceStrings.GetString(-1865300874), ResourceStrings.GetString(-1865334344));

			if (isLink)
				return this.SetData(new Content(null, picturePath));

			// An unrecognised path fails here with ArgumentException, before any file access
			// happens.
			if (!ContentTypeMapper.TryGetContentType(picturePath, out var pictureContentType))
				throw new ArgumentException(ResourceStrings.GetString(-1865334355), ResourceStrings.GetString(-1865334310));

			return this.SetData(picturePath, pictureContentType);
		}

		public PictureContent SetData(string picturePath, PictureContentType contentType) =>
			this.SetData(picturePath, ContentTypeMapper.ContentTypeToMimeType(contentType));

		/// <summary>
		/// Content type is checked before the path, so a call with both empty reports the content
		/// type problem.
		/// </summary>
		public PictureContent SetData(string picturePath, string contentType) {

			if (string.IsNullOrEmpty(contentType))
				throw new ArgumentException(ResourceStrings.GetString(-1865300874), ResourceStrings.GetString(-1865334321));

			if (string.IsNullOrEmpty(picturePath))
				throw new ArgumentException(ResourceStrings.GetString(-1865300874), ResourceStrings.GetString(-1865334732));

			// The whole file is read into memory up front, so the resulting Content does not
			// depend on the file staying available afterwards.
			var inputStream = DocumentPartCopier.ReadAllToMemory(picturePath);

			return this.SetData(new Content(contentType, inputStream));
		}

		/// <summary>
		/// Format detection needs to inspect the bytes, which is why the stream must be seekable at
		/// this point.
		/// </summary>
		public PictureContent SetData(Stream stream) {

			// To be able to determine picture content, read image from input stream and copy content into seekable stream, if needed.
			if (!stream.CanSeek) {

				// A non-seekable stream is copied in full and rewound to 0. The brush then holds
				// the copy, and the caller's stream is left read to its end.
				var memoryStream = new MemoryStream();
				stream.CopyTo(memoryStream);
				memoryStream.Position = 0;
				stream = memoryStream;
			}

			// Streams whose bytes match no known picture format throw ArgumentException instead of
			// being attached with a guessed type.
			if (!ContentTypeMapper.TryGetFormat(stream, out var pictureFormat))
				throw new ArgumentException(ResourceStrings.GetString(-1865334727), ResourceStrings.GetString(-1865334670));

			return this.SetData(stream, ContentTypeMapper.FormatToMimeType(pictureFormat));
		}

		public PictureContent SetData(Stream stream, PictureContentType contentType) =>
			this.SetData(stream, ContentTypeMapper.ContentTypeToMimeType(contentType));

		public PictureContent SetData(Stream stream, string contentType) {

			// Stream null-checking happens here, so the PictureContentType overload that forwards
			// to this method gets the same check.
			ArgumentValidator.ThrowIfNull(stream, ResourceStrings.GetString(-1865257817));

			if (string.IsNullOrEmpty(contentType))
				throw new ArgumentException(ResourceStrings.GetString(-1865300874), ResourceStrings.GetString(-1865334681));

			return this.SetData(new Content(contentType, stream));
		}

		/// <summary>
		/// Bitmap effects from the previously attached content carry over to the new one, so
		/// replacing the picture keeps any effects already set. With no previous content the new
		/// one starts with none.
		/// </summary>
		public PictureContent SetData(Content content) {

			ArgumentValidator.ThrowIfNull(content, ResourceStrings.GetString(-1865401407));

			var pictureContent = new PictureContent(content) {
				bitmapEffects = this.PictureContent?.bitmapEffects
			};

			this.AttachContent(pictureContent);

			return pictureContent;
		}

		/// <summary>
		/// Unlike the single-argument overload, the new content starts without bitmap effects, and
		/// the compression type comes from the caller instead of defaulting to Print.
		/// </summary>
		public PictureContent
			SetData(Content content, PictureCompressionType compressionType) {

			ArgumentValidator.ThrowIfNull(content, ResourceStrings.GetString(-1865401407));

			var pictureContent = new PictureContent(content, compressionType);

			this.AttachContent(pictureContent);

			return pictureContent;
		}

		/// <summary>
		/// Folds in the base hash, the content hash when a picture is attached, and every setting
		/// in a fixed order; a brush with no picture simply skips that step.
		/// </summary>
		public override int GetHashCode() {

			var hashCode = default(HashCombiner);

			hashCode.Add(base.GetHashCode());
			if (this.PictureContent != null)
				hashCode.Add(this.PictureContent.GetHashCode());

			var pictureBrushHashCode = this.GetStateFlags();
			hashCode.Add(pictureBrushHashCode.GetHashCode());

			var boolValue = this.RotateWithShape;
			hashCode.Add(boolValue.GetHashCode());

			boolValue = this.TileAsTexture;
			hashCode.Add(boolValue.GetHashCode());

			var doubleValue = this.StretchLeft;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.StretchRight;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.StretchTop;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.StretchBottom;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.TilingOffsetX;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.TilingScaleX;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.TilingOffsetY;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.TilingScaleY;
			hashCode.Add(doubleValue.GetHashCode());

			var rectangleAlignmentValue = this.TilingAlignment;
			hashCode.Add(rectangleAlignmentValue.GetHashCode());

			var tileMirrorTypesValue = this.TilingMirrorType;
			hashCode.Add(tileMirrorTypesValue.GetHashCode());

			doubleValue = this.CropLeft;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.CropRight;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.CropTop;
			hashCode.Add(doubleValue.GetHashCode());

			doubleValue = this.CropBottom;
			hashCode.Add(doubleValue.GetHashCode());

			return hashCode.ToHashCode();
		}

		/// <summary>
		/// Any non-PictureBrush, including null, yields false before IsEqualTo is reached.
		/// </summary>
		public override bool Equals(object? obj) => obj is PictureBrush pictureBrush && this.IsEqualTo(pictureBrush);

		/// <summary>
		/// PictureContent is compared by reference, so two brushes that load the same picture into
		/// separate contents are not equal.
		/// </summary>
		internal bool IsEqualTo(PictureBrush? other) =>
			this == other || other != null
				&& this.PictureContent == other.PictureContent
				&& this.GetStateFlags() == other.GetStateFlags()
				&& this.RotateWithShape == other.RotateWithShape
				&& this.TileAsTexture == other.TileAsTexture
				&& this.StretchLeft == other.StretchLeft
				&& this.StretchRight == other.StretchRight
				&& this.StretchTop == other.StretchTop
				&& this.StretchBottom == other.StretchBottom
				&& this.TilingOffsetX == other.TilingOffsetX
				&& this.TilingScaleX == other.TilingScaleX
				&& this.TilingOffsetY == other.TilingOffsetY
				&& this.TilingScaleY == other.TilingScaleY
				&& this.TilingAlignment == other.TilingAlignment
				&& this.TilingMirrorType == other.TilingMirrorType
				&& this.CropLeft == other.CropLeft
				&& this.CropRight == other.CropRight
				&& this.CropTop == other.CropTop
				&& this.CropBottom == other.CropBottom;

		internal override Brush CreateClone() {

			// MemberwiseClone copies every field, so the clone shares the original's
			// PictureContent object and, with identical settings, is equal to it under IsEqualTo;
			// SetOwner(null) detaches the copy from the original's owner.
			var brush = (PictureBrush) this.MemberwiseClone();
			brush.SetOwner(null);

			return brush;
		}
	}

	public sealed partial class PictureContent : PictureContentProvider {

		/// <summary>
		/// Content added this way defaults to Print compression and carries no secondary content.
		/// </summary>
		internal PictureContent(Content content) : this(content, PictureCompressionType.Print) { }
		internal PictureContent(Content content, PictureCompressionType compressionType) : this(content, null, compressionType) { }
		internal PictureContent(Content content, Content? thumbnailContent, PictureCompressionType compressionType) {

			this.content = content;
			this.secondaryContent = thumbnailContent;
			this.compressionType = compressionType;
		}

		public Content Content => this.content;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal Content? SecondaryContent => this.secondaryContent;
		public PictureCompressionType CompressionType => this.compressionType;
		/// <summary>
		/// Each read returns a new PictureContentEffects wrapper. The accessor behind it is created
		/// once and reused, so edits through any wrapper write to this content's bitmapEffects
		/// field.
		/// </summary>
		public PictureContentEffects Effects => new PictureContentEffects(this.effectsAccessor ??= new((this)));

		/// <summary>
		/// Plain enum cast, so PictureCompressionType and CompressionKind members must keep
		/// matching numeric values.
		/// </summary>
		CompressionKind PictureContentProvider.GetCompressionKind() => (CompressionKind) this.CompressionType;
		IAttachmentContent PictureContentProvider.GetContent() => this.Content;
		/// <summary>
		/// Yields null when no bitmap effects are set.
		/// </summary>
		double? PictureContentProvider.GetAlphaModFix() => this.bitmapEffects?.AlphaModFix;

		/// <summary>
		/// Derived on every read from the stored MIME type, so it always reflects the current
		/// Content.
		/// </summary>
		public PictureContentType ContentType => ContentTypeMapper.MimeTypeToContentType(this.Content.ContentType);

		/// <summary>
		/// Size is computed lazily and cached. If LoadSize leaves width unset, reading Value on the
		/// empty nullable throws InvalidOperationException.
		/// </summary>
		public int Width {
			get {
				if (this.width == null)
					this.LoadSize();

				return this.width!.Value;
			}
		}
		public int Height {
			get {
				if (this.height == null)
					this.LoadSize();

				return this.height!.Value;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int? width, height;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal GemBox.Drawing.Imaging.BitmapEffects? bitmapEffects;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly Content content;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly Content? secondaryContent;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PictureCompressionType compressionType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		EffectsAccessor? effectsAccessor;

		/// <summary>
		/// Takes the first page only, so for multi-page images the reported size is that of page
		/// one; both dimensions are set together and the method always reports success.
		/// </summary>
		bool ReadSize(ImageReaderBase reader,
				  object state) {

			var bitmap = reader.GetPages().GetItem(0);
			this.width = bitmap.GetWidth();
			this.height = bitmap.GetHeight();

			return true;
		}

		/// <summary>
		/// Bridges the data-source interfaces to the owning content's bitmapEffects field, holding
		/// no value of its own.
		/// </summary>
		internal sealed class EffectsAccessor : IDataSource<GemBox.Drawing.Imaging.BitmapEffects?>, IDataSink<GemBox.Drawing.Imaging.BitmapEffects?> {

			readonly PictureContent owner;

			public EffectsAccessor(PictureContent owner) {
				this.owner = owner;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public GemBox.Drawing.Imaging.BitmapEffects? GetEffects() => owner.bitmapEffects;
			[System.Runtime.CompilerServices.SpecialName]
			public void SetEffects(GemBox.Drawing.Imaging.BitmapEffects? value) => owner.bitmapEffects = value;
			[System.Runtime.CompilerServices.SpecialName]
			public IEnumerable<global::GemBox.Drawing.Imaging.BitmapEffects?> GetEnumerator2() { yield return owner.bitmapEffects; }
			[System.Runtime.CompilerServices.SpecialName]
			public bool CanAssign() => true;
			[System.Runtime.CompilerServices.SpecialName]
			public IChangeTracker<GemBox.Drawing.Imaging.BitmapEffects?>? GetChangeTracker() => null;

			/// <summary>
			/// Both Assign overloads defer to DataSourceExtensions, passing this accessor as the
			/// data source.
			/// </summary>
			public void Assign(GemBox.Drawing.Imaging.BitmapEffects? value) =>
				DataSourceExtensions.Assign<GemBox.Drawing.Imaging.BitmapEffects?>((IDataSource<GemBox.Drawing.Imaging.BitmapEffects?>) this, value);
			public void Assign<TValue>(Action<GemBox.Drawing.Imaging.BitmapEffects?, TValue> value, TValue value2) =>
				DataSourceExtensions.Assign<GemBox.Drawing.Imaging.BitmapEffects?, TValue>((IDataSource<GemBox.Drawing.Imaging.BitmapEffects?>) this, value, value2);
		}
	}
}
