using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GemBox.Pdf.Internal;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;

namespace GemBox.Pdf.Annotations
{
	/// <summary>
	/// Represents page annotation collection.
	/// </summary>
	public sealed class PdfAnnotationCollection : PdfOptionalCollection<PdfAnnotation>
	{
		/// <summary>
		/// Owning page, assigned to each annotation when it is inserted and used as the target when
		/// redactions are applied.
		/// </summary>
		private readonly PdfPage page;

		internal PdfAnnotationCollection(PdfPage page, PdfArraySource pdfArray)
			: base(pdfArray, PdfDictionaryType)
			=> this.page = page;

		#region Annotation

		#region Static members

		private static readonly PdfDictionaryType PdfDictionaryType;

		static PdfAnnotationCollection() => PdfDictionaryType = new PdfDictionaryType(
			PdfValueType.Dictionary,
			440,
			PdfKeyPresence.Required,
			new PdfKeyPresence?(PdfKeyPresence.Permitted));

		#endregion

		#region Methods

		#region AddStickyNote

		/// <summary>
		/// Adds a sticky note annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <returns>The new sticky note annotation.</returns>
		public PdfStickyNoteAnnotation AddStickyNote(double left, double bottom)
		{
			// The rectangle takes the size of the default comment icon, so only the lower-left
			// corner is given by the caller.
			var annotation = PdfStickyNoteAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, PdfIconMetrics.GetSize(PdfIconMetrics.GetDefaultBounds(PdfStickyNoteIcon.Comment))));

			// Each factory adds the annotation before changing it, so the insert check on Page
			// runs first and the later settings apply to an annotation that already sits on this
			// page.
			this.Add(annotation);

			// Marked as changed before each appearance block so the defaults below are applied in
			// one batch between BeginInit and EndInit.
			annotation.SetAuthor(null); // Remove the default annotation author value.
			// NoZoom and NoRotate keep the icon at a fixed size and orientation whatever the
			// viewer zoom or page rotation.
			annotation.SetFlags(PdfAnnotationFlags.Print | PdfAnnotationFlags.NoZoom | PdfAnnotationFlags.NoRotate);
			annotation.Subject = "Sticky note";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Icon = PdfStickyNoteIcon.Comment;
			// Color components run from 0 to 1; this gives a yellow note.
			appearance.Color = PdfColor.FromRgb(1, 0.819611, 0);
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddLink

