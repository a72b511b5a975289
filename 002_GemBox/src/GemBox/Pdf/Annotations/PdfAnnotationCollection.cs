using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	/// <summary>
	/// Represents a collection of annotations. The order of items in this collection is based on drawing order.
	/// </summary>
	public sealed class PdfAnnotationCollection : PdfOptionalCollection<PdfAnnotation>
	{
		private static readonly ArrayElementInfo keyDefinition;

		private readonly PdfPage page;

		/// <summary>
		/// The definition declares that every array entry must be a dictionary.
		/// </summary>
		static PdfAnnotationCollection() => keyDefinition = new ArrayElementInfo(PdfObjectType2.Dictionary, 440, PdfRequirement.Required, PdfRequirement.Unsorted);

		/// <summary>
		/// The owning page is fixed for the life of the collection and is assigned to each
		/// annotation as it is added.
		/// </summary>
		internal PdfAnnotationCollection(PdfPage page, AnnotationHost dictionary) : base(dictionary, keyDefinition) => this.page = page;

		#region AddXyz(...)

		/// <summary>
		/// Adds a text annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfStickyNoteAnnotation AddStickyNote(double left, double bottom)
		{
			// The rectangle size comes from the default size of the Comment icon, not from the
			// caller; left and bottom only place its lower-left corner.
			var annotation = PdfStickyNoteAnnotation.Create(PdfRectangle.Create(left, bottom, AppearanceBuilder.ToSize(AppearanceBuilder.GetDefaultIconSize(PdfStickyNoteIcon.Comment))));
			Add(annotation);

			// Every Add method follows the same order: the annotation is added to the collection
			// first, so Page is set, and is then initialized.
			annotation.InitializeContents(null);
			// NoZoom and NoRotate keep the icon at a fixed size and orientation when the page is
			// zoomed or rotated, matching the fixed icon size used for the rectangle.
			annotation.InitializeFlags(AnnotationFlags.Print | AnnotationFlags.NoZoom | AnnotationFlags.NoRotate);
			annotation.Subject = ResourceStrings.ResolveString(1898153611);

			var appearance = annotation.Appearance;
			// Appearance changes between BeginInit and EndInit are applied together at EndInit
			// rather than after each property set.
			appearance.BeginInit();
			appearance.Icon = PdfStickyNoteIcon.Comment;
			appearance.Color = PdfColor.FromRgb(1.0d, 0.81961083f, 0.0d);
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a link annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfLinkAnnotation AddLink(double left, double bottom, double width, double height)
		{
			var annotation = PdfLinkAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			// The link shows no highlight when clicked, and a border width of 0 leaves the blue
			// border color with no visible effect until a width is set.
			annotation.HighlightMode = PdfHighlightMode.None;
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.BorderWidth = 0.0d;
			appearance.BorderColor = PdfColors.Blue;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a free text annotation with comment intent.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfFreeTextAnnotation AddTextComment(double left, double bottom, double width, double height)
		{
			var annotation = PdfFreeTextAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.SetIntent(PdfMarkupAnnotationIntent.TextComment);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898153653);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.BorderWidth = 0.0d;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a free text annotation with text box intent.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfFreeTextAnnotation AddTextBox(double left, double bottom, double width, double height)
		{
			var annotation = PdfFreeTextAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.SetIntent(PdfMarkupAnnotationIntent.TextBox);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898153692);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.FillColor = PdfColor.FromRgb(1.0d, 1.0d, 1.0d);
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a rectangle-shaped annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfSquareCircleAnnotation AddRectangle(double left, double bottom, double width, double height)
		{
			var annotation = PdfSquareCircleAnnotation.CreateSquareCircle(PdfRectangle.Create(left, bottom, new PdfSize(width, height)), PdfAnnotationType.Square);
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898153683);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.StrokeColor = PdfColors.Black;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a rectangle-shaped annotation.
		/// </summary>
		/// <param name="author">The author.</param>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="right">The x-coordinate, in units of 1/72 of an inch, of the top-right corner of the annotation.</param>
		/// <param name="top">The y-coordinate, in units of 1/72 of an inch, of the top-right corner of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfSquareCircleAnnotation AddSquare(string author, double left, double bottom, double right, double top)
		{
			// Width and height are derived from the corner coordinates. For example, left 10,
			// bottom 20, right 60, top 100 gives a rectangle 50 wide and 80 high. A right below
			// left or a top below bottom gives a negative size.
			var annotation = AddRectangle(left, bottom, right - left, top - bottom);
			annotation.Author = author;
			return annotation;
		}

		/// <summary>
		/// Adds an oval-shaped annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfSquareCircleAnnotation AddOval(double left, double bottom, double width, double height)
		{
			var annotation = PdfSquareCircleAnnotation.CreateSquareCircle(PdfRectangle.Create(left, bottom, new PdfSize(width, height)), PdfAnnotationType.Circle);
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898198879);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.StrokeColor = PdfColors.Black;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds an oval-shaped annotation.
		/// </summary>
		/// <param name="author">The author.</param>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="right">The x-coordinate, in units of 1/72 of an inch, of the top-right corner of the annotation.</param>
		/// <param name="top">The y-coordinate, in units of 1/72 of an inch, of the top-right corner of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfSquareCircleAnnotation AddCircle(string author, double left, double bottom, double right, double top)
		{
			// Corners are converted to a size the same way as in AddSquare; for example, left 0
			// and right 30 give width 30.
			var annotation = AddOval(left, bottom, right - left, top - bottom);
			annotation.Author = author;
			return annotation;
		}

		/// <summary>
		/// Adds a highlight annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		/// <remarks>
		/// This method's overload that accepts quads parameter is preferred.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfTextMarkupAnnotation AddHighlight(double left, double bottom, double width, double height)
		{
			// The top-right corner is computed from the size so the same rectangle can also serve
			// as the single quad. For example, left 100, bottom 200, width 50, height 12 gives
			// right 150 and top 212.
			double right = left + width;
			double top = bottom + height;
			return AddHighlight(left, bottom, right, top, new PdfQuad(left, bottom, right, top));
		}

		/// <summary>
		/// Adds a highlight annotation.
		/// </summary>
		/// <param name="bounds">The area, in text space coordinate units, where annotation should be added using one or more quadrilaterals.</param>
		/// <returns>The annotation.</returns>
		public PdfTextMarkupAnnotation AddHighlight(PdfQuad bounds) => AddHighlight(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, bounds);

		/// <summary>
		/// The annotation rectangle is the bounding box of the quad, while the quad itself marks
		/// the exact text area, which may be rotated.
		/// </summary>
		private PdfTextMarkupAnnotation AddHighlight(double left, double bottom, double right, double top, PdfQuad quad)
		{
			var annotation = PdfTextMarkupAnnotation.Create(PdfRectangle.Create(left, bottom, right, top), PdfAnnotationType.Highlight);
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898178806);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			// The quad is added inside the appearance update, so the appearance is built from the
			// quad and the color together at EndInit.
			annotation.Quads.Add(quad);
			appearance.Color = PdfColor.FromRgb(1.0d, 0.3843079f, 0.0d);
			// The highlight is drawn at roughly 40 percent opacity, so the highlighted text stays
			// visible through it.
			appearance.Opacity = 0.399994;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds an underline annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		/// <remarks>
		/// This method's overload that accepts quads parameter is preferred.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfTextMarkupAnnotation AddUnderline(double left, double bottom, double width, double height)
		{
			// Same derivation as AddHighlight: right = left + width and top = bottom + height.
			double right = left + width;
			double top = bottom + height;
			return AddUnderline(left, bottom, right, top, new PdfQuad(left, bottom, right, top));
		}

		/// <summary>
		/// Adds an underline annotation.
		/// </summary>
		/// <param name="bounds">The area, in text space coordinate units, where annotation should be added using one or more quadrilaterals.</param>
		/// <returns>The annotation.</returns>
		public PdfTextMarkupAnnotation AddUnderline(PdfQuad bounds) => AddUnderline(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, bounds);

		private PdfTextMarkupAnnotation AddUnderline(double left, double bottom, double right, double top, PdfQuad quad)
		{
			var annotation = PdfTextMarkupAnnotation.Create(PdfRectangle.Create(left, bottom, right, top), PdfAnnotationType.Underline);
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898178689);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			annotation.Quads.Add(quad);
			appearance.Color = PdfColor.FromRgb(0.07450867f, 0.45097446f, 0.90980434f);
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a cross-out / strike-out annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		/// <remarks>
		/// This method's overload that accepts quads parameter is preferred.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfTextMarkupAnnotation AddCrossOut(double left, double bottom, double width, double height)
		{
			// Same derivation as AddHighlight: right = left + width and top = bottom + height.
			double right = left + width;
			double top = bottom + height;
			return AddCrossOut(left, bottom, right, top, new PdfQuad(left, bottom, right, top));
		}

		/// <summary>
		/// Adds a cross-out / strike-out annotation.
		/// </summary>
		/// <param name="bounds">The area, in text space coordinate units, where annotation should be added using one or more quadrilaterals.</param>
		/// <returns>The annotation.</returns>
		public PdfTextMarkupAnnotation AddCrossOut(PdfQuad bounds) => AddCrossOut(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, bounds);

		private PdfTextMarkupAnnotation AddCrossOut(double left, double bottom, double right, double top, PdfQuad quad)
		{
			var annotation = PdfTextMarkupAnnotation.Create(PdfRectangle.Create(left, bottom, right, top), PdfAnnotationType.StrikeOut);
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898153667);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			annotation.Quads.Add(quad);
			appearance.Color = PdfColor.FromRgb(0.97254944f, 0.392151, 0.392151);
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a caret annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfCaretAnnotation AddCaret(double left, double bottom, double width, double height)
		{
			var annotation = PdfCaretAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898153715);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Color = PdfColor.FromRgb(0.7529454f, 0.21568273f, 0.76863104f);
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a stamp annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <param name="icon">The stamp annotation icon.</param>
		/// <returns>The annotation.</returns>
		public PdfStampAnnotation AddStamp(double left, double bottom, double width, double height, PdfStampIcon icon)
		{
			// left and bottom are passed by reference and may be changed by the size calculation,
			// so the rectangle is created from the adjusted corner and the returned size rather
			// than from the caller's width and height.
			var size = PdfStampAnnotation.CalculateIconSize(ref left, ref bottom, width, height, icon);
			var annotation = PdfStampAnnotation.CreateStamp(PdfRectangle.Create(left, bottom, size));
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			// The subject is the display name of the chosen icon rather than a fixed resource
			// string.
			annotation.Subject = PdfStampAnnotation.GetIconDisplayName(icon);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.SetIcon(icon);
			appearance.SetColor(PdfColor.FromRgb(0.8980256f, 0.133331, 0.21568273f));
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a pencil mark annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfPencilMarkAnnotation AddPencilMark(double left, double bottom, double width, double height)
		{
			var annotation = PdfPencilMarkAnnotation.CreateWithBounds(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898153759);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Color = PdfColors.Black;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Creates a specification from a name only, with no embedded data, and adds it through the
		/// same path as the public overloads.
		/// </summary>
		internal PdfFileAttachmentAnnotation CreateFileAttachment(double left, double bottom, string fileSpecificationName)
		{
			var file = PdfFileSpecification.CreateWithName(fileSpecificationName);
			return AddFileAttachment(left, bottom, file);
		}

		/// <summary>
		/// Adds an empty file attachment annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="fileSpecificationName">The name of file specification shown in annotation description and subject.</param>
		/// <returns>The annotation.</returns>
		/// <remarks>
		/// The <see cref="PdfFileAttachmentAnnotation.File"/> property should be set to an available <see cref="PdfEmbeddedFileSpecification"/>
		/// before calling <see cref="PdfDocument.Save(string)"/> or <see cref="PdfDocument.Save(PdfContext)"/> method.
		/// </remarks>
		public PdfFileAttachmentAnnotation AddEmptyFileAttachment(double left, double bottom, string fileSpecificationName)
		{
			var file = PdfFileSpecification.CreateWithName(fileSpecificationName);
			// The specification gets an embedded file with no data, so File must be replaced with
			// a real embedded file before saving, as the remarks state.
			file.SetEmbeddedFile();
			return AddFileAttachment(left, bottom, file);
		}

		/// <summary>
		/// Adds a file attachment annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="filePath">The file path. The file's contents are copied into the output PDF file.</param>
		/// <returns>The annotation.</returns>
		public PdfFileAttachmentAnnotation AddFileAttachment(double left, double bottom, string filePath)
		{
			// The file at filePath is read into the specification here, so a missing file fails at
			// this call rather than at save time.
			var file = PdfFileSpecification.Create(filePath, null, false, 0, out PdfString _);
			return AddFileAttachment(left, bottom, file);
		}

		private PdfFileAttachmentAnnotation AddFileAttachment(double left, double bottom, PdfFileSpecification file)
		{
			var annotation = PdfFileAttachmentAnnotation.Create(PdfRectangle.Create(left, bottom, AppearanceBuilder.ToSize(AppearanceBuilder.GetDefaultIconSize(PdfFileAttachmentIcon.Paperclip))));
			// The file specification is attached before the annotation joins the collection, and
			// the description below is taken from its name.
			annotation.File = file;
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print | AnnotationFlags.NoZoom | AnnotationFlags.NoRotate);
			annotation.Description = file.Name;
			annotation.Subject = ResourceStrings.ResolveString(1898153740);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Icon = PdfFileAttachmentIcon.Paperclip;
			appearance.Color = PdfColor.FromRgb(0.25f, 0.33332825f, 1.0f);
			appearance.EndInit();

			return annotation;
		}

		internal PdfSoundAnnotation AddSound(double left, double bottom, string filePath, double samplingRate)
		{
			// Both null and empty paths are rejected with ArgumentNullException before any file
			// access.
			if (String.IsNullOrEmpty(filePath))
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898153786), ResourceStrings.ResolveString(1898153510));

			// The stream opened here is disposed when the inner AddSound returns or throws, so the
			// caller never owns it.
			Stream stream = FileLoader.OpenStream(filePath, false, false, out Uri _);
			using (stream)
				return AddSound(left, bottom, stream, samplingRate);
		}

		internal PdfSoundAnnotation AddSound(double left, double bottom, Stream dataStream, double samplingRate)
		{
			// The caller keeps ownership of dataStream; it is read from its current position to
			// its end and is not disposed here.
			if (dataStream == null)
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898153773), ResourceStrings.ResolveString(1898153510));

			var stream = PdfStream.Create();
			stream.Filters.AddFilter(PdfFilterType.FlateDecode);

			int length;
			// The data is written in decoded form; the FlateDecode filter added above is applied
			// to it, so the caller passes raw sound samples.
			using (var streamWrite = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded))
			{
				dataStream.CopyTo(streamWrite);
			}

			// The decoded length is read only after the write stream is disposed, because it is
			// known only once all data has been written. It is then cleared from the stream, so
			// the value survives only in length. A missing value becomes 0.
			length = stream.DecodedLength.GetValueOrDefault();
			stream.SetDecodedLength(null);

			// The sampling rate is stored as an entry in the sound stream's own dictionary, not on
			// the annotation.
			stream.Dictionary.SetEntry(PdfSoundAnnotation.RateKey, PdfNumber.Create(samplingRate));

			return AddSound(left, bottom, stream, length);
		}

		private PdfSoundAnnotation AddSound(double left, double bottom, PdfStream stream, int length)
		{
			// As with sticky notes and file attachments, the rectangle uses the default icon size,
			// and NoZoom and NoRotate are set below to keep the icon fixed.
			var annotation = PdfSoundAnnotation.Create(PdfRectangle.Create(left, bottom, AppearanceBuilder.ToSize(AppearanceBuilder.GetDefaultIconSize(SoundIconKind.Sound))));
			annotation.SetSound(stream);
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print | AnnotationFlags.NoZoom | AnnotationFlags.NoRotate);
			// Only data of at least 1024 bytes gets a size in the contents text, and the size is
			// given in whole KiB by integer division. For example, 5000 bytes gives 5000 / 1024 =
			// 4, while 1023 bytes leaves the contents as initialized.
			if (length >= 1024)
				annotation.SetContents(String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, ResourceStrings.ResolveString(1898153760), length / 1024));
			annotation.Subject = ResourceStrings.ResolveString(1898153802);

			var appearance = annotation.GetAppearance();
			appearance.BeginInit();
			appearance.SetIcon(SoundIconKind.Sound);
			appearance.SetColor(PdfColor.FromRgb(0.25f, 0.33332825f, 1.0f));
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a redaction annotation.
		/// </summary>
		/// <param name="left">The x-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="bottom">The y-coordinate, in units of 1/72 of an inch, of the lower-left corner of the annotation.</param>
		/// <param name="width">The width of the annotation.</param>
		/// <param name="height">The height of the annotation.</param>
		/// <returns>The annotation.</returns>
		public PdfRedactionAnnotation AddRedaction(double left, double bottom, double width, double height)
		{
			var annotation = PdfRedactionAnnotation.CreateWithBounds(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.InitializeContents(null);
			annotation.InitializeFlags(AnnotationFlags.Print);
			annotation.Subject = ResourceStrings.ResolveString(1898153841);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.RedactedAreaFillColor = PdfColor.FromRgb(0.0d, 0.0d, 0.0d);
			appearance.FontColor = PdfColors.Red;
			// A font size of 0 is stored as the overlay font size rather than a fixed point size.
			appearance.FontSize = 0.0d;
			appearance.FontFace = new PdfFontFace(ResourceStrings.ResolveString(1898330733));
			appearance.RedactionMarkOutlineColor = PdfColors.Red;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Removes the page content covered by every redaction annotation on this page, then drops
		/// those annotations. Non-redaction annotations stay in the collection unless a removal
		/// pass clears them for overlapping a redacted area.
		/// </summary>
		public void ApplyRedactions()
		{
			var redactQuads = new List<PdfQuad>();

			// Collects every area to redact before any content is touched, so each removal pass
			// below sees the full set of areas at once rather than one annotation at a time.
			int i, count = Count;
			for (int j = 0; j < count; j++)
			{
				PdfAnnotation annotation = this[j];
				if (annotation.AnnotationType == PdfAnnotationType.Redact)
				{
					var annotationRedact = (PdfRedactionAnnotation) annotation;
					var quads = annotationRedact.Quads;
					// A redaction with explicit quads contributes each of them; one without quads
					// falls back to a single quad taken from its own rectangle, so every redaction
					// annotation adds at least one area.
					if (quads.Count > 0)
						redactQuads.AddRange(quads);
					else
						redactQuads.Add(annotationRedact.GetQuad(false));
				}
			}

			// With no redaction annotations the page and the collection are left exactly as they
			// were.
			if (redactQuads.Count > 0)
			{
				// These four passes all receive the same quad list and run before the redaction
				// annotations are removed, so the areas are still defined while text, images,
				// image masks and overlapping annotations are cleared.
				PdfLineGrouper.RemoveRedactedContent(page, redactQuads);
				RedactionImageRemover.RemoveRedactedImages(page, redactQuads);
				ImageMaskTracer.ApplyQuadMasks(page, redactQuads);
				RedactionFilter.RemoveOverlappingAnnotations(page, redactQuads);

				var content = page.Content;
				List<PdfAnnotation> annotationsToAdd = null;

				count = Count;
				for (int j = 0; j < count; j++)
				{
					var annotation = this[j];
					if (annotation.AnnotationType == PdfAnnotationType.Redact)
					{
						var redact = (PdfRedactionAnnotation) annotation;
						// Each redaction draws its overlay into the page content first; only after
						// that is the annotation itself dropped from the collection.
						redact.ApplyToContent(content);

						var replacement = redact.GetPopup();
						if (replacement != null)
						{
							// The popup is detached from the redaction before the redaction is
							// removed and is kept in a separate list, so it is not handled while
							// this loop is still walking the collection by index.
							redact.SetPopup(null);

							annotationsToAdd ??= new List<PdfAnnotation>();
							annotationsToAdd.Add(replacement);
						}

						// Removing at j shifts later items down by one, so j is stepped back and
						// count reduced to visit the item that moved into slot j and to stop at
						// the new end. For example, with items [Redact, Text] and count 2,
						// removing index 0 leaves Text at index 0 with count 1.
						RemoveAt(j);
						j--;
						count--;
					}
				}

				// The list is created lazily and stays null when no redaction had a popup, so this
				// block runs only when at least one popup was collected.
				if (annotationsToAdd != null)
				{
					for (i = 0; i < annotationsToAdd.Count; i++)
					{
						var annotationToAdd = annotationsToAdd[i];
						Remove(annotationToAdd);
					}
				}
			}
		}

		#endregion

		#region PdfOptionalCollection overrides

		/// <summary>
		/// Array entries that are not dictionaries yield null instead of an annotation, so items
		/// read from a file may be null.
		/// </summary>
		private protected override PdfAnnotation ParseAnnotation(PdfBasicObject object1) => object1 is PdfDictionary dictionary ? PdfAnnotation.FromDictionary(dictionary) : null;

		private protected override PdfBasicObject GetBasicObject(PdfAnnotation item) => item.GetDictionary();

		/// <summary>
		/// A null item is reported as not found without asking the base class to search.
		/// </summary>
		private protected override int IndexOfItem2(PdfAnnotation item) => item == null ? -1 : base.IndexOfItem2(item);

		/// <summary>
		/// Runs before every add or insert. A null item is rejected, and so is an annotation whose
		/// Page is already set, so one annotation object can never belong to two pages or appear
		/// twice in this collection.
		/// </summary>
		private protected override void OnValidating2(int index, PdfAnnotation item, bool isInsert)
		{
			Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));
			if (item.Page != null)
				throw new ArgumentException(MessageFormatter.FormatBounds(ResourceStrings.ResolveString(1898153830), ResourceStrings.ResolveString(1898153874)));
		}

		/// <summary>
		/// Setting Page on add is what makes the check in OnValidating2 reject a second add of the
		/// same annotation until it has been removed.
		/// </summary>
		private protected override void OnAdding(PdfAnnotation item) => item.Page = page;

		/// <summary>
		/// Removal clears Page, which allows the annotation to be added to this or another page
		/// again; a null item is skipped.
		/// </summary>
		private protected override void OnRemoving(PdfAnnotation item)
		{
			if (item != null)
				item.Page = null;
		}

		#endregion
	}
}
