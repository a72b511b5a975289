using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;

#pragma warning disable 618

namespace GemBox.Document
{
	using GemBox.Document.Drawing;
	using Tracking;

	/// <summary>
	/// Represents a picture element in a document.
	/// </summary>
	public sealed class Picture : GemBox.Document.Drawing.Shape, IPictureData
	{
		/// <summary>
		/// Image data for this picture. Copies made by CreateCopy share it, and the PictureStream
		/// and Link setters replace it whole.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ImageBlob loadedPicture;

		/// <summary>
		/// Fraction of the layout size trimmed from each side. RelativePadding.None means nothing
		/// is trimmed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal RelativePadding relativePadding;

		/// <summary>
		/// Backs GetOffsetX and SetOffsetX; nothing else in this class reads it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float relativeOriginalWidth;

		/// <summary>
		/// Backs GetOffsetY and SetOffsetY; nothing else in this class reads it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float relativeOriginalHeight;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal ImageBlob loadedRotatedPicture;

		/// <summary>
		/// Opaque value returned by GetTag; this class never inspects it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object revisionReference;

		internal Picture(DocumentModel document, ImageBlob loadedPicture)
			: base(document)
		{
			this.loadedPicture = loadedPicture;
		}

		/// <summary>
		/// Every public constructor ends here, so the layout and shape type always reach the base
		/// constructor together.
		/// </summary>
		internal Picture(DocumentModel document, ImageBlob loadedPicture, Layout layout,
			ShapeType shapeType) : base(document, shapeType, layout)
		{
			this.loadedPicture = loadedPicture;
		}

		/// <summary>
		/// A picture created from a size alone is always inline and rectangular.
		/// </summary>
		internal Picture(DocumentModel document, ImageBlob loadedPicture, Size size)
			: this(document, loadedPicture, Layout.Inline(size), ShapeType.Rectangle)
		{
		}

		/// <summary>
		/// Used by the constructors that take no size. Item2 from ImageBlob.Load becomes the inline
		/// layout size.
		/// </summary>
		internal Picture(DocumentModel document, Tuple<ImageBlob, Size> loadedPictureWithSize)
			: this(document, loadedPictureWithSize.Item1, loadedPictureWithSize.Item2)
		{
		}

		/// <summary>
		/// Creates a new picture from a specified format, with a specified layout and shape type,
		/// and associates it with a specified <see cref="GemBox.Document.DocumentModel"/>.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="layout">Picture layout.</param>
		/// <param name="shapeType">Shape type.</param>
		public Picture(DocumentModel document, MemoryStream pictureStream, PictureFormat format,
			Layout layout, ShapeType shapeType) : this(document,
			ImageBlob.Load(pictureStream, format), layout, shapeType)
		{
		}

		/// <summary>
		/// Creates a new picture with a specified layout and shape type,
		/// and associates it with a specified <see cref="GemBox.Document.DocumentModel"/>.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="layout">Picture layout.</param>
		/// <param name="shapeType">Shape type.</param>
		public Picture(DocumentModel document, MemoryStream pictureStream, Layout layout,
			ShapeType shapeType) : this(document, ImageBlob.Load(pictureStream, null, false,
			null, false, true).Item1, layout, shapeType)
		{
		}

		/// <summary>
		/// Creates a new picture from a specified format, with a specified layout,
		/// and associates it with a specified <see cref="GemBox.Document.DocumentModel"/> as a rectangular picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="layout">Picture layout.</param>
		public Picture(DocumentModel document, MemoryStream pictureStream, PictureFormat format,
			Layout layout) : this(document, pictureStream, format, layout, ShapeType.Rectangle)
		{
		}