		/// <summary>
		/// Adds a link annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new link annotation.</returns>
		/// <remarks>
		/// Link annotation can contain link action and destination, that you can set once created using <see cref="PdfAnnotation.Action"/> and <see cref="PdfLinkAnnotation.Destination"></see> properties.
		/// <para />The <see cref="PdfLinkAnnotation.Appearance"/> of created annotation has <see cref="PdfLinkAppearance.BorderWidth"/> set to <b>0</b> and <see cref="PdfLinkAppearance.BorderColor"/> set to <see cref="PdfColors.Blue" />.
		/// </remarks>
		public PdfLinkAnnotation AddLink(double left, double bottom, double width, double height)
		{
			var annotation = PdfLinkAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, new PdfSize(width, height)));

			this.Add(annotation);

			// With no highlight mode and a zero border width, the link area shows nothing when it
			// is clicked.
			annotation.HighlightMode = PdfHighlightMode.None;

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.BorderWidth = 0.0;
			appearance.BorderColor = PdfColors.Blue;
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddTextComment

		/// <summary>
		/// Adds a text comment (visually as note) annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new text comment annotation.</returns>
		public PdfFreeTextAnnotation AddTextComment(double left, double bottom, double width, double height)
		{
			var annotation = PdfFreeTextAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, new PdfSize(width, height)));

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetIntent(PdfMarkupAnnotationIntent.TextComment);
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Text comment";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.BorderWidth = 0.0;
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddTextBox

		/// <summary>
		/// Adds a text box (visually as rectangle with text inside it) annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new text box annotation.</returns>
		public PdfFreeTextAnnotation AddTextBox(double left, double bottom, double width, double height)
		{
			var annotation = PdfFreeTextAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, new PdfSize(width, height)));

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetIntent(PdfMarkupAnnotationIntent.TextBox);
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Text box";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			// A white fill keeps the page content from showing through the box.
			appearance.FillColor = PdfColor.FromRgb(1, 1, 1);
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddRectangle, AddSquare, AddOval, AddCircle

		/// <summary>
		/// Adds a rectangle annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new rectangle annotation.</returns>
		public PdfSquareCircleAnnotation AddRectangle(double left, double bottom, double width, double height)
		{
			var annotation = PdfSquareCircleAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, new PdfSize(width, height)), PdfAnnotationType.Square);

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Rectangle";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.StrokeColor = PdfColors.Black;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a square (visually as rectangle) annotation.
		/// </summary>
		/// <param name="author">The author name.</param>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="right">The right coordinate of the rectangle on the page, in points.</param>
		/// <param name="top">The top coordinate of the rectangle on the page, in points.</param>
		/// <returns>The new square annotation.</returns>
		public PdfSquareCircleAnnotation AddSquare(string author, double left, double bottom, double right, double top)
		{
			// Right and top are turned into a size: left 10 and right 110 give a width of 100. If
			// right is less than left the width comes out negative.
			var square = AddRectangle(left, bottom, right - left, top - bottom);
			square.Author = author;

			return square;
		}

		/// <summary>
		/// Adds an oval annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new oval annotation.</returns>
		public PdfSquareCircleAnnotation AddOval(double left, double bottom, double width, double height)
		{
			var annotation = PdfSquareCircleAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, new PdfSize(width, height)), PdfAnnotationType.Circle);

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Oval";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.StrokeColor = PdfColors.Black;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Adds a circle (visually as oval) annotation.
		/// </summary>
		/// <param name="author">The author name.</param>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="right">The right coordinate of the rectangle on the page, in points.</param>
		/// <param name="top">The top coordinate of the rectangle on the page, in points.</param>
		/// <returns>The new oval annotation.</returns>
		public PdfSquareCircleAnnotation AddCircle(string author, double left, double bottom, double right, double top)
		{
			// Same corner-to-size conversion as AddSquare, so a top below bottom gives a negative
			// height.
			var circle = AddOval(left, bottom, right - left, top - bottom);
			circle.Author = author;

			return circle;
		}

		#endregion

		#region AddHighlight

		/// <summary>
		/// Adds a highlight text markup annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new text markup annotation.</returns>
		public PdfTextMarkupAnnotation AddHighlight(double left, double bottom, double width, double height)
		{
			// The public overloads take a size, but the quad and rectangle need corners: left 10
			// with width 50 gives right 60.
			var right = left + width;
			var top = bottom + height;

			return this.AddHighlight(left, bottom, right, top, new PdfQuad(left, bottom, right, top));
		}

		/// <summary>
		/// Adds a highlight text markup annotation.
		/// </summary>
		/// <param name="bounds">The area on page given in points (1/72 inch).</param>
		/// <returns>The new text markup annotation.</returns>
		public PdfTextMarkupAnnotation AddHighlight(PdfQuad bounds) => this.AddHighlight(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, bounds);

		/// <summary>
		/// The quad is kept apart from the corners so that a quad passed in as bounds is stored
		/// unchanged while the rectangle uses its left, bottom, right and top.
		/// </summary>
		private PdfTextMarkupAnnotation AddHighlight(double left, double bottom, double right, double top, PdfQuad quad)
		{
			var annotation = PdfTextMarkupAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, right, top), PdfAnnotationType.Highlight);

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Highlight";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			// The quad is added inside the init block so the appearance is rebuilt with the quad
			// in place.
			annotation.Quads.Add(quad);
			appearance.Color = PdfColor.FromRgb(1, 0.384308, 0);
			// About 40% opacity lets the text underneath stay readable through the highlight.
			appearance.Opacity = 0.399994;
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddUnderline

		/// <summary>
		/// Adds an underline text markup annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new text markup annotation.</returns>
		public PdfTextMarkupAnnotation AddUnderline(double left, double bottom, double width, double height)
		{
			var right = left + width;
			var top = bottom + height;

			return this.AddUnderline(left, bottom, right, top, new PdfQuad(left, bottom, right, top));
		}

		/// <summary>
		/// Adds an underline text markup annotation.
		/// </summary>
		/// <param name="bounds">The area on page given in points (1/72 inch).</param>
		/// <returns>The new text markup annotation.</returns>
		public PdfTextMarkupAnnotation AddUnderline(PdfQuad bounds) => this.AddUnderline(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, bounds);

		private PdfTextMarkupAnnotation AddUnderline(double left, double bottom, double right, double top, PdfQuad quad)
		{
			var annotation = PdfTextMarkupAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, right, top), PdfAnnotationType.Underline);

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Underline";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			annotation.Quads.Add(quad);
			appearance.Color = PdfColor.FromRgb(0.0745087, 0.450974, 0.909805);
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddCrossOut

		/// <summary>
		/// Adds a cross out text markup annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new text markup annotation.</returns>
		public PdfTextMarkupAnnotation AddCrossOut(double left, double bottom, double width, double height)
		{
			var right = left + width;
			var top = bottom + height;

			return this.AddCrossOut(left, bottom, right, top, new PdfQuad(left, bottom, right, top));
		}

		/// <summary>
		/// Adds a cross out text markup annotation.
		/// </summary>
		/// <param name="bounds">The area on page given in points (1/72 inch).</param>
		/// <returns>The new text markup annotation.</returns>
		public PdfTextMarkupAnnotation AddCrossOut(PdfQuad bounds) => this.AddCrossOut(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, bounds);

		private PdfTextMarkupAnnotation AddCrossOut(double left, double bottom, double right, double top, PdfQuad quad)
		{
			var annotation = PdfTextMarkupAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, right, top), PdfAnnotationType.StrikeOut);

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Cross-out";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			annotation.Quads.Add(quad);
			appearance.Color = PdfColor.FromRgb(0.972549, 0.392151, 0.392151);
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddCaret

		/// <summary>
		/// Adds a caret annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new caret annotation.</returns>
		public PdfCaretAnnotation AddCaret(double left, double bottom, double width, double height)
		{
			var annotation = PdfCaretAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, new PdfSize(width, height)));

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Caret";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Color = PdfColor.FromRgb(0.752945, 0.215683, 0.768631);
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddStamp

		/// <summary>
		/// Adds a stamp annotation with specified stamp icon.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <param name="icon">The stamp icon.</param>
		/// <returns>A new stamp annotation.</returns>
		public PdfStampAnnotation AddStamp(double left, double bottom, double width, double height, PdfStampIcon icon)
		{
			// The stamp icon can change both the size and the lower-left corner, which is why left
			// and bottom are passed by ref before the rectangle is built.
			var annotationSize = PdfStampAnnotation.InitializeSize(ref left, ref bottom, width, height, icon);
			var annotation = PdfStampAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, annotationSize));

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = PdfStampAnnotation.GetSubject(icon);

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.SetIcon(icon);
			appearance.SetColor(PdfColor.FromRgb(0.898026, 0.133331, 0.215683));
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddPencilMark

		/// <summary>
		/// Adds a pencil mark annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new pencil mark annotation.</returns>
		public PdfPencilMarkAnnotation AddPencilMark(double left, double bottom, double width, double height)
		{
			var annotation = PdfPencilMarkAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, new PdfSize(width, height)));

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Handshake";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Color = PdfColors.Black;
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddFileAttachment

		/// <summary>
		/// Gives a file specification that only has a name; no embedded file stream is set up here.
		/// </summary>
		internal PdfFileAttachmentAnnotation AddFileAttachmentWithName(double left, double bottom, string fileSpecificationName)
			=> this.AddFileAttachment(left, bottom, PdfFileSpecification.Create(fileSpecificationName));

		/// <summary>
		/// Adds a file attachment annotation with an empty embedded stream, which you need to add by accessing the <see cref="PdfFileAttachmentAnnotation.File"/> and its <see cref="PdfFileSpecification.EmbeddedFileStream"/>.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="fileSpecificationName">File specification name (name of the embedded file).</param>
		/// <returns>The new file attachment annotation with an empty embedded stream.</returns>
		public PdfFileAttachmentAnnotation AddEmptyFileAttachment(double left, double bottom, string fileSpecificationName)
		{
			var file = PdfFileSpecification.Create(fileSpecificationName);
			// An empty embedded file is attached so the caller can later write data into it
			// through File.EmbeddedFileStream.
			file.SetEmbeddedFile();

			return this.AddFileAttachment(left, bottom, file);
		}

		/// <summary>
		/// Adds a file attachment annotation with an embedded file located on the given file path.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="filePath">The location of the file to embed.</param>
		/// <returns>The new file attachment annotation with embedded file.</returns>
		public PdfFileAttachmentAnnotation AddFileAttachment(double left, double bottom, string filePath) => this.AddFileAttachment(
			left,
			bottom,
			PdfFileSpecification.CreateEmbedded(filePath, null, false, 0, out var _));

		private PdfFileAttachmentAnnotation AddFileAttachment(double left, double bottom, PdfFileSpecification file)
		{
			// The rectangle takes the size of the paperclip icon; the file is set before Add so
			// the annotation reaches the page already linked to it.
			var annotation = PdfFileAttachmentAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, PdfIconMetrics.GetSize(PdfIconMetrics.GetDefaultBounds(PdfFileAttachmentIcon.Paperclip))));
			annotation.File = file;

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print | PdfAnnotationFlags.NoZoom | PdfAnnotationFlags.NoRotate);
			// The file name is shown as the description.
			annotation.Description = file.Name;
			annotation.Subject = "Paper clip";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Icon = PdfFileAttachmentIcon.Paperclip;
			appearance.Color = PdfColor.FromRgb(0.25, 0.333328, 1.0);
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddSoundInfo, AddSoundFile

		internal PdfSoundAnnotation AddSoundInfo(double left, double bottom, string filePath, double samplingRate)
		{
			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException(nameof(filePath), "The file path is null or empty.");

			// The file stream is closed once its bytes have been copied into the PDF stream.
			using (var fileStream = filePath.OpenFileForReading(false, false, out var _))
				return this.AddSoundInfo(left, bottom, fileStream, samplingRate);
		}

		internal PdfSoundAnnotation AddSoundInfo(double left, double bottom, Stream stream, double samplingRate)
		{
			if (stream is null)
				throw new ArgumentNullException(nameof(stream), "The stream is null.");

			var pdfStream = PdfStream.CreateEmpty();
			// The sound data is Flate-compressed while it is written.
			pdfStream.Filters.AddFilter(PdfFilterType.FlateDecode);

			using (var pdfStreamInStream = pdfStream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
				stream.CopyTo(pdfStreamInStream);

			// The decoded length is read once the copy is done to give the byte count, and is then
			// cleared so it is not kept on the stream.
			var byteCount = pdfStream.DecodedLength.GetValueOrDefault();
			pdfStream.SetDecodedLength(null);

			pdfStream.Dictionary.Set(PdfSoundAnnotation.PdfKey_Sample, PdfNumber.Create(samplingRate));
			return this.AddSoundInfo(left, bottom, pdfStream, byteCount);
		}

		private PdfSoundAnnotation AddSoundInfo(double left, double bottom, PdfStream stream, int byteCount)
		{
			var annotation = PdfSoundAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, PdfIconMetrics.GetSize(PdfIconMetrics.GetDefaultBounds(PdfSoundIcon.Sound))));
			annotation.SetStream(stream);

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print | PdfAnnotationFlags.NoZoom | PdfAnnotationFlags.NoRotate);
			// A size is only shown for clips of 1 KB or more, using whole kilobytes: 2,500 bytes
			// give "Sound clip (2 KB)". Smaller clips get no description.
			if (byteCount >= 1024)
				annotation.SetDescription(string.Format(
					CultureInfo.InvariantCulture,
					"Sound clip ({0} KB)",
					byteCount / 1024));
			annotation.Subject = "Speaker symbol";

			var appearance = annotation.GetAppearance();
			appearance.BeginInit();
			appearance.SetIcon(PdfSoundIcon.Sound);
			appearance.SetColor(PdfColor.FromRgb(0.25, 0.333328, 1.0));
			appearance.EndInit();

			return annotation;
		}

		#endregion

		#region AddRedaction

		/// <summary>
		/// Adds a redaction annotation.
		/// </summary>
		/// <param name="left">The left coordinate of the rectangle on the page, in points.</param>
		/// <param name="bottom">The bottom coordinate of the rectangle on the page, in points.</param>
		/// <param name="width">The width of the rectangle on the page, in points.</param>
		/// <param name="height">The height of the rectangle on the page, in points.</param>
		/// <returns>The new redaction annotation.</returns>
		public PdfRedactionAnnotation AddRedaction(double left, double bottom, double width, double height)
		{
			var annotation = PdfRedactionAnnotation.CreateWithAppearanceOverride(PdfRectangle.FromLeftBottom(left, bottom, new PdfSize(width, height)));

			this.Add(annotation);

			annotation.SetAuthor(null); // Remove the default annotation author value.
			annotation.SetFlags(PdfAnnotationFlags.Print);
			annotation.Subject = "Redaction";

			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.RedactedAreaFillColor = PdfColor.FromRgb(0, 0, 0);
			appearance.FontColor = PdfColors.Red;
			// A font size of 0 leaves the overlay text size open for the viewer to choose.
			appearance.FontSize = 0;
			appearance.FontFace = new PdfFontFace("Helvetica-Bold");
			appearance.RedactionMarkOutlineColor = PdfColors.Red;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Applies all redactions in this collection and removes their annotations from this collection.
		/// </summary>
		public void ApplyRedactions()
		{
			// First pass: collect every area to remove. A redaction with no quads falls back to
			// its own rectangle, so it still redacts something.
			var redactAreas = new List<PdfQuad>();

			for (int i = 0, count = this.Count; i < count; i++)
			{
				var annotation = this[i];
				if (annotation?.AnnotationType == PdfAnnotationType.Redact)
				{
					var redaction = (PdfRedactionAnnotation)annotation;
					var redactAnnotationQuads = redaction.Quads;

					if (redactAnnotationQuads.Count > 0)
						redactAreas.AddRange(redactAnnotationQuads);
					else
						redactAreas.Add(redaction.GetRectangleQuad(false));
				}
			}

			// If there are no redaction annotations, the page content is left untouched.
			if (redactAreas.Count > 0)
			{
				var page = this.page;

				// Links, text, images and shapes that fall in the areas are stripped before
				// anything is drawn, so the redaction marks drawn below cannot be stripped along
				// with them.
				PdfLinkRedactor.UnlinkAndCleanupMetadata(page, redactAreas);

				PdfTextRedactor.RedactText(page, redactAreas);

				PdfImageRedactor.RedactImages(page, (IList<PdfQuad>)redactAreas);

				PdfShapeRedactor.RedactShapes(page, redactAreas);

				// NOTE: Draw redaction annotations.
				PdfContent pageContent = page.Content;

				List<PdfAnnotation> popupAnnotations = null;
				for (int i = 0, count = this.Count; i < count; i++)
				{
					var annotation = this[i];
					if (annotation?.AnnotationType == PdfAnnotationType.Redact)
					{
						var redaction = (PdfRedactionAnnotation)annotation;

						// Each redaction's look is burned into the page content before the
						// annotation is removed, so the covered area stays visibly filled.
						redaction.Draw(pageContent);

						var popup = redaction.GetPopup();
						if (popup != null)
						{
							// The popup is unlinked and kept for later rather than removed in this
							// loop, which keeps the index counting here correct.
							redaction.SetPopup(null);

							(popupAnnotations ?? (popupAnnotations = new List<PdfAnnotation>())).Add(popup);
						}

						// Removing at i moves later items down one place, so i and count are both
						// lowered to avoid skipping the next item or reading past the end.
						this.RemoveAt(i);

						// NOTE: Since item was removed, decrease the normalized collection counters and seek item index.
						i--;
						count--;
					}
				}

				// The popups are removed afterwards by reference, since their indexes changed
				// during the loop above.
				if (popupAnnotations != null)
					for (int i = 0; i < popupAnnotations.Count; i++)
					{
						var item = popupAnnotations[i];
						this.Remove(item);
					}
			}
		}

		#endregion

		#endregion

		#region Overrides

		private protected override PdfAnnotation CreateItem(PdfBasicObject item)
		{
			// Array entries that are not dictionaries become a default (null) item instead of an
			// error.
			if (!(item is PdfDictionary pdfDict))
				return default;

			return PdfAnnotation.CreateWithNormalizedAndRolledOverAppearanceOverrides(pdfDict);
		}

		private protected override PdfBasicObject ConvertItemToPdfBasicObject(PdfAnnotation item) => item.GetPdfBasicObject();

		/// <summary>
		/// Null is never present, so its index is reported as -1 without searching.
		/// </summary>
		private protected override int FirstIndexOfOverride(PdfAnnotation item) => item is null ? -1 : base.FirstIndexOfOverride(item);
		private protected override void InsertOverride(int index, PdfAnnotation item, bool isAddOverride)
		{
			Guard.NotNull(item, nameof(item));
			// An annotation can belong to only one page; removing it clears Page, so it can then
			// be added again.
			if (item.Page != null)
				throw new ArgumentException(ResourceMessages.GetMessage("AnnotationHasBeenAddedToThisOrAnotherPageAlready", "item"));
		}
		/// <summary>
		/// Page is set only after the insert succeeds, so a rejected insert leaves it unchanged.
		/// </summary>
		private protected override void InsertedOverride(PdfAnnotation item) => item.Page = this.page;
		private protected override void RemoveOverride(PdfAnnotation item)
		{
			if (item != null)
				item.Page = null;
		}

		#endregion

		#endregion
	}
}
