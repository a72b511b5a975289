using System;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Security;
using GemBox.Document.Drawing;

namespace GemBox.Document
{
	/// <summary>
	/// Represents a document picture (image) as a <see cref="Drawing.Shape"/>.
	/// </summary>
	public sealed class Picture : Shape, IPictureStream
	{
		/// <summary>
		/// Position in this array is the numeric PictureFormat value: TryConvertFormat casts the
		/// index to PictureFormat, and PictureFileFormat indexes the array with (int)Format.
		/// Reordering, inserting or removing an entry shifts every mapping in both directions, so
		/// the order has to follow PictureFormat.
		/// </summary>
		private static readonly ImageFileFormat[] formats;

		/// <summary>
		/// Replaced as a whole by the PictureStream and Link setters, never edited. Copies made
		/// through the private constructor share the same instance.
		/// </summary>
		private DrawingPicture drawingPicture;
		/// <summary>
		/// Fraction of the outer size taken from each side. Layout.Size holds the inner size, which
		/// is the outer size minus this padding; see GetGetLayoutSize and GetSetLayoutSize.
		/// </summary>
		private RelativePadding padding;
		private float cropLeft;
		private float cropTop;
		private object pictureContent;

		/// <summary>
		/// Leaves layout and shape type to the Shape base constructor. Used when the content object
		/// already exists, as in the private copy constructor.
		/// </summary>
		internal Picture(DocumentModel document, DrawingPicture drawingPicture)
			: base(document)
		{
			this.drawingPicture = drawingPicture;
		}

		internal Picture(DocumentModel document, DrawingPicture drawingPicture, Layout layout, ShapeType shapeType)
			: base(document, shapeType, layout)
		{
			this.drawingPicture = drawingPicture;
		}

		/// <summary>
		/// A picture built from an explicit size is always inline and rectangular.
		/// </summary>
		internal Picture(DocumentModel document, DrawingPicture drawingPicture, Size size)
			: this(document, drawingPicture, GemBox.Document.Layout.Inline(size), ShapeType.Rectangle)
		{
		}