		/// <summary>
		/// Creates a new picture from a specified format, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="width">Width value in the specified measurement unit.</param>
		/// <param name="height">Height value in the specified measurement unit.</param>
		/// <param name="unit">Measurement unit of the specified width and height.</param>
		public Picture(DocumentModel document, MemoryStream pictureStream, PictureFormat format,
			double width, double height, LengthUnit unit) : this(document,
			ImageBlob.Load(pictureStream, format), new Size(width, height, unit))
		{
		}

		/// <summary>
		/// Creates a new picture, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="width">Width value in the specified measurement unit.</param>
		/// <param name="height">Height value in the specified measurement unit.</param>
		/// <param name="unit">Measurement unit of the specified width and height.</param>
		public Picture(DocumentModel document, MemoryStream pictureStream, double width,
			double height, LengthUnit unit) : this(document, ImageBlob.Load(pictureStream, null,
			false, null, false, true).Item1, new Size(width, height, unit))
		{
		}

		/// <summary>
		/// Creates a new picture from a specified format, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="width">Width value in the specified measurement unit.</param>
		/// <param name="height">Height value in the specified measurement unit.</param>
		/// <param name="unit">Measurement unit of the specified width and height.</param>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format,
			double width, double height, LengthUnit unit) : this(document,
			ImageBlob.Load(pictureStream, format), new Size(width, height, unit))
		{
		}

		/// <summary>
		/// Creates a new picture, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="width">Width value in the specified measurement unit.</param>
		/// <param name="height">Height value in the specified measurement unit.</param>
		/// <param name="unit">Measurement unit of the specified width and height.</param>
		public Picture(DocumentModel document, Stream pictureStream, double width,
			double height, LengthUnit unit) : this(document, ImageBlob.Load(pictureStream, null,
			false, null, false, true).Item1, new Size(width, height, unit))
		{
		}

		/// <summary>
		/// Creates a new picture from a specified image file path or linked file url, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="picturePath">Picture path or link.</param>
		/// <param name="width">Width value in the specified measurement unit.</param>
		/// <param name="height">Height value in the specified measurement unit.</param>
		/// <param name="unit">Measurement unit of the specified width and height.</param>
		public Picture(DocumentModel document, string picturePath, double width,
			double height, LengthUnit unit) : this(document, picturePath, width, height, unit, false)
		{
		}

		/// <summary>
		/// Creates a new picture from a specified image file path or linked file url, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="picturePath">Picture path or link.</param>
		/// <param name="width">Width value in the specified measurement unit.</param>
		/// <param name="height">Height value in the specified measurement unit.</param>
		/// <param name="unit">Measurement unit of the specified width and height.</param>
		/// <param name="isLink">Is linked picture.</param>
		public Picture(DocumentModel document, string picturePath, double width,
			double height, LengthUnit unit, bool isLink) : this(document,
			ImageBlob.Load(null, picturePath, isLink, null, false, true).Item1,
			new Size(width, height, unit))
		{
		}

		/// <summary>
		/// Creates a new picture from a specified format, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="width">Width value in pixels.</param>
		/// <param name="height">Height value in pixels.</param>
		public Picture(DocumentModel document, MemoryStream pictureStream, PictureFormat format,
			double width, double height) : this(document,
			ImageBlob.Load(pictureStream, format), new Size(width, height))
		{
		}

		/// <summary>
		/// Creates a new picture, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="width">Width value in pixels.</param>
		/// <param name="height">Height value in pixels.</param>
		public Picture(DocumentModel document, MemoryStream pictureStream, double width,
			double height) : this(document, ImageBlob.Load(pictureStream, null, false,
			null, false, true).Item1, new Size(width, height))
		{
		}

