using GemBox.Document.Drawing;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a picture in a document.
	/// </summary>
	public sealed class Picture : Shape, IPictureSource
	{
		#region Constructors
		/// <summary>
		/// Only inline pictures get a layout here, built from the size that PictureFormatHelper.nrf
		/// returns for the content. Otherwise the layout stays as the base constructor set it. The
		/// brush is read after it is assigned, so fillBrush must not be null when isInline is true.
		/// </summary>
		internal Picture(DocumentModel document, PictureFillBrush fillBrush, bool isInline = false) : base(document)
		{
			// Assigning through the property links the brush back to this picture via cmcg.
			this.FillBrush = fillBrush;
			if (isInline)
				this.Layout = Layout.Inline(PictureFormatHelper.nrf(fillBrush.PictureContent.Content));
		}

		/// <summary>
		/// Every overload with an explicit layout or an inline size ends here.
		/// </summary>
		internal Picture(DocumentModel document, PictureFillBrush fillBrush, Layout layout, ShapeType shapeType) : base(document, shapeType, layout)
		{
			this.FillBrush = fillBrush;
		}

		internal Picture(DocumentModel document, PictureContent content, Layout layout, ShapeType shapeType) : this(document, new PictureFillBrush(content), layout, shapeType) { }

		/// <summary>
		/// The content is wrapped into a PictureContent, and then into a PictureFillBrush, before
		/// it reaches the layout constructor.
		/// </summary>
		internal Picture(DocumentModel document, Content content, Layout layout, ShapeType shapeType) : this(document, new PictureContent(content), layout, shapeType) { }

		/// <summary>
		/// An inline size always produces an inline layout with a rectangle shape type.
		/// </summary>
		internal Picture(DocumentModel document, PictureFillBrush fillBrush, Size inlineSize) : this(document, fillBrush, Layout.Inline(inlineSize), ShapeType.Rectangle) { }

		internal Picture(DocumentModel document, PictureContent content, Size inlineSize) : this(document, new PictureFillBrush(content), inlineSize) { }

		internal Picture(DocumentModel document, Content content, Size inlineSize) : this(document, new PictureContent(content), inlineSize) { }

		/// <summary>
		/// Takes the path without a layout, so isInline is false and no inline layout is derived
		/// from the content.
		/// </summary>
		internal Picture(DocumentModel document, Content content) : this(document, new PictureFillBrush(new PictureContent(content))) { }

		/// <summary>
		/// Item1 is the content and Item2 the inline size. This is how the loader's full result is
		/// used when the caller gives no size.
		/// </summary>
		internal Picture(DocumentModel document, Tuple<Content, Size> content) : this(document, content.Item1, content.Item2) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/> and picture <see cref="Stream"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="pictureStream">Picture stream.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="pictureStream"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> contains unsupported or invalid picture.</exception>
		public Picture(DocumentModel document, Stream pictureStream) : this(document, PictureLoader.beuc(pictureStream, null, false, null, true, true, null)) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture <see cref="Stream"/>, <see cref="GemBox.Document.Layout"/> and <see cref="ShapeType"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="pictureStream">Picture stream.</param>
		/// <param name="layout">Picture layout.</param>
		/// <param name="shapeType">Shape type. Only closed shape types are supported.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="pictureStream"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="layout"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> contains unsupported or invalid picture.</exception>
		/// <exception cref="ArgumentException">Specified <paramref name="shapeType"/> value is not supported.</exception>
		/// <exception cref="ArgumentException"><paramref name="shapeType"/> is not closed.</exception>
		public Picture(DocumentModel document, Stream pictureStream, Layout layout, ShapeType shapeType) : this(document, PictureLoader.beuc(pictureStream, null, false, null, false, true, null).Item1, layout, shapeType) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture <see cref="Stream"/>, <see cref="PictureFormat"/> and <see cref="GemBox.Document.Layout"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="pictureStream">Picture stream.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="layout">Picture layout.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="pictureStream"/> is <c>null</c> or empty.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="layout"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Specified <paramref name="format"/> value is not defined.</exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> contains defined <see cref="PictureFormat"/> which is not supported or invalid.</exception>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format, Layout layout) : this(document, PictureLoader.beua(pictureStream, format), layout, ShapeType.Rectangle) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture <see cref="Stream"/>, <see cref="PictureFormat"/>, <see cref="GemBox.Document.Layout"/> and <see cref="ShapeType"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="pictureStream">Picture stream.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="layout">Picture layout.</param>
		/// <param name="shapeType">Shape type. Only closed shape types are supported.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="pictureStream"/> is <c>null</c> or empty.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="layout"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Specified <paramref name="format"/> value is not defined.</exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> contains defined <see cref="PictureFormat"/> which is not supported or invalid.</exception>
		/// <exception cref="ArgumentException">Specified <paramref name="shapeType"/> value is not supported.</exception>
		/// <exception cref="ArgumentException"><paramref name="shapeType"/> is not closed.</exception>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format, Layout layout, ShapeType shapeType) : this(document, PictureLoader.beua(pictureStream, format), layout, shapeType) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture <see cref="Stream"/>, <see cref="PictureFormat"/>, size and <see cref="LengthUnit.Point"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="pictureStream">Picture stream.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="width">Requested width of the result picture (in <see cref="LengthUnit.Point"/>).</param>
		/// <param name="height">Requested height of the result picture (in <see cref="LengthUnit.Point"/>).</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="pictureStream"/> is <c>null</c> or empty.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Specified <paramref name="format"/> value is not defined.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is negative.</exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> contains defined <see cref="PictureFormat"/> which is not supported or invalid.</exception>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format, double width, double height) : this(document, PictureLoader.beua(pictureStream, format), new Size(width, height)) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture <see cref="Stream"/>, <see cref="PictureFormat"/>, size and <see cref="LengthUnit"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="pictureStream">Picture stream.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="width">Requested width of the result picture.</param>
		/// <param name="height">Requested height of the result picture.</param>
		/// <param name="unit">Length unit of specified <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="pictureStream"/> is <c>null</c> or empty.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Specified <paramref name="format"/> value is not defined.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is negative.</exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> contains defined <see cref="PictureFormat"/> which is not supported or invalid.</exception>
		/// <exception cref="ArgumentException">Specified <paramref name="unit"/> value is not supported.</exception>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format, double width, double height, LengthUnit unit) : this(document, PictureLoader.beua(pictureStream, format), new Size(width, height, unit)) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture <see cref="Stream"/>, size and <see cref="LengthUnit.Point"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="pictureStream">Picture stream.</param>
		/// <param name="width">Requested width of the result picture (in <see cref="LengthUnit.Point"/>).</param>
		/// <param name="height">Requested height of the result picture (in <see cref="LengthUnit.Point"/>).</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="pictureStream"/> is <c>null</c> or empty.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is negative.</exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> contains unsupported or invalid picture.</exception>
		public Picture(DocumentModel document, Stream pictureStream, double width, double height) : this(document, PictureLoader.beuc(pictureStream, null, false, null, false, true, null).Item1, new Size(width, height)) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture <see cref="Stream"/>, size and <see cref="LengthUnit"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="pictureStream">Picture stream.</param>
		/// <param name="width">Requested width of the result picture.</param>
		/// <param name="height">Requested height of the result picture.</param>
		/// <param name="unit">Length unit of specified <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="pictureStream"/> is <c>null</c> or empty.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is negative.</exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> contains unsupported or invalid picture.</exception>
		/// <exception cref="ArgumentException">Specified <paramref name="unit"/> value is not supported.</exception>
		public Picture(DocumentModel document, Stream pictureStream, double width, double height, LengthUnit unit) : this(document, PictureLoader.beuc(pictureStream, null, false, null, false, true, null).Item1, new Size(width, height, unit)) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/> and picture file path or link.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="picturePath">Picture file path or link.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="picturePath"/> is <c>null</c>.</exception>
		/// <exception cref="FileNotFoundException">File cannot be found at the specified <paramref name="picturePath"/>.</exception>
		/// <exception cref="NotSupportedException"><paramref name="picturePath"/> is a link with unsupported format.</exception> 
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> is empty, contains unsupported or invalid picture.</exception>
		public Picture(DocumentModel document, string picturePath) : this(document, picturePath, false) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture file path or link and <see cref="bool"/> flag indicating whether <paramref name="picturePath"/> is link.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="picturePath">Picture file path or link.</param>
		/// <param name="isLink">true if <paramref name="picturePath"/> is link, otherwise false.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="picturePath"/> is <c>null</c>.</exception>
		/// <exception cref="FileNotFoundException">File cannot be found at the specified <paramref name="picturePath"/>.</exception>
		/// <exception cref="NotSupportedException"><paramref name="picturePath"/> is a link with unsupported format.</exception> 
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> is empty, contains unsupported or invalid picture.</exception>
		public Picture(DocumentModel document, string picturePath, bool isLink) : this(document, PictureLoader.beuc(null, picturePath, isLink, null, true, true, null)) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture file path or link, size and <see cref="LengthUnit.Point"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="picturePath">Picture file path or link.</param>
		/// <param name="width">Requested picture width of the result picture (in <see cref="LengthUnit.Point"/>).</param>
		/// <param name="height">Requested height of the result picture (in <see cref="LengthUnit.Point"/>).</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="picturePath"/> is <c>null</c>.</exception>
		/// <exception cref="FileNotFoundException">File cannot be found at the specified <paramref name="picturePath"/>.</exception>
		/// <exception cref="NotSupportedException"><paramref name="picturePath"/> is a link with unsupported format.</exception> 
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> is empty, contains unsupported or invalid picture.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is negative.</exception>
		public Picture(DocumentModel document, string picturePath, double width, double height) : this(document, picturePath, width, height, false) { }

		/// <summary>
		/// Keeps only Item1 of the loader result, so the size comes from width and height in points
		/// rather than from the picture. The fifth loader argument is false, as in every overload
		/// that discards the loaded size.
		/// </summary>
		public Picture(DocumentModel document, string picturePath, double width, double height, bool isLink) : this(document, PictureLoader.beuc(null, picturePath, isLink, null, false, true, null).Item1, new Size(width, height)) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture file path or link, size and <see cref="LengthUnit"/>.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="picturePath">Picture file path or link.</param>
		/// <param name="width">Requested picture width of the result picture.</param>
		/// <param name="height">Requested height of the result picture.</param>
		/// <param name="unit">Length unit of specified <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="picturePath"/> is <c>null</c>.</exception>
		/// <exception cref="FileNotFoundException">File cannot be found at the specified <paramref name="picturePath"/>.</exception>
		/// <exception cref="NotSupportedException"><paramref name="picturePath"/> is a link with unsupported format.</exception> 
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> is empty, contains unsupported or invalid picture.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is negative.</exception>
		/// <exception cref="ArgumentException">Specified <paramref name="unit"/> value is not supported.</exception>
		public Picture(DocumentModel document, string picturePath, double width, double height, LengthUnit unit) : this(document, picturePath, width, height, unit, false) { }

		/// <summary>
		/// Same as the point-based overload, except that the Size constructor reads width and
		/// height in the given unit.
		/// </summary>
		public Picture(DocumentModel document, string picturePath, double width, double height, LengthUnit unit, bool isLink) : this(document, PictureLoader.beuc(null, picturePath, isLink, null, false, true, null).Item1, new Size(width, height, unit)) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture link, <see cref="PictureFormat"/>, size, <see cref="LengthUnit"/> and <see cref="bool"/> flag indicating whether <paramref name="picturePath"/> is link.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="picturePath">Picture file path or link.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="width">Requested width of the result picture.</param>
		/// <param name="height">Requested height of the result picture.</param>
		/// <param name="isLink">true if <paramref name="picturePath"/> is link, otherwise false.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="picturePath"/> is <c>null</c>.</exception>
		/// <exception cref="FileNotFoundException">File cannot be found at the specified <paramref name="picturePath"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="picturePath"/> is empty.</exception>
		/// <exception cref="ArgumentException">Specified <paramref name="format"/> value is not defined.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is negative.</exception>
		public Picture(DocumentModel document, string picturePath, PictureFormat format, double width, double height, bool isLink) : this(document, picturePath, format, width, height, LengthUnit.Point, isLink) { }

		/// <summary>
		/// Initializes a new instance of <see cref="Picture"/> class
		/// using the specified <see cref="DocumentModel"/>, picture link, <see cref="PictureFormat"/>, size, <see cref="LengthUnit"/> and <see cref="bool"/> flag indicating whether <paramref name="picturePath"/> is link.
		/// </summary>
		/// <param name="document">Document model.</param>
		/// <param name="picturePath">Picture file path or link.</param>
		/// <param name="format">Picture format.</param>
		/// <param name="width">Requested width of the result picture.</param>
		/// <param name="height">Requested height of the result picture.</param>
		/// <param name="unit">Length unit of specified <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <param name="isLink">true if <paramref name="picturePath"/> is link, otherwise false.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="picturePath"/> is <c>null</c>.</exception>
		/// <exception cref="FileNotFoundException">File cannot be found at the specified <paramref name="picturePath"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="picturePath"/> is empty.</exception>
		/// <exception cref="ArgumentException">Specified <paramref name="format"/> value is not defined.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="width"/> is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="height"/> is negative.</exception>
		/// <exception cref="ArgumentException">Specified <paramref name="unit"/> value is not supported.</exception>
		public Picture(DocumentModel document, string picturePath, PictureFormat format, double width, double height, LengthUnit unit, bool isLink)
			: this(document, (isLink ? PictureLoader.beub(picturePath, format) : PictureLoader.beuc(null, picturePath, false, null, false, true, format).Item1), new Size(width, height, unit)) { }

		/// <summary>
		/// Copy constructor used by CloneElement. The brush is duplicated through
		/// __n04d999a1efd4789e3500c57e. isInline is false, so no layout is derived from the content
		/// here, and the remaining source state is copied by the calls below.
		/// </summary>
		private Picture(DocumentModel document, Picture picture) : this(document, (PictureFillBrush) picture.fillBrush?.__n04d999a1efd4789e3500c57e(), false)
		{
			// Each copied value goes through ?., so a null on the source stays null on the copy
			// instead of throwing.
			this.cnbi(picture.cnbh()?.__n48e1707856e22e11d32ed2d8());
			this.cmip(picture.cmio());
			this.cmir(picture.cmiq());
			this.cyhz = picture.cyhz?.uwe();
			this.cmit(picture.cmis()?.ajsg());
			this.cmiv(picture.cmiu()?.ajsg());
		}
		#endregion

		#region Static constructors, Methods (static)

		/// <summary>
		/// The array order is the PictureFormat numbering. ToImageKind indexes the array with
		/// (int)format, and TryToPictureFormat casts a found index back. Index 2 holds Png, so
		/// (PictureFormat)2 maps to Png and Png maps back to (PictureFormat)2. Inserting or
		/// reordering entries changes both directions.
		/// </summary>
		static Picture()
		{
			imageKinds = new[] {
				ImageKind.Jpeg,
				ImageKind.Gif,
				ImageKind.Png,
				ImageKind.Tiff,
				ImageKind.Emf,
				ImageKind.Wmf,
				ImageKind.Svg
			};
		}

		/// <summary>
		/// Non-floating layouts, such as inline ones, have no floating properties, so the caller's
		/// default is returned for them.
		/// </summary>
		private static T GetFloatingValue<T>(Layout layout, Func<FloatingLayout, T> selector, T defaultValue)
		{
			return layout is FloatingLayout floatingLayout ? selector(floatingLayout) : defaultValue;
		}

		/// <summary>
		/// A floating layout is updated in place. Any other layout is replaced by a new floating
		/// one with default positions and the old size. Every caller here assigns the result to
		/// Layout, so the Layout setter runs in both cases.
		/// </summary>
		private static FloatingLayout ToFloatingLayout(Layout layout, Action<FloatingLayout> update)
		{
			// Layout must not be null, because its Size is read for the new floating layout.
			FloatingLayout floatingLayout = layout as FloatingLayout ?? new FloatingLayout(new HorizontalPosition(), new VerticalPosition(), layout.Size);
			update(floatingLayout);
			return floatingLayout;
		}
		#endregion

		#region Properties (instance, public)

		#region WrappingStyle

		/// <summary>
		/// Gets or sets a wrapping style for the result picture in the document flow.
		/// </summary>
		/// <remarks>
		/// If value is <see cref="TextWrappingStyle.InLineWithText"/>, set the <see cref="Layout"/> property to instance of the <see cref="InlineLayout"/> class, otherwise cast or set it to instance of the <see cref="FloatingLayout"/> class, and set the <see cref="FloatingLayout.WrappingStyle"/> property.
		/// </remarks>
		/// <exception cref="InvalidOperationException"><see cref="Layout" /> is set while this picture is in <see cref="PictureFill"/> and <see cref="PictureFill.IsPicture"/> is false.</exception>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. If value is 'GemBox.Document.TextWrappingStyle.InLineWithText', set it to instance of 'GemBox.Document.InlineLayout', otherwise cast or set it to instance of 'GemBox.Document.FloatingLayout' and set 'GemBox.Document.FloatingLayout.WrappingStyle' property instead.")]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public TextWrappingStyle WrappingStyle
		{
			get
			{
				// Inline layouts report InLineWithText, which matches how the setter treats that
				// value.
				return Picture.GetFloatingValue(this.Layout, floatingLayout => floatingLayout.WrappingStyle, TextWrappingStyle.InLineWithText);
			}

			set
			{
				TextWrappingStyle textWrappingStyle = value;

				// An unchanged value leaves Layout alone. Switching to InLineWithText keeps only
				// the size and drops any floating positions. Switching away from it builds a
				// floating layout with default positions.
				if (textWrappingStyle != this.WrappingStyle)
					this.Layout = textWrappingStyle == TextWrappingStyle.InLineWithText ? new InlineLayout(this.Layout.Size) : Picture.ToFloatingLayout(this.Layout, floatingLayout => floatingLayout.WrappingStyle = textWrappingStyle);
			}
		}
		#endregion

		#region Width

		/// <summary>
		/// Gets or sets a width of the result picture (in <see cref="LengthUnit.Point"/>).
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Layout" /> is set while this picture is in <see cref="PictureFill"/> and <see cref="PictureFill.IsPicture"/> is false.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not greater than 0.</exception>
		[Obsolete("Use 'GemBox.Document.Picture.Layout.Size.Width' property instead. To change a width, use new instance of 'GemBox.Document.Size' struct.")]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Width
		{
			get { return this.Layout.Size.Width; }
			// Size is a struct, so the adjusted copy from cofy must be assigned back. Changing a
			// copy would not reach the layout.
			set { this.Layout.Size = this.Layout.Size.cofy(value); }
		}
		#endregion

		#region Height

		/// <summary>
		/// Gets or sets a height of the result picture (in <see cref="LengthUnit.Point"/>).
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Layout" /> is set while this picture is in <see cref="PictureFill"/> and <see cref="PictureFill.IsPicture"/> is false.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is not greater than 0.</exception>
		[Obsolete("Use 'GemBox.Document.Picture.Layout.Size.Height' property instead. To change a height, use new instance of 'GemBox.Document.Size' struct.")]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public double Height
		{
			get { return this.Layout.Size.Height; }
			// As with Width, the value from cofz only takes effect because it is assigned back.
			set { this.Layout.Size = this.Layout.Size.cofz(value); }
		}
		#endregion

		#region HorizontalPosition

		/// <summary>
		/// Gets or sets a horizontal position of the result picture in the document flow.
		/// </summary>
		/// <remarks>
		/// This property is ignored if <see cref="WrappingStyle"/> is equal to <see cref="TextWrappingStyle.InLineWithText"/>.
		/// </remarks>
		/// <exception cref="InvalidOperationException"><see cref="Layout" /> is set while this picture is in <see cref="PictureFill"/> and <see cref="PictureFill.IsPicture"/> is false.</exception>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.HorizontalPosition' property instead.")]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public HorizontalPosition HorizontalPosition
		{
			set
			{
				HorizontalPosition horizontalPosition = value;
				// Setting a position on an inline picture converts it to a floating layout and
				// keeps its size.
				this.Layout = Picture.ToFloatingLayout(this.Layout, floatingLayout => floatingLayout.HorizontalPosition = horizontalPosition);
			}
		}
		#endregion

		#region HorizontalRelativeTo

		/// <summary>
		/// Gets or sets a horizontal position anchor for the result picture in the document flow.
		/// </summary>
		/// <remarks>
		/// This property is ignored if <see cref="WrappingStyle"/> is equal to <see cref="TextWrappingStyle.InLineWithText"/> or <see cref="HorizontalPosition"/> property is equal to <see cref="HorizontalPosition.Inline"/>.
		/// </remarks>
		/// <exception cref="InvalidOperationException"><see cref="Layout" /> is set while this picture is in <see cref="PictureFill"/> and <see cref="PictureFill.IsPicture"/> is false.</exception>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.HorizontalPosition' property instead. To change horizontal position base, use new instance of 'GemBox.Document.HorizontalPosition' struct.")]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public HorizontalPositionAnchor HorizontalRelativeTo
		{
			set
			{
				HorizontalPositionAnchor horizontalPositionAnchor = value;
				// Only the anchor changes, and the new position is derived from the current one by
				// Anchored. On an inline picture, this first creates a floating layout whose
				// default position receives the anchor.
				this.Layout = Picture.ToFloatingLayout(this.Layout, floatingLayout => floatingLayout.HorizontalPosition = floatingLayout.HorizontalPosition.Anchored(horizontalPositionAnchor));
			}
		}
		#endregion

		#region VerticalPosition

		/// <summary>
		/// Gets or sets a vertical position of the result picture in the document flow.
		/// </summary>
		/// <remarks>
		/// This property is ignored if <see cref="WrappingStyle"/> is equal to <see cref="TextWrappingStyle.InLineWithText"/>.
		/// </remarks>
		/// <exception cref="InvalidOperationException"><see cref="Layout" /> is set while this picture is in <see cref="PictureFill"/> and <see cref="PictureFill.IsPicture"/> is false.</exception>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.VerticalPosition' property instead.")]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public VerticalPosition VerticalPosition
		{
			set
			{
				VerticalPosition verticalPosition = value;
				// Like HorizontalPosition, this converts an inline picture to a floating layout.
				this.Layout = Picture.ToFloatingLayout(this.Layout, floatingLayout => floatingLayout.VerticalPosition = verticalPosition);
			}
		}
		#endregion

		#region VerticalRelativeTo

		/// <summary>
		/// Gets or sets a vertical position anchor for the result picture in the document flow.
		/// </summary>
		/// <remarks>
		/// This property is ignored if <see cref="WrappingStyle"/> is equal to <see cref="TextWrappingStyle.InLineWithText"/> or <see cref="VerticalPosition"/> property is equal to <see cref="VerticalPosition.InlineWithText"/>.
		/// </remarks>
		/// <exception cref="InvalidOperationException"><see cref="Layout" /> is set while this picture is in <see cref="PictureFill"/> and <see cref="PictureFill.IsPicture"/> is false.</exception>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.VerticalPosition' property instead. To change vertical position base, use new instance of 'GemBox.Document.VerticalPosition' struct.")]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public VerticalPositionAnchor VerticalRelativeTo
		{
			set
			{
				VerticalPositionAnchor verticalPositionAnchor = value;
				// Like HorizontalRelativeTo, this replaces only the anchor of the current vertical
				// position.
				this.Layout = Picture.ToFloatingLayout(this.Layout, floatingLayout => floatingLayout.VerticalPosition = floatingLayout.VerticalPosition.Anchored(verticalPositionAnchor));
			}
		}
		#endregion

		#region WrapTextType

		/// <summary>
		/// Gets or sets a text wrapping type for the border of the result picture in the document flow.
		/// </summary>
		/// <exception cref="InvalidOperationException"><see cref="Layout" /> is set while this picture is in <see cref="PictureFill"/> and <see cref="PictureFill.IsPicture"/> is false.</exception>
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.WrapText' property instead.")]
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public WrapTextType WrapTextType
		{
			set
			{
				WrapTextType wrapTextType = value;
				// Setting the wrap type on an inline picture also converts it to a floating
				// layout.
				this.Layout = Picture.ToFloatingLayout(this.Layout, floatingLayout => floatingLayout.WrapText = wrapTextType);
			}
		}
		#endregion

		/// <summary>
		/// Relative sizes are stored as given. Nothing here checks their range or ties them to
		/// Layout.Size.
		/// </summary>
		internal float GetRelativeWidth()
		{
			return this.relativeWidth;
		}

		internal void SetRelativeWidth(float value)
		{
			this.relativeWidth = value;
		}

		internal float GetRelativeHeight()
		{
			return this.relativeHeight;
		}

		internal void SetRelativeHeight(float value)
		{
			this.relativeHeight = value;
		}
		#endregion

		#region Properties (instance, public, override)
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PictureFillBrush FillBrush
		{
			// The field is returned as is, so it is null only if null was assigned.
			get { return this.fillBrush!; }

			set
			{
				this.fillBrush = value;
				// A null brush is stored without being linked. A non-null brush is linked back to
				// this picture by cmcg.
				if (value != null)
					value.cmcg(this);
			}
		}

		/// <summary>
		/// Gets or sets a picture stream within the result picture.
		/// </summary>
		/// <remarks>
		/// <para><b>Note:</b><br />
		/// Getting this property will return an empty stream if currently set picture stream is a link.
		/// </para>
		/// </remarks>
		public MemoryStream PictureStream
		{
			get
			{
				// Any exception while reading the content, such as for a linked picture per the
				// remarks, is swallowed, and PictureLoader.betw is returned instead.
				try
				{
					return this.FillBrush.PictureContent.Content.clnt();
				}
				catch
				{
					return PictureLoader.betw;
				}
			}

			set
			{
				Guard.NotNull(value, Resources.bkga(-985176195));

				PictureFormat format;
				// The format is detected from the stream's own content. An unrecognized stream
				// throws InvalidOperationException and leaves the current picture unchanged.
				if (!PictureFormatHelper.nri(value, out format))
					throw new InvalidOperationException(Resources.bkga(-985486837));

				Content newContent = new Content(PictureFormatHelper.nqy(format), value);
				// The old content has to be read before the assignment below, because its
				// compression type and cmgm carry over into the new content.
				PictureContent oldPictureContent = this.FillBrush.PictureContent;
				this.FillBrush!.PictureContent = new PictureContent(newContent, oldPictureContent.CompressionType) { cmgm = oldPictureContent.cmgm };
			}
		}

		/// <summary>
		/// Gets or sets link within linked picture when <see cref="PictureStream"/> is empty.
		/// </summary>
		/// <exception cref="InvalidOperationException">Set link cannot be resolved to one of the supported <see cref="PictureFormat"/> values.</exception>
		public string Link
		{
			get
			{
				return this.FillBrush.PictureContent.Content.Link;
			}

			set
			{
				Guard.NotNull(value, Resources.bkga(-985176195));

				PictureContentType contentType;
				// The content type is resolved from the link text itself. If that fails, nothing
				// is changed.
				if (!PictureFormatHelper.nrj(value, out contentType))
					throw new InvalidOperationException(Resources.bkga(-985486837));

				Content newContent = new Content(PictureFormatHelper.nrb(contentType), value);
				// Unlike the PictureStream setter, this goes through SetData on the brush rather
				// than assigning a new PictureContent.
				this.FillBrush!.SetData(newContent);
			}
		}

		/// <summary>
		/// Gets the format of the result picture.
		/// </summary>
		/// <remarks>
		/// This property returns none of <see cref="PictureFormat"/> values if <see cref="PictureStream"/> is an empty stream and this picture is linked with invalid picture stream which cannot be resolved to one of the supported <see cref="PictureFormat"/> values.
		/// </remarks>
		public PictureFormat Format
		{
			get
			{
				// Derived from the content type on each call, so it follows changes made through
				// PictureStream and Link.
				return PictureFormatHelper.nqz(this.FillBrush.PictureContent.ContentType);
			}
		}
		#endregion

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object? UserData
		{
			get { return this.userData; }

			set
			{
				this.userData = value;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="OnlineVideo"/> object with properties from the VML vt:videoStream element or from the DrawingML a:hlinkClick element attributes, which specify the video's remote content to be loaded lazily on click.
		/// </summary>
		public OnlineVideo? OnlineVideo
		{
			get { return this.onlineVideo; }
			set { this.onlineVideo = value; }
		}

		#region DefaultFillColor

		/// <summary>
		/// Gets a default value for the interior color fill of this shape.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		override protected Color DefaultFillColor
		{
			get { return Color.Empty; }
		}
		#endregion

		#region DefaultOutlineWidth

		/// <summary>
		/// Gets a default value for the line width of the border outline of this shape.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		override protected double DefaultOutlineWidth
		{
			// Pictures default to a 0.75 outline width together with Empty fill and outline
			// colors.
			get { return 0.75; }
		}
		#endregion

		#region DefaultOutlineColor

		/// <summary>
		/// Gets a default value for the border outline color of this shape.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		override protected Color DefaultOutlineColor
		{
			get { return Color.Empty; }
		}
		#endregion

		#region ElementType

		/// <summary>
		/// Gets a <see cref="ElementType.Picture"/> value.
		/// </summary>
		public sealed override ElementType ElementType
		{
			get { return GemBox.Document.ElementType.Picture; }
		}
		#endregion

		#region DebuggerDisplay

		/// <summary>
		/// For internal use only.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		override protected string DebuggerDisplay
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, Resources.bkga(-985146469), base.DebuggerDisplay, this.Format);
			}
		}

		#endregion

		#region Methods (instance, public, override)
		/// <exception cref="InvalidOperationException">Specified <paramref name="value"/> is not closed shape type.</exception>
		override protected void VerifyShapeType(ShapeType value)
		{
			// The base checks run first. On top of them, pictures allow only closed shape types.
			base.VerifyShapeType(value);

			if (!Shape.IsShapeTypeClosed(value))
				throw new InvalidOperationException(Resources.bkga(-985486354));
		}

		internal sealed override Element CloneElement(DocumentModel document)
		{
			// Copies into the target document through the private copy constructor.
			return new Picture(document, this);
		}

		/// <summary>
		/// Copies the element and its children.
		/// </summary>
		/// <returns>Cloned instance.</returns>
		public new Picture Clone()
		{
			return (Picture) this.Clone(false);
		}

		internal bool HasSameContent(Picture? picture)
		{
			// A null picture is passed on as a null brush, and cmhv does the comparison.
			return this.fillBrush!.cmhv(picture?.fillBrush);
		}
		#endregion

		#region Methods (instance, internal, override)
		internal sealed override void Accept(IElementVisitor visitor)
		{
			visitor.__n60b6420f387e4b8790255c69(this);
		}
		#endregion

		#region Methods (static, protected)

		internal static ImageKind ToImageKind(PictureFormat format)
		{
			// Format must be a defined value, because an index outside the seven entries throws
			// IndexOutOfRangeException. For example, (int)format 6 gives Svg.
			return Picture.imageKinds[(int) format];
		}

		internal static bool TryToPictureFormat(ImageKind contentType, out PictureFormat format)
		{
			// The index found by this linear search is the PictureFormat value itself.
			int contentTypeIndex = Array.IndexOf(Picture.imageKinds, contentType);

			if (contentTypeIndex >= 0)
			{
				format = (PictureFormat) contentTypeIndex;
				return true;
			}
			else
			{
				// Jpeg is only a placeholder for the out parameter. Callers must check the return
				// value.
				format = PictureFormat.Jpeg;
				return false;
			}
		}
		#endregion

		#region Methods (instance, explicit, override)

		object IPictureSource.DataKey
		{
			// The picture stream itself serves as the data key.
			get { return this.PictureStream; }
		}

		/// <remarks>For internal use only.</remarks>
		ImageKind IPictureSource.__na6903001325e5878c2f6e85e()
		{
			// Converted with ToImageKind, which requires a defined PictureFormat value.
			return Picture.ToImageKind(this.Format);
		}

		/// <remarks>For internal use only.</remarks>
		Stream IPictureSource.__n64287cd005a83a1063eaac35()
		{
			return this.PictureStream;
		}

		/// <remarks>For internal use only.</remarks>
		double IPictureSource.__n29908125f7e023c9f4533908()
		{
			// Width and height come from the layout size, not from the content.
			return this.Layout.Size.Width;
		}

		/// <remarks>For internal use only.</remarks>
		double IPictureSource.__nf9ac295394f140561ede5ee0()
		{
			return this.Layout.Size.Height;
		}

		/// <remarks>For internal use only.</remarks>
		double IPictureSource.__ne001a5cb531147908cf57ba4()
		{
			return 0;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Declared nullable, although the FillBrush getter assumes a value.
		/// </summary>
		private PictureFillBrush? fillBrush;
		private float relativeWidth;
		private float relativeHeight;
		private object? userData;
		private OnlineVideo? onlineVideo;
		/// <summary>
		/// Filled once by the static constructor and only read afterwards.
		/// </summary>
		private static readonly ImageKind[] imageKinds;
		#endregion
	}
}