		/// <summary>
		/// Takes the pair returned by DrawingPicture.Load. This lets the constructors that take no
		/// size use the size Load reports along with the content.
		/// </summary>
		internal Picture(DocumentModel document, Tuple<DrawingPicture, Size> drawingPictureAndSize)
			: this(document, drawingPictureAndSize.Item1, drawingPictureAndSize.Item2)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="pictureStream">The stream with the picture content.</param>
		/// <param name="format">The format of the <paramref name="pictureStream"/> content.</param>
		/// <param name="layout">A choosen property to define picture's wrapping style.</param>
		/// <param name="shapeType">The picture's shape type.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="pictureStream"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="layout"/> is <b>null</b>.</para></exception>
		/// <exception cref="ArgumentException"><paramref name="format"/> is not valid format.</exception>
		/// <exception cref="InvalidOperationException"><paramref name="shapeType"/> is not a closed shape.</exception>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format, Layout layout, ShapeType shapeType)
			: this(document, DrawingPicture.FromStream(pictureStream, format), layout, shapeType)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="pictureStream">The stream with the picture content.</param>
		/// <param name="layout">A choosen property to define picture's wrapping style.</param>
		/// <param name="shapeType">The picture's shape type.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="pictureStream"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="layout"/> is <b>null</b>.</para></exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> has not a supported picture format.</exception>
		/// <exception cref="InvalidOperationException"><paramref name="shapeType"/> is not a closed shape.</exception>
		public Picture(DocumentModel document, Stream pictureStream, Layout layout, ShapeType shapeType)
			: this(document, DrawingPicture.Load(pictureStream, null, false, null, false, true).Item1, layout, shapeType)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="pictureStream">The stream with the picture content.</param>
		/// <param name="format">The format of the <paramref name="pictureStream"/> content.</param>
		/// <param name="layout">A choosen property to define picture's wrapping style.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="pictureStream"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="layout"/> is <b>null</b>.</para></exception>
		/// <exception cref="ArgumentException"><paramref name="format"/> is not valid format.</exception>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format, Layout layout)
			: this(document, DrawingPicture.FromStream(pictureStream, format), layout, ShapeType.Rectangle)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="pictureStream">The stream with the picture content.</param>
		/// <param name="format">The format of the <paramref name="pictureStream"/> content.</param>
		/// <param name="width">Picture's width.</param>
		/// <param name="height">Picture's height.</param>
		/// <param name="unit">Picture's size unit.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="pictureStream"/> is <b>null</b>.</para></exception>
		/// <exception cref="ArgumentException"><paramref name="format"/> is not valid format.</exception>
		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format, double width, double height, LengthUnit unit)
			: this(document, DrawingPicture.FromStream(pictureStream, format), new Size(width, height, unit))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="pictureStream">The stream with the picture content.</param>
		/// <param name="width">Picture's width.</param>
		/// <param name="height">Picture's height.</param>
		/// <param name="unit">Picture's size unit.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="pictureStream"/> is <b>null</b>.</para></exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> has not a supported picture format.</exception>
		public Picture(DocumentModel document, Stream pictureStream, double width, double height, LengthUnit unit)
			: this(document, DrawingPicture.Load(pictureStream, null, false, null, false, true).Item1, new Size(width, height, unit))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="width">Picture's width.</param>
		/// <param name="height">Picture's height.</param>
		/// <param name="unit">Picture's size unit.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="picturePath"/> is <b>null</b>.</para></exception>
		/// <exception cref="DirectoryNotFoundException"><paramref name="picturePath"/> contains a directory that do not exist.</exception>
		/// <exception cref="FileNotFoundException"><paramref name="picturePath"/> do not exist.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> is an empty string (""), contains only white space, or contains one or more invalid characters.</exception>
		/// <exception cref="SecurityException">The caller does not have the required permission.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> has not a supported picture format.</exception>
		public Picture(DocumentModel document, string picturePath, double width, double height, LengthUnit unit)
			: this(document, picturePath, width, height, unit, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="width">Picture's width.</param>
		/// <param name="height">Picture's height.</param>
		/// <param name="unit">Picture's size unit.</param>
		/// <param name="isLink">Value indicating whether picture is a link.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="picturePath"/> is <b>null</b>.</para></exception>
		/// <exception cref="DirectoryNotFoundException"><paramref name="picturePath"/> contains a directory that do not exist.</exception>
		/// <exception cref="FileNotFoundException"><paramref name="picturePath"/> do not exist.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> is an empty string (""), contains only white space, or contains one or more invalid characters.</exception>
		/// <exception cref="SecurityException">The caller does not have the required permission.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> has not a supported picture format.</exception>
		public Picture(DocumentModel document, string picturePath, double width, double height, LengthUnit unit, bool isLink)
			: this(document, DrawingPicture.Load(null, picturePath, isLink, null, false, true).Item1, new Size(width, height, unit))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="pictureStream">The stream with the picture content.</param>
		/// <param name="format">The format of the <paramref name="pictureStream"/> content.</param>
		/// <param name="width">Picture's width.</param>
		/// <param name="height">Picture's height.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="pictureStream"/> is <b>null</b>.</para></exception>
		/// <exception cref="ArgumentException"><paramref name="format"/> is not valid format.</exception>

		public Picture(DocumentModel document, Stream pictureStream, PictureFormat format, double width, double height)
			: this(document, DrawingPicture.FromStream(pictureStream, format), new Size(width, height))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="pictureStream">The stream with the picture content.</param>
		/// <param name="width">Picture's width.</param>
		/// <param name="height">Picture's height.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="pictureStream"/> is <b>null</b>.</para></exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> has not a supported picture format.</exception>
		public Picture(DocumentModel document, Stream pictureStream, double width, double height)
			: this(document, DrawingPicture.Load(pictureStream, null, false, null, false, true).Item1, new Size(width, height))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="width">Picture's width.</param>
		/// <param name="height">Picture's height.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="picturePath"/> is <b>null</b>.</para></exception>
		/// <exception cref="DirectoryNotFoundException"><paramref name="picturePath"/> contains a directory that do not exist.</exception>
		/// <exception cref="FileNotFoundException"><paramref name="picturePath"/> do not exist.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> is an empty string (""), contains only white space, or contains one or more invalid characters.</exception>
		/// <exception cref="SecurityException">The caller does not have the required permission.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> has not a supported picture format.</exception>
		public Picture(DocumentModel document, string picturePath, double width, double height)
			: this(document, picturePath, width, height, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="width">Picture's width.</param>
		/// <param name="height">Picture's height.</param>
		/// <param name="isLink">Value indicating whether picture is a link.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="picturePath"/> is <b>null</b>.</para></exception>
		/// <exception cref="DirectoryNotFoundException"><paramref name="picturePath"/> contains a directory that do not exist.</exception>
		/// <exception cref="FileNotFoundException"><paramref name="picturePath"/> do not exist.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> is an empty string (""), contains only white space, or contains one or more invalid characters.</exception>
		/// <exception cref="SecurityException">The caller does not have the required permission.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> has not a supported picture format.</exception>
		public Picture(DocumentModel document, string picturePath, double width, double height, bool isLink)
			: this(document, DrawingPicture.Load(null, picturePath, isLink, null, false, true).Item1, new Size(width, height))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="pictureStream">The stream with the picture content.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b> .
		/// <para>-or-</para>
		/// <para><paramref name="pictureStream"/> is <b> null</b> .</para></exception>
		/// <exception cref="ArgumentException"><paramref name="pictureStream"/> has not a supported picture format .</exception>
		public Picture(DocumentModel document, Stream pictureStream)
			: this(document, DrawingPicture.Load(pictureStream, null, false, null, true, true))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="picturePath"/> is <b>null</b>.</para></exception>
		/// <exception cref="DirectoryNotFoundException"><paramref name="picturePath"/> contains a directory that do not exist.</exception>
		/// <exception cref="FileNotFoundException"><paramref name="picturePath"/> do not exist.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> contains invalid character.</exception>
		/// <exception cref="SecurityException">The caller does not have the required permission.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> has not a supported picture format.</exception>
		public Picture(DocumentModel document, string picturePath)
			: this(document, picturePath, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Picture"/> class.
		/// </summary>
		/// <param name="document">The <see cref="DocumentModel"/> that ownes the picture.</param>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="isLink">Value indicating whether picture is a link.</param>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is <b>null</b>.
		/// <para>-or-</para>
		/// <para><paramref name="picturePath"/> is <b>null</b>.</para></exception>
		/// <exception cref="DirectoryNotFoundException"><paramref name="picturePath"/> contains a directory that do not exist.</exception>
		/// <exception cref="FileNotFoundException"><paramref name="picturePath"/> do not exist.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> contains invalid character.</exception>
		/// <exception cref="SecurityException">The caller does not have the required permission.</exception>
		/// <exception cref="ArgumentException"><paramref name="picturePath"/> has not a supported picture format.</exception>
		public Picture(DocumentModel document, string picturePath, bool isLink)
			: this(document, DrawingPicture.Load(null, picturePath, isLink, null, true, true))
		{
		}

		/// <summary>
		/// The content reference, crop and padding are carried over, so the copy shares the same
		/// DrawingPicture. Its layout comes from the base constructor, and Clone sets its revision.
		/// </summary>
		private Picture(DocumentModel document, Picture picture)
			: this(document, picture.drawingPicture)
		{
			this.padding = picture.padding;
			this.cropLeft = picture.cropLeft;
			this.cropTop = picture.cropTop;
		}

		static Picture()
		{
			formats = new ImageFileFormat[]
			{
				ImageFileFormat.Unknown,
				ImageFileFormat.Bmp,
				ImageFileFormat.Gif,
				ImageFileFormat.Jpeg,
				ImageFileFormat.Png,
				ImageFileFormat.Tiff,
				ImageFileFormat.Wmf
			};
		}

		/// <summary>
		/// Reads a value only from a floating layout. An inline layout, or a null one, yields
		/// defaultValue.
		/// </summary>
		private static T GetFloatingLayoutValue<T>(Layout layout, Func<FloatingLayout, T> getValue, T defaultValue)
		{
			var floatingLayout = layout as FloatingLayout;
			if (floatingLayout == null)
				return defaultValue;

			return getValue(floatingLayout);
		}

		private static Layout SetFloatingLayout(Layout layout, Action<FloatingLayout> setValue)
		{
			// An existing FloatingLayout is changed in place and returned. Any other layout is
			// replaced by a new floating layout with default horizontal and vertical positions,
			// and only its size is kept. Callers must assign the result back to Layout, or a
			// replacement has no effect.
			var floatingLayout = layout as FloatingLayout ?? new FloatingLayout(default(HorizontalPosition), default(VerticalPosition), layout.Size);
			setValue(floatingLayout);
			return floatingLayout;
		}

		/// <summary>
		/// Gets or sets picture wrapping style.
		/// </summary>
		/// <remarks>
		/// This property is executable only if <see cref="Shape.Layout">Layout</see>
		/// property is <b>null</b> or is of type different from <see cref="FloatingLayout"/>.
		/// <para>If the value is <see cref="TextWrappingStyle.InLineWithText"/>, <see cref="Shape.Layout">Layout</see>
		/// property is set to instance of <see cref="Document.InlineLayout"/>. If the value is different,
		/// <see cref="Shape.Layout">Layout</see> property is set or casted to instance of <see cref="Document.FloatingLayout"/>
		/// and <see cref="FloatingLayout.WrappingStyle"/> property is changed accordingly.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. If value is 'GemBox.Document.TextWrappingStyle.InLineWithText', set it to instance of 'GemBox.Document.InlineLayout', otherwise cast or set it to instance of 'GemBox.Document.FloatingLayout' and set 'GemBox.Document.FloatingLayout.WrappingStyle' property instead.")]
		public TextWrappingStyle WrappingStyle
		{
			// A non-floating layout reads as InLineWithText, which matches what the setter stores
			// for that value.
			get { return GetFloatingLayoutValue(Layout, layout => layout.WrappingStyle, TextWrappingStyle.InLineWithText); }
			set
			{
				// Setting the current value does nothing, so an existing floating layout isn't
				// rebuilt. Switching to InLineWithText keeps only the size, and the floating
				// position and wrap settings are dropped.
				if (value != WrappingStyle)
					Layout = value == TextWrappingStyle.InLineWithText ? new InlineLayout(Layout.Size) :
						SetFloatingLayout(Layout, layout => layout.WrappingStyle = value);
			}
		}

		/// <summary>
		/// Gets picture width.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obsolete("Use 'GemBox.Document.Picture.Layout.Size.Width' property instead. To change a width, use new instance of 'GemBox.Document.Size' struct.")]
		public double Width
		{
			get { return Layout.Size.Width; }
			// The size is replaced, not mutated: WithWidth returns a new value that keeps the
			// height.
			set { Layout.Size = Layout.Size.WithWidth(value); }
		}

		/// <summary>
		/// Gets picture height.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obsolete("Use 'GemBox.Document.Picture.Layout.Size.Height' property instead. To change a height, use new instance of 'GemBox.Document.Size' struct.")]
		public double Height
		{
			get { return Layout.Size.Height; }
			// As with Width, only the height changes and the width is kept.
			set { Layout.Size = Layout.Size.WithHeight(value); }
		}

		/// <summary>
		/// Gets or sets horizontal position of the upper left corner of the picture.
		/// </summary>
		/// <remarks>
		/// This property is executable only if <see cref="Shape.Layout">Layout</see>
		/// property is <b>null</b> or is of type different from <see cref="InlineLayout"/>.
		/// <para><see cref="Shape.Layout">Layout</see> property is set or casted to instance of
		/// <see cref="Document.FloatingLayout"/> and <see cref="FloatingLayout.HorizontalPosition"/>
		/// property is changed accordingly.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.HorizontalPosition' property instead.")]
		public HorizontalPosition HorizontalPosition
		{
			// Write-only. A layout that isn't floating first becomes floating, with the default
			// vertical position.
			set { Layout = SetFloatingLayout(Layout, layout => layout.HorizontalPosition = value); }
		}

		/// <summary>
		/// Gets or sets to which location the <see cref="HorizontalPosition"/> is relative to.
		/// </summary>
		/// <remarks>
		/// This property is executable only if <see cref="Shape.Layout">Layout</see>
		/// property is <b>null</b> or is of type different from <see cref="InlineLayout"/>.
		/// <para><see cref="Shape.Layout">Layout</see> property is set or casted to instance of
		/// <see cref="Document.FloatingLayout"/> and <see cref="FloatingLayout.HorizontalPosition"/>
		/// property is changed accordingly.</para>
		/// <para>Please note that
		/// <see cref="HorizontalPositionAnchor.LeftMargin"/>
		/// and
		/// <see cref="HorizontalPositionAnchor.RightMargin"/>
		/// values are treated as
		/// <see cref="HorizontalPositionAnchor.Margin"/>
		/// and
		/// <see cref="HorizontalPositionAnchor.Page"/>
		/// is ignored.</para>
		/// <para>Use new instance of <see cref="HorizontalPosition"/> struct instead of this
		/// property to set <see cref="HorizontalPosition">horizontal position base</see>.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.HorizontalPosition' property instead. To change horizontal position base, use new instance of 'GemBox.Document.HorizontalPosition' struct.")]
		public HorizontalPositionAnchor HorizontalRelativeTo
		{
			// Only the anchor changes and the existing horizontal offset is kept. A layout that
			// wasn't floating starts from the default HorizontalPosition.
			set { Layout = SetFloatingLayout(Layout, layout => layout.HorizontalPosition = layout.HorizontalPosition.WithAnchor(value)); }
		}

		/// <summary>
		/// Gets or sets vertical position of the upper left corner of the picture.
		/// </summary>
		/// <remarks>
		/// This property is executable only if <see cref="Shape.Layout">Layout</see>
		/// property is <b>null</b> or is of type different from <see cref="InlineLayout"/>.
		/// <para><see cref="Shape.Layout">Layout</see> property is set or casted to instance of
		/// <see cref="Document.FloatingLayout"/> and <see cref="FloatingLayout.VerticalPosition"/>
		/// property is changed accordingly.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.VerticalPosition' property instead.")]
		public VerticalPosition VerticalPosition
		{
			// A layout that isn't floating first becomes floating, with the default horizontal
			// position.
			set { Layout = SetFloatingLayout(Layout, layout => layout.VerticalPosition = value); }
		}

		/// <summary>
		/// Gets or sets to which location the <see cref="VerticalPosition"/> is relative to.
		/// </summary>
		/// <remarks>
		/// This property is executable only if <see cref="Shape.Layout">Layout</see>
		/// property is <b>null</b> or is of type different from <see cref="InlineLayout"/>.
		/// <para><see cref="Shape.Layout">Layout</see> property is set or casted to instance of
		/// <see cref="Document.FloatingLayout"/> and <see cref="FloatingLayout.VerticalPosition"/>
		/// property is changed accordingly.</para>
		/// <para>Use new instance of <see cref="VerticalPosition"/> struct instead of this
		/// property to set <see cref="VerticalPosition">vertical position base</see>.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.VerticalPosition' property instead. To change vertical position base, use new instance of 'GemBox.Document.VerticalPosition' struct.")]
		public VerticalPositionAnchor VerticalRelativeTo
		{
			// As with HorizontalRelativeTo, only the vertical anchor changes and the offset is
			// kept.
			set { Layout = SetFloatingLayout(Layout, layout => layout.VerticalPosition = layout.VerticalPosition.WithAnchor(value)); }
		}

		/// <summary>
		/// Gets or sets whether the text should run across the object, or whether it should have space before, after, and above and below the object.
		/// </summary>
		/// <remarks>
		/// This property is executable only if <see cref="Shape.Layout">Layout</see>
		/// property is <b>null</b> or is of type different from <see cref="InlineLayout"/>.
		/// <para><see cref="Shape.Layout">Layout</see> property is set or casted to instance of
		/// <see cref="Document.FloatingLayout"/> and <see cref="FloatingLayout.WrapText"/>
		/// property is changed accordingly.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[Obsolete("Use 'GemBox.Document.Picture.Layout' property instead. Cast or set it to instance of 'GemBox.Document.FloatingLayout' and use 'GemBox.Document.FloatingLayout.WrapText' property instead.")]
		public WrapTextType WrapTextType
		{
			// As with the position setters, a layout that isn't floating is converted first.
			set { Layout = SetFloatingLayout(Layout, layout => layout.WrapText = value); }
		}

		internal float GetCropLeft()
		{
			return cropLeft;
		}

		internal void SetCropLeft(float cropLeft)
		{
			this.cropLeft = cropLeft;
		}

		internal float GetCropTop()
		{
			return cropTop;
		}

		internal void SetCropTop(float cropTop)
		{
			this.cropTop = cropTop;
		}

		internal RelativePadding GetRelativePadding()
		{
			return padding;
		}

		/// <summary>
		/// Keeps the outer size fixed while the padding changes, so only the inner Layout.Size
		/// moves. Example: an inner width of 80 with left and right 0.1 gives an outer width of 80
		/// / 0.8 = 100. New left and right of 0.25 then give an inner width of 100 - 25 - 25 = 50.
		/// </summary>
		internal void SetRelativePadding(RelativePadding padding)
		{
			var oldSize = GetSetLayoutSize();
			this.padding = padding;
			// Both helpers read the padding field. So oldSize has to be taken before the field
			// changes, and this line has to run after it.
			Layout.Size = GetGetLayoutSize(oldSize);
		}

		/// <summary>
		/// Gets the <see cref="Document.PictureStream"/> that represents picture content.
		/// </summary>
		/// <value>
		/// Returned value can be <b>null</b>.
		/// </value>
		public MemoryStream PictureStream
		{
			get { return drawingPicture.GetContentStream(); }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// Replaces only the content; layout size, crop and padding stay as they were,
				// because only Item1 of Load is used. No format is passed, so Load has to
				// recognize it from the stream.
				drawingPicture = DrawingPicture.Load(value, null, false, null, false, true).Item1;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal object PictureContent
		{
			get { return pictureContent; }
			set { pictureContent = value; }
		}

		/// <summary>
		/// Gets the <see cref="Link">Link</see> that represents picture path.
		/// </summary>
		/// <value>
		/// Returned value can be <b>null</b>.
		/// </value>
		public string Link
		{
			get { return drawingPicture.GetFilePath(); }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");

				// Loads the path as a link (third argument true) and replaces the content. The
				// layout size is kept.
				drawingPicture = DrawingPicture.Load(null, value, true, null, false, true).Item1;
			}
		}

		/// <summary>
		/// Gets format of the <see cref="PictureStream">PictureStream</see> or <see cref="PictureFormat.Default"/>.
		/// </summary>
		public PictureFormat Format
		{
			get { return drawingPicture.GetFormat(); }
		}

		/// <summary>
		/// Gets the default <see cref="Shape.FillColor">FillColor</see> value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override Color DefaultFillColor
		{
			get
			{
				return Color.Empty;
			}
		}

		/// <summary>
		/// Gets the default <see cref="Shape.OutlineWidth">OutlineWidth</see> value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override double DefaultOutlineWidth
		{
			get
			{
				return 0.75;
			}
		}

		/// <summary>
		/// Gets the default <see cref="Shape.OutlineColor">OutlineColor</see> value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override Color DefaultOutlineColor
		{
			get
			{
				return Color.Empty;
			}
		}

		/// <summary>
		/// Gets the type of the <see cref="Picture"/>.
		/// </summary>
		public sealed override ElementType ElementType
		{
			get
			{
				return ElementType.Picture;
			}
		}

		/// <summary>
		/// Gets debugger display string.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay
		{
			get
			{
				// Invariant culture keeps the debugger text the same under any current culture.
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, ({1})",
					base.DebuggerDisplay, Format);
			}
		}

		/// <summary>
		/// Turns an outer size into the inner size by removing each side's fraction of it. Example:
		/// width 100 with left 0.1 and right 0.2 gives 100 - 10 - 20 = 70. With no padding the size
		/// comes back unchanged.
		/// </summary>
		private Size GetGetLayoutSize(Size size)
		{
			if (padding == RelativePadding.None)
				return size;

			double left = size.Width * padding.Left;
			double top = size.Height * padding.Top;

			return new Size(
				size.Width - left - size.Width * padding.Right,
				size.Height - top - size.Height * padding.Bottom);
		}

		/// <summary>
		/// Inverse of GetGetLayoutSize: rebuilds the outer size from the current inner Layout.Size.
		/// Example: 70 / (1 - 0.3) = 100. On each axis the two side fractions must sum to less than
		/// 1 for the result to be finite and positive.
		/// </summary>
		private Size GetSetLayoutSize()
		{
			if (padding == RelativePadding.None)
				return Layout.Size;

			return new Size(
				Layout.Size.Width / (1.0 - (padding.Left + padding.Right)),
				Layout.Size.Height / (1.0 - (padding.Top + padding.Bottom)));
		}

		/// <summary>
		/// The base rules apply first. On top of them, a picture requires a closed shape; this is
		/// the InvalidOperationException the constructors document.
		/// </summary>
		protected override void VerifyShapeType(ShapeType value)
		{
			base.VerifyShapeType(value);

			if (!IsShapeTypeClosed(value))
				throw new InvalidOperationException("Picture requires closed shape type.");
		}

		/// <summary>
		/// The revision is cloned, so the copy never shares a revision object with the source. A
		/// null revision stays null.
		/// </summary>
		internal override Element Clone(DocumentModel document)
		{
			var picture = new Picture(document, this);
			picture.Revision = Revision?.Clone();
			return picture;
		}

		/// <summary>
		/// Creates a shallow copy of the existing <see cref="Picture"/>. A new picture stream is created internally when writing the document.
		/// </summary>
		public Picture Clone()
		{
			return (Picture)Clone(false);
		}

		/// <summary>
		/// MemoryStream doesn't overload ==, so this compares references. Two pictures match only
		/// when they expose the same stream instance and the same format; equal bytes alone don't
		/// count.
		/// </summary>
		internal bool ContentStreamEquals(Picture other)
		{
			return other != null
				&& drawingPicture.GetContentStream() == other.drawingPicture.GetContentStream()
				&& drawingPicture.GetFormat() == other.drawingPicture.GetFormat();
		}

		internal override void Accept(VisitModel visit)
		{
			visit.Model(this);
		}

		/// <summary>
		/// Maps the value by its position in the formats table. On a miss it returns false, and
		/// Jpeg is set only so the out parameter is assigned; callers must not use it then.
		/// </summary>
		internal static bool TryConvertFormat(ImageFileFormat value, out PictureFormat format)
		{
			int i = Array.IndexOf<ImageFileFormat>(formats, value);

			if (i >= 0)
			{
				format = (PictureFormat)i;
				return true;
			}

			format = PictureFormat.Jpeg;
			return false;
		}

		object IPictureStream.PictureStreamAsObject()
		{
			return PictureStream;
		}

		ImageFileFormat IPictureStream.PictureFileFormat()
		{
			// Format must fall within the formats table, or indexing throws
			// IndexOutOfRangeException.
			return formats[(int)this.Format];
		}

		Stream IPictureStream.ElementStream()
		{
			return PictureStream;
		}

		double IPictureStream.PictureWidth()
		{
			return this.Layout.Size.Width;
		}

		double IPictureStream.PictureHeight()
		{
			return this.Layout.Size.Height;
		}

		double IPictureStream.PictureRotation()
		{
			// Pictures report no rotation through this interface.
			return 0;
		}
	}
}
