using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.IO;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	/// <summary>
	/// Represents a PDF page annotations.
	/// </summary>
	/// <seealso cref="PdfPage.Annotations"/>
	internal sealed class PdfAnnotationCollection : PdfOptionalCollection<PdfAnnotation>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo ItemInfo = new(PdfValueTypes.Dictionary, PdfStandardsConformance.Any, PdfValueOptions.Required, PdfValueOptions.Required | PdfValueOptions.Indirect);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfPage page;

		#region Constructors

		internal PdfAnnotationCollection(PdfPage page, IPdfArrayProvider arrayProvider) : base(arrayProvider, ItemInfo)
		{
			this.page = page;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates and adds a new <see cref="PdfStickyNoteAnnotation"/> on the page.
		/// </summary>
		public PdfStickyNoteAnnotation AddStickyNote(double left, double bottom)
		{
			// The rectangle size comes from the icon's default size, not from the caller.
			var annotation = PdfStickyNoteAnnotation.Create(PdfRectangle.Create(left, bottom, PdfAppearanceNames.GetSize(PdfAppearanceNames.ToName(PdfStickyNoteIcon.Comment))));
			// The annotation is added before flags and appearance are set, so it already has its
			// page and document while the appearance is being built.
			Add(annotation);

			// Sticky notes keep a fixed icon size and orientation when zoomed or rotated, and they
			// print.
			annotation.Flags = PdfAnnotationFlags.Print | PdfAnnotationFlags.NoZoom | PdfAnnotationFlags.NoRotate;
			annotation.Subject = "Sticky Note";
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Icon = PdfStickyNoteIcon.Comment;
			appearance.Color = PdfColor.FromRgb(1.0, 0.819611, 0.0);
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfLinkAnnotation"/> on the page.
		/// </summary>
		public PdfLinkAnnotation AddLink(double left, double bottom, double width, double height)
		{
			var annotation = PdfLinkAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			// No highlight on click and a zero-width border make the link invisible on the page.
			annotation.HighlightMode = PdfHighlightMode.None;
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.BorderWidth = 0;
			appearance.BorderColor = PdfColors.Blue;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfFreeTextAnnotation"/>
		/// with the <see cref="PdfMarkupAnnotationIntent.TextComment"/> intent and the <see cref="PdfAnnotationFlags.Print"/> flag on the page.
		/// </summary>
		public PdfFreeTextAnnotation AddTextComment(double left, double bottom, double width, double height)
		{
			var annotation = PdfFreeTextAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.Intent = PdfMarkupAnnotationIntent.TextComment;
			annotation.Flags = PdfAnnotationFlags.Print;
			annotation.Subject = "Typewritten Text";
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.BorderWidth = 0;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfFreeTextAnnotation"/>
		/// with the <see cref="PdfMarkupAnnotationIntent.TextBox"/> intent and the <see cref="PdfAnnotationFlags.Print"/> flag on the page.
		/// </summary>
		public PdfFreeTextAnnotation AddTextBox(double left, double bottom, double width, double height)
		{
			var annotation = PdfFreeTextAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.Intent = PdfMarkupAnnotationIntent.TextBox;
			annotation.Flags = PdfAnnotationFlags.Print;
			annotation.Subject = "Text Box";
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.FillColor = PdfColor.FromRgb(1.0, 1.0, 1.0);
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfFreeTextAnnotation"/>
		/// with the <see cref="PdfMarkupAnnotationIntent.TextCallout"/> intent
		/// and the <see cref="PdfAnnotationFlags.Print"/> flag on the page.
		/// </summary>
		internal PdfFreeTextAnnotation AddTextCallout(double left, double bottom, double width, double height, PdfPoint calloutLineStartPoint)
		{
			var annotation = PdfFreeTextAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.Intent = PdfMarkupAnnotationIntent.TextCallout;
			annotation.Flags = PdfAnnotationFlags.Print;
			annotation.Subject = "Callout";
			// The given point starts the callout line; the rest of the line is left to the
			// appearance.
			annotation.CalloutLine.Add(calloutLineStartPoint);
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.FillColor = PdfColor.FromRgb(1.0, 1.0, 1.0);
			appearance.CalloutLineEnding = PdfLineEndStyle.Open;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfSquareCircleAnnotation"/>
		/// with the <see cref="PdfAnnotationType.Square"/> type
		/// and the <see cref="PdfAnnotationFlags.Print"/> flag on the page.
		/// </summary>
		public PdfSquareCircleAnnotation AddRectangle(double left, double bottom, double width, double height)
		{
			var annotation = PdfSquareCircleAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)), PdfAnnotationType.Square);
			Add(annotation);

			annotation.Flags = PdfAnnotationFlags.Print;
			annotation.Subject = "Rectangle";
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.StrokeColor = PdfColors.Black;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfSquareCircleAnnotation"/>
		/// with the <see cref="PdfAnnotationType.Circle"/> type
		/// and the <see cref="PdfAnnotationFlags.Print"/> flag on the page.
		/// </summary>
		public PdfSquareCircleAnnotation AddOval(double left, double bottom, double width, double height)
		{
			var annotation = PdfSquareCircleAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)), PdfAnnotationType.Circle);
			Add(annotation);

			annotation.Flags = PdfAnnotationFlags.Print;
			annotation.Subject = "Oval";
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.StrokeColor = PdfColors.Black;
			appearance.EndInit();

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfSquareCircleAnnotation"/>
		/// with the <see cref="PdfAnnotationType.Square"/> type
		/// and the <see cref="PdfAnnotationFlags.Print"/> flag on the page.
		/// </summary>
		public PdfSquareCircleAnnotation AddSquare(string author, double left, double bottom, double right, double top)
		{
			// Converts corner coordinates to width and height; for example (10, 20, 60, 50) gives
			// 50 by 30. If right < left or top < bottom, the size becomes negative.
			var annotation = AddRectangle(left, bottom, right - left, top - bottom);
			annotation.Author = author;

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfSquareCircleAnnotation"/>
		/// with the <see cref="PdfAnnotationType.Circle"/> type
		/// and the <see cref="PdfAnnotationFlags.Print"/> flag on the page.
		/// </summary>
		public PdfSquareCircleAnnotation AddCircle(string author, double left, double bottom, double right, double top)
		{
			var annotation = AddOval(left, bottom, right - left, top - bottom);
			annotation.Author = author;

			return annotation;
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfStampAnnotation"/>
		/// with the <see cref="PdfAnnotationFlags.Print"/> flag on the page.
		/// 
		/// The annotation will be of the <paramref name="icon"/> with its default size and <see cref="PdfStampAppearance.Color"/>
		/// where some icons have at least one dimension less than the requested <paramref name="width"/> x <paramref name="height"/>.
		/// </summary>
		public PdfStampAnnotation AddStamp(double left, double bottom, double width, double height, PdfStampIcon icon)
		{
			// Left and bottom are passed by reference because the stamp helper may move the origin
			// while fitting the icon's default size into the requested box.
			var size = PdfStampAnnotation.GetSize(ref left, ref bottom, width, height, icon);
			var annotation = PdfStampAnnotation.Create(PdfRectangle.Create(left, bottom, size));
			Add(annotation);

			annotation.Flags = PdfAnnotationFlags.Print;
			annotation.Subject = PdfStampAnnotation.GetSubject(icon);
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Icon = icon;
			appearance.Color = PdfColor.FromRgb(0.898026, 0.133331, 0.215683);
			appearance.EndInit();

			return annotation;
		}

		internal PdfFileAttachmentAnnotation AddLinkedFileAttachment(double left, double bottom, string fileSpecificationName)
		{
			return AddFileAttachment(left, bottom, PdfFileSpecification.Create(fileSpecificationName));
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfFileAttachmentAnnotation"/>
		/// with the <see cref="PdfAnnotationFlags.Print"/>, <see cref="PdfAnnotationFlags.NoZoom"/>
		/// and <see cref="PdfAnnotationFlags.NoRotate"/> flags and the <see cref="PdfFileAttachmentIcon.Paperclip"/> icon on the page.
		/// </summary>
		/// <param name="fileSpecificationName">
		/// Specifies the name of the file specification with an empty embedded file.
		/// </param>
		public PdfFileAttachmentAnnotation AddEmptyFileAttachment(double left, double bottom, string fileSpecificationName)
		{
			var file = PdfFileSpecification.Create(fileSpecificationName);
			file.SetEmbeddedFile();

			return AddFileAttachment(left, bottom, file);
		}

		/// <summary>
		/// Creates and adds a new <see cref="PdfFileAttachmentAnnotation"/>
		/// with the <see cref="PdfAnnotationFlags.Print"/>, <see cref="PdfAnnotationFlags.NoZoom"/>
		/// and <see cref="PdfAnnotationFlags.NoRotate"/> flags and the <see cref="PdfFileAttachmentIcon.Paperclip"/> icon on the page.
		/// </summary>
		/// <param name="filePath">The path of the file to create <see cref="PdfEmbeddedFile"/> from.</param>
		public PdfFileAttachmentAnnotation AddFileAttachment(double left, double bottom, string filePath)
		{
			var file = PdfFileSpecification.CreateEmbedded(filePath, (PdfEmbeddedFileSpecificationTree)null, false, 0, out _);
			return AddFileAttachment(left, bottom, file);
		}

		private PdfFileAttachmentAnnotation AddFileAttachment(double left, double bottom, PdfFileSpecification file)
		{
			var annotation = PdfFileAttachmentAnnotation.Create(PdfRectangle.Create(left, bottom, PdfAppearanceNames.GetSize(PdfAppearanceNames.ToName(PdfFileAttachmentIcon.Paperclip))));
			// The file is assigned before Add so the annotation joins the page already complete.
			annotation.File = file;
			Add(annotation);

			annotation.Flags = PdfAnnotationFlags.Print | PdfAnnotationFlags.NoZoom | PdfAnnotationFlags.NoRotate;
			annotation.Description = file.Name;
			annotation.Subject = "File Attachment";
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Icon = PdfFileAttachmentIcon.Paperclip;
			appearance.Color = PdfColor.FromRgb(0.25, 0.333328, 1.0);
			appearance.EndInit();

			return annotation;
		}

		internal PdfSoundAnnotation AddSound(double left, double bottom, string filePath, double samplingRate)
		{
			// Both null and empty paths are rejected up front, before any file is opened.
			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException(nameof(filePath), $"Argument cannot be null or empty.");

			// The source file stays open only until its bytes are copied into the PDF stream.
			using var stream = StreamHelper.Open(filePath, false, false, out _);
			return AddSound(left, bottom, stream, samplingRate);
		}

		internal PdfSoundAnnotation AddSound(double left, double bottom, Stream stream, double samplingRate)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream), $"Argument cannot be null or empty.");

			var soundObj = PdfStream.CreateIndirect();
			// The filter is added before writing, so the decoded data written next gets
			// Flate-compressed.
			soundObj.Filters.AddFilter(Filters.PdfFilterType.FlateDecode);

			using (var writeStream = soundObj.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded))
			{
				stream.CopyTo(writeStream);
			}

			var decodedLength = soundObj.DecodedLength.GetValueOrDefault();
			// The decoded length is read into a local and then removed from the stream dictionary;
			// it is used only for the description text.
			soundObj.DecodedLength = null;
			soundObj.Dictionary[PdfSoundAnnotation.SoundREntryInfo] = PdfNumber.Create(samplingRate);

			return AddSound(left, bottom, soundObj, decodedLength);
		}

		private PdfSoundAnnotation AddSound(double left, double bottom, PdfStream soundObj, int decodedLength)
		{
			var annotation = PdfSoundAnnotation.Create(PdfRectangle.Create(left, bottom, PdfAppearanceNames.GetSize(PdfAppearanceNames.ToName(PdfSoundIcon.Sound))));
			annotation.Sound = soundObj;
			Add(annotation);

			annotation.Flags = PdfAnnotationFlags.Print | PdfAnnotationFlags.NoZoom | PdfAnnotationFlags.NoRotate;
			// Sizes under 1 KB get no description; otherwise whole kilobytes, rounded down, for
			// example 5000 bytes gives "Sound Clip (4 KB)".
			if (decodedLength >= 1024)
				annotation.Description = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "Sound Clip ({0} KB)", decodedLength / 1024);
			annotation.Subject = "Sound Attachment";
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.Icon = PdfSoundIcon.Sound;
			appearance.Color = PdfColor.FromRgb(0.25, 0.333328, 1.0);
			appearance.EndInit();

			return annotation;
		}

		public PdfRedactionAnnotation AddRedaction(double left, double bottom, double width, double height)
		{
			var annotation = PdfRedactionAnnotation.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
			Add(annotation);

			annotation.Flags = PdfAnnotationFlags.Print;
			annotation.Subject = "Redact";
			var appearance = annotation.Appearance;
			appearance.BeginInit();
			appearance.RedactedAreaFillColor = PdfColor.FromRgb(0, 0, 0);
			appearance.FontColor = PdfColors.Red;
			// A font size of 0 is written explicitly rather than left unset.
			appearance.FontSize = 0;
			appearance.FontFace = new PdfFontFace("Helvetica");
			appearance.RedactionMarkOutlineColor = PdfColors.Red;
			appearance.EndInit();

			return annotation;
		}

		public void ApplyRedactions()
		{
			// All regions are gathered before any content is changed, so every redaction applies
			// to the original page content.
			var redactionRegions = new List<PdfQuad>();

			var itemsCount = Count;
			for (int index = 0; index < itemsCount; index++)
			{
				var annotation = this[index];
				if (annotation?.AnnotationType is PdfAnnotationType.Redact)
				{
					var redactionAnnotation = (PdfRedactionAnnotation)annotation;

					var quads = redactionAnnotation.Quads;
					// An annotation with no quads falls back to its bounds as a single region.
					if (quads.Count > 0)
						redactionRegions.AddRange(quads);
					else
						redactionRegions.Add(redactionAnnotation.GetBoundsQuad(PdfRedactionAppearance.UseAdobeBehavior));
				}
			}
			if (redactionRegions.Count > 0)
			{
				// Text, paths, images and then other annotations are each redacted against the
				// same region list.
				PdfTextRedactor.Redact(page, redactionRegions);
				PdfPathRedactor.Redact(page, redactionRegions);
				PdfImageRedactor.Redact(page, redactionRegions);

				PdfAnnotationRedactor.Redact(page, redactionRegions);

				var content = page.Content;
				List<PdfAnnotation> popupsToRemove = null;

				// The count is read again because annotation redaction may have changed the
				// collection.
				itemsCount = Count;
				for (int index = 0; index < itemsCount; index++)
				{
					var annotation = this[index];
					if (annotation?.AnnotationType is PdfAnnotationType.Redact)
					{
						var redactionAnnotation = (PdfRedactionAnnotation)annotation;

						// The overlay is drawn into the page content before the redaction
						// annotation is removed, leaving the fill mark in the content.
						redactionAnnotation.DrawOverlay(content);

						var popup = redactionAnnotation.Popup;
						if (popup != null)
						{
							// The popup link is cleared and the popup itself is removed after the
							// loop, because removing it inside would shift indices unpredictably.
							redactionAnnotation.Popup = null;
							(popupsToRemove ??= new List<PdfAnnotation>()).Add(popup);
						}

						// After RemoveAt the next item moves into this index, so the index and
						// count both step back.
						RemoveAt(index);
						index--;
						itemsCount--;
					}
				}

				if (popupsToRemove != null)
				{
					for (int i = 0; i < popupsToRemove.Count; i++)
					{
						var annotation = popupsToRemove[i];
						// Remove on a popup not in this collection is expected to do nothing.
						Remove(annotation);
					}
				}
			}
		}

		#endregion

		#region Object==

		private protected override PdfAnnotation ConvertItem(PdfBasicObject value)
		{
			// Array entries that are not dictionaries become null items instead of failing the
			// read.
			return value is PdfDictionary dict ? PdfAnnotation.FromDictionary(dict) : null;
		}

		private protected override PdfBasicObject ConvertBackItem(PdfAnnotation item)
		{
			return item.Dictionary;
		}

		private protected override int IndexOfItem(PdfAnnotation item)
		{
			// A null item is reported as not found, with no exception.
			if (item == null)
				return -1;

			return base.IndexOfItem(item);
		}

		private protected override void VerifyItem(int index, PdfAnnotation item, bool replace)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// An annotation already attached to a page, even this one, cannot be added again; it
			// must be removed first.
			if (item.Page != null)
				throw new ArgumentException(Messages.PdfObjectAlreadyContained("PdfAnnotation", "PdfAnnotationCollection"));
		}

		private protected override void AttachItem(PdfAnnotation item)
		{
			// Attaching sets P to this page, which is what VerifyItem checks on the next add.
			item.Page = page;
		}

		private protected override void DetachItem(PdfAnnotation item)
		{
			item.Page = null;
		}

		#endregion
	}
}