		/// <summary>
		/// Creates a new picture from a specified format, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="width">Width value in pixels.</param>
		/// <param name="height">Height value in pixels.</param>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format,
			double width, double height) : this(document,
			ImageBlob.Load(pictureStream, format), new Size(width, height))
		{
		}

		/// <summary>
		/// Creates a new picture, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		/// <param name="width">Width value in pixels.</param>
		/// <param name="height">Height value in pixels.</param>
		public Picture(DocumentModel document, Stream pictureStream, double width,
			double height) : this(document, ImageBlob.Load(pictureStream, null, false,
			null, false, true).Item1, new Size(width, height))
		{
		}

		/// <summary>
		/// Creates a new picture from a specified image file path or linked file url, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="picturePath">Picture path or link.</param>
		/// <param name="width">Width value in pixels.</param>
		/// <param name="height">Height value in pixels.</param>
		public Picture(DocumentModel document, string picturePath, double width,
			double height) : this(document, picturePath, width, height, false)
		{
		}

		/// <summary>
		/// Creates a new picture from a specified image file path or linked file url, stretched to a specified size and
		/// added into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="picturePath">Picture path or link.</param>
		/// <param name="width">Width value in pixels.</param>
		/// <param name="height">Height value in pixels.</param>
		/// <param name="isLink">Is linked picture.</param>
		public Picture(DocumentModel document, string picturePath, double width,
			double height, bool isLink) : this(document, ImageBlob.Load(null, picturePath,
			isLink, null, false, true).Item1, new Size(width, height))
		{
		}

		/// <summary>
		/// Creates a new picture that has the size of its picture data and is added into a specified
		/// <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="pictureStream">Stream containing unformatted picture data.</param>
		public Picture(DocumentModel document, Stream pictureStream)
			: this(document, ImageBlob.Load(pictureStream, null, false, null,
			true, true))
		{
		}

		/// <summary>
		/// Creates a new picture from a specified image file path and
		/// adds new instance into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="picturePath">Picture path.</param>
		public Picture(DocumentModel document, string picturePath) : this(document, picturePath,
			false)
		{
		}

		/// <summary>
		/// Creates a new picture from a specified image file path or linked file url and
		/// adds new instance into a specified <see cref="GemBox.Document.DocumentModel"/> as an inline picture.
		/// </summary>
		/// <param name="document">Document to associate a picture with.</param>
		/// <param name="picturePath">Picture path or link.</param>
		/// <param name="isLink">Is linked picture</param>
		public Picture(DocumentModel document, string picturePath, bool isLink) : this(document,
			ImageBlob.Load(null, picturePath, isLink, null, true, true))
		{
		}

		/// <summary>
		/// Passes the source's blob by reference instead of reloading it, so the copy and the
		/// source share image data. Only the padding is copied; no layout is passed on here.
		/// </summary>
		private Picture(DocumentModel document, Picture source)
			: this(document, source.loadedPicture)
		{
			relativePadding = source.relativePadding;
		}

		#region Private

		/// <summary>
		/// An entry's position is its numeric PictureFormat value. TryGetFormat casts the index to
		/// PictureFormat and GetPictureFormat indexes by (int)Format, so the order must follow the
		/// enum.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PictureFormatCode[] pictureFormats = new[]
		{
			PictureFormatCode.Unknown, PictureFormatCode.Jpeg, PictureFormatCode.Bmp, PictureFormatCode.Tiff,
			PictureFormatCode.Png, PictureFormatCode.Gif, PictureFormatCode.Svg
		};

		/// <summary>
		/// Lets the obsolete members read floating-only properties from any layout. A layout that
		/// is not floating yields defaultValue.
		/// </summary>
		private static T GetFloatingLayoutValue<T>(Layout layout, Func<FloatingLayout, T> propertyGetter,
			T defaultValue)
		{
			var floatingLayout = layout as FloatingLayout;
			if (floatingLayout == null)
				return defaultValue;

			return propertyGetter(floatingLayout);
		}

		/// <summary>
		/// A layout that is not floating becomes a new floating one at default positions, keeping
		/// its size. A floating layout is changed in place and returned, and callers assign the
		/// result back to Layout either way.
		/// </summary>
		private static Layout UpdateFloatingLayout(Layout layout, Action<FloatingLayout> propertySetter)
		{
			var floatingLayout = layout as FloatingLayout ?? new FloatingLayout(
				default(HorizontalPosition), default(VerticalPosition), layout.Size);
			propertySetter(floatingLayout);

			return floatingLayout;
		}

		#endregion

		#region Obsolete

		/// <summary>
		/// Sets wrapping style of a picture.
		/// </summary>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. " +
			"If value is 'GemBox.Document.TextWrappingStyle.InLineWithText', set it to instance of " +
			"'GemBox.Document.InlineLayout', otherwise cast or set it to instance of " +
			"'GemBox.Document.FloatingLayout' and set " +
			"'GemBox.Document.FloatingLayout.WrappingStyle' property instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public TextWrappingStyle WrappingStyle
		{
			set
			{
				// An inline layout reads as InLineWithText here, so setting InLineWithText on an
				// inline picture changes nothing.
				if (value == GetFloatingLayoutValue(Layout, l => l.WrappingStyle, TextWrappingStyle.InLineWithText))
					return;

				// Going inline builds a fresh InlineLayout with the same size, dropping any
				// floating position and wrap settings.
				Layout = value == TextWrappingStyle.InLineWithText ?
					(Layout)new InlineLayout(Layout.Size) :
					UpdateFloatingLayout(Layout, l => l.WrappingStyle = value);
			}
		}

		/// <summary>
		/// Gets or sets width of a picture.
		/// </summary>
		[Obsolete("Use 'GemBox.Document.Picture.Layout.Size.Width' property instead. " +
			"To change a width, use new instance of 'GemBox.Document.Size' struct.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Width
		{
			get
			{
				return Layout.Size.Width;
			}
			set
			{
				// Size is a struct, so the changed copy has to be assigned back to take effect.
				Layout.Size = Layout.Size.ChangedWidth(value);
			}
		}

		/// <summary>
		/// Gets or sets height of a picture.
		/// </summary>
		[Obsolete("Use 'GemBox.Document.Picture.Layout.Size.Height' property instead. " +
			"To change a height, use new instance of 'GemBox.Document.Size' struct.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Height
		{
			get
			{
				return Layout.Size.Height;
			}
			set
			{
				Layout.Size = Layout.Size.ChangedHeight(value);
			}
		}

		/// <summary>
		/// Sets horizontal position of a picture relative to a pre-defined location.
		/// </summary>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. " +
			"Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use " +
			"'GemBox.Document.FloatingLayout.HorizontalPosition' property instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public HorizontalPosition HorizontalPosition
		{
			set
			{
				Layout = UpdateFloatingLayout(Layout, l => l.HorizontalPosition = value);
			}
		}

		/// <summary>
		/// Sets horizontal position base for a picture.
		/// </summary>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. " +
			"Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use " +
			"'GemBox.Document.FloatingLayout.HorizontalPosition' property instead. " +
			"To change horizontal position base, use new instance of " +
			"'GemBox.Document.HorizontalPosition' struct.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public HorizontalPositionAnchor HorizontalRelativeTo
		{
			set
			{
				// Replaces only the anchor and keeps the rest of the current position. On a layout
				// that was not floating, that position is default(HorizontalPosition).
				Layout = UpdateFloatingLayout(Layout, l => l.HorizontalPosition =
					l.HorizontalPosition.ChangedPositionAnchor(value));
			}
		}

		/// <summary>
		/// Sets vertical position of a picture relative to a pre-defined location.
		/// </summary>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. " +
			"Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use " +
			"'GemBox.Document.FloatingLayout.VerticalPosition' property instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public VerticalPosition VerticalPosition
		{
			set
			{
				Layout = UpdateFloatingLayout(Layout, l => l.VerticalPosition = value);
			}
		}

		/// <summary>
		/// Sets vertical position base for a picture.
		/// </summary>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. " +
			"Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use " +
			"'GemBox.Document.FloatingLayout.VerticalPosition' property instead. " +
			"To change vertical position base, use new instance of " +
			"'GemBox.Document.VerticalPosition' struct.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public VerticalPositionAnchor VerticalRelativeTo
		{
			set
			{
				// Replaces only the anchor. On a layout that was not floating, the position it
				// starts from is default(VerticalPosition).
				Layout = UpdateFloatingLayout(Layout, l => l.VerticalPosition =
					l.VerticalPosition.ChangedPositionAnchor(value));
			}
		}

		/// <summary>
		/// Sets text wrap type for a picture.
		/// </summary>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. " +
			"Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use " +
			"'GemBox.Document.FloatingLayout.WrapText' property instead.")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public WrapTextType WrapTextType
		{
			set
			{
				Layout = UpdateFloatingLayout(Layout, l => l.WrapText = value);
			}
		}

		#endregion

		internal float GetOffsetX()
		{
			return relativeOriginalWidth;
		}

		internal void SetOffsetX(float value)
		{
			relativeOriginalWidth = value;
		}

		internal float GetOffsetY()
		{
			return relativeOriginalHeight;
		}

		internal void SetOffsetY(float value)
		{
			relativeOriginalHeight = value;
		}

		internal RelativePadding GetPadding()
		{
			return relativePadding;
		}

		/// <summary>
		/// Order matters: the untrimmed size is recovered with the old padding before the new
		/// padding is stored, then trimmed with the new one. Example: 70 wide under Left 0.1 and
		/// Right 0.2 gives back 100, and new padding of 0.05 on each side then yields 90.
		/// </summary>
		internal void SetPadding(RelativePadding relativePadding)
		{
			var unrotatedSize = GetUnrotatedSize();
			this.relativePadding = relativePadding;
			Layout.Size = GetRotatedSize(unrotatedSize);
		}

		/// <summary>
		/// Gets or sets a memory stream with an unformatted picture data.
		/// </summary>
		public MemoryStream PictureStream
		{
			get
			{
				return loadedPicture.GetPictureStream();
			}
			set
			{
				// Null is rejected rather than clearing the image.
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				// Replaces the whole blob without a format argument. The layout size is left as it
				// was.
				loadedPicture = ImageBlob.Load(value, null, false, null, false, true).Item1;
			}
		}

		/// <summary>
		/// Gets or sets a picture link.
		/// </summary>
		public string Link
		{
			get
			{
				return loadedPicture.GetLink();
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				// The third argument marks the new blob as linked. The layout size is left as it
				// was.
				loadedPicture = ImageBlob.Load(null, value, true, null,
					false, true).Item1;
			}
		}

		/// <summary>
		/// Gets a format of a picture.
		/// </summary>
		public PictureFormat Format
		{
			get
			{
				return loadedPicture.GetFormat();
			}
		}

		internal object GetTag()
		{
			return revisionReference;
		}

		internal void SetTag(object value)
		{
			revisionReference = value;
		}

		#region Fill

		/// <summary>
		/// Gets default fill color.
		/// </summary>
		/// <value>Default fill color.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override Color DefaultFillColor
		{
			get
			{
				// Empty by default, so a picture gets no fill unless one is set.
				return Color.Empty;
			}
		}

		#endregion

		#region Outline

		/// <summary>
		/// Gets default outline line width.
		/// </summary>
		/// <value>Default outline line width.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override double DefaultOutlineWidth
		{
			get
			{
				// Zero by default, so a picture gets no outline width unless one is set.
				return 0;
			}
		}

		/// <summary>
		/// Gets default outline color.
		/// </summary>
		/// <value>Default outline color.</value>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override Color DefaultOutlineColor
		{
			get
			{
				return Color.Empty;
			}
		}

		#endregion

		#region IElement implementation

		/// <summary>
		/// Gets a type of a current <see cref="GemBox.Document.Element"/> class instance.
		/// </summary>
		public sealed override ElementType ElementType
		{
			get
			{
				return ElementType.Picture;
			}
		}

		#endregion

		#region Debugger

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}: {1}",
					base.DebuggerDisplay, Format);
			}
		}

		#endregion

		private Size GetRotatedSize(Size size)
		{
			// Each side is trimmed by its fraction of the full size. Example: width 100 with Left
			// 0.1 and Right 0.2 becomes 100 - 10 - 20 = 70.
			if (relativePadding == RelativePadding.None)
				return size;

			var widthToTrim = size.Width * relativePadding.Left;
			var heightToTrim = size.Height * relativePadding.Top;

			return new Size(
				size.Width - widthToTrim - size.Width * relativePadding.Right,
				size.Height - heightToTrim - size.Height * relativePadding.Bottom);
		}

		private Size GetUnrotatedSize()
		{
			// Inverse of GetRotatedSize: divides by the fraction that remains. Example: 70 / (1 -
			// (0.1 + 0.2)) = 100. Left plus Right, and Top plus Bottom, must stay below 1, since
			// at 1 the divisor is zero.
			if (relativePadding == RelativePadding.None)
				return Layout.Size;

			return new Size(
				Layout.Size.Width / (1 - (relativePadding.Left + relativePadding.Right)),
				Layout.Size.Height / (1 - (relativePadding.Top + relativePadding.Bottom)));
		}

		protected override void VerifyShapeType(GemBox.Document.Drawing.ShapeType value)
		{
			// The base checks run first. A type that passes them is still rejected here if it is
			// not closed.
			base.VerifyShapeType(value);

			if (!IsShapeTypeClosed(value))
				throw new InvalidOperationException("Picture can only have a closed shape type.");
		}

		internal override Element CreateCopy(DocumentModel targetDocument)
		{
			// The revision goes through ClonedForCurrent instead of being assigned as is. A null
			// revision stays null.
			return new Picture(targetDocument, this){ Revision = Revision?.ClonedForCurrent() };
		}

		/// <summary>
		/// Creates new <see cref="Picture"/> instance that is a clone of this instance.
		/// </summary>
		/// <returns>A new <see cref="Picture"/> instance that is a clone of this instance.</returns>
		public Picture Clone()
		{
			return (Picture)Clone(false);
		}

		internal bool IsSameImage(Picture other)
		{
			// The object casts make this a reference comparison of the streams plus a format
			// check. Image bytes are never compared.
			return other != null && (object)loadedPicture.GetPictureStream() ==
				(object)other.loadedPicture.GetPictureStream() &&
				loadedPicture.GetFormat() == other.loadedPicture.GetFormat();
		}

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		internal static bool TryGetFormat(PictureFormatCode code, out PictureFormat format)
		{
			// A code missing from the table returns false, with Jpeg only as filler output, so
			// callers must check the result.
			var index = Array.IndexOf(pictureFormats, code);
			if (index >= 0)
			{
				format = (PictureFormat)index;
				return true;
			}

			format = PictureFormat.Jpeg;
			return false;
		}

		#region IPictureData implementation

		object IPictureData.GetPictureKey()
		{
			// This is the same object that IsSameImage compares, taken from loadedPicture.
			return PictureStream;
		}

		PictureFormatCode IPictureData.GetPictureFormat()
		{
			// Relies on pictureFormats being in PictureFormat order.
			return pictureFormats[(int)Format];
		}

		Stream IPictureData.GetPictureStream()
		{
			return PictureStream;
		}

		double IPictureData.GetWidth()
		{
			// Reports the layout size, which is already trimmed by any padding.
			return Layout.Size.Width;
		}

		double IPictureData.GetHeight()
		{
			return Layout.Size.Height;
		}

		double IPictureData.GetRotation()
		{
			// Rotation is always reported as zero through this interface.
			return 0;
		}

		#endregion
	}
}
