/*
 * Wraps a PDF redaction annotation dictionary and exposes its redacted regions, its rollover form
 * and its raw overlay entries. Apply takes the stored quads, or one quad derived from Bounds when
 * there are none, and passes them to the text, path, image and annotation redactors in turn. It
 * then draws the rollover form into the page content and removes the popup and the annotation from
 * the page. Cloning copies entries as settable values within one document, or through the target
 * document's clone context across documents.
 */
using System.Collections.Generic;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	// PDF 1.7: 12.5.6.23, 12.5.6.24 (PDF 1.5+).
	internal sealed class PdfRedactionAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Builds an empty dictionary first, then Initialize writes the annotation type and the
		/// rectangle into it.
		/// </summary>
		internal static PdfRedactionAnnotation Create(PdfRectangle bounds)
		{
			var annot = new PdfRedactionAnnotation(PdfDictionary.Create());
			annot.Initialize(bounds);
			return annot;
		}

		private PdfRedactionAnnotation(PdfDictionary dictionary) : base(dictionary)
		{
		}

		private protected override void Initialize(PdfRectangle bounds)
		{
			// The type is written before the bounds; both go into the new dictionary.
			SetAnnotationType(PdfAnnotationType.Redact);
			InitializeBounds(bounds);
		}


		public override PdfAnnotationType AnnotationType => PdfAnnotationType.Redact;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PdfRedactionAppearance appearance;

		public PdfRedactionAppearance Appearance
		{
			// Created once on first access and cached, so later calls return the same appearance
			// object.
			get => appearance ?? (appearance = new PdfRedactionAppearance(this));
		}

		private protected override PdfAppearance AppearanceCore => Appearance;


		// PDF 1.7: 12.5.6.23 (Table 186, Table 190, page 453, 456).
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo QuadPointsEntryInfo =
			new PdfDictionaryEntryInfo("QuadPoints", PdfValueTypes.Array, 421, PdfVersion.PDF_1_0,
				PdfValueOptions.Optional);
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ROEntryInfo =
			new PdfDictionaryEntryInfo("RO", PdfValueTypes.Stream, 421, PdfVersion.PDF_1_0,
				PdfValueOptions.Optional);
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo OverlayTextEntryInfo =
			new PdfDictionaryEntryInfo("OverlayText", PdfValueTypes.String, 421, PdfVersion.PDF_1_0,
				PdfValueOptions.Optional);
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo RepeatEntryInfo =
			new PdfDictionaryEntryInfo("Repeat", PdfValueTypes.Boolean, 421, PdfVersion.PDF_1_0,
				PdfValueOptions.Optional);

		// Redaction annotations are currently treated as 
		// redactions applied since Acrobat/Reader DC 2020.***.20091 (Continuous track),
		// 2020.007.20085 (Classic 2020), 2017.011.20064 (Classic 2017).
		// It seem that this information may affect the rendering of annotation's appearances. See:
		// -	https://stackoverflow.com/questions/75310425/required-overlaytext-and-repeat-pdf-redact-annotation-entries.
		// -	https://stackoverflow.com/questions/75372450/overlay-text-causes-margins-in-pdf-viewers.
		// -	https://github.com/pdf-association/pdf-issues/issues/479.
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo OCEntryInfo =
			new PdfDictionaryEntryInfo("OC", PdfValueTypes.Array, 0, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo AFCEntryInfo =
			new PdfDictionaryEntryInfo("AFC", PdfValueTypes.Array, 0, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ADBE_OverlayCodeEntryInfo =
			new PdfDictionaryEntryInfo("ADBE_OverlayCode", PdfValueTypes.Array, 0, PdfVersion.PDF_1_0,
				PdfValueOptions.Optional);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PdfQuadReorderedCollection quads;

		public PdfCollection<PdfQuad> Quads
		{
			// Created lazily over the QuadPoints array, which the provider reads from or writes to
			// this annotation's dictionary.
			get => quads ?? (quads = new PdfQuadReorderedCollection(
				           PdfArrayProvider.Create(this, QuadPointsEntryInfo), this));
		}
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfRect QuadsBounds => quads.Bounds;

		internal PdfQuad GetBoundsQuad(bool useAdobeBehavior)
		{
			// Whether the mark outline shrinks the rectangle depends on the appearance having a
			// RedactionMarkOutlineColor.
			return GetBoundsQuad(useAdobeBehavior, Appearance.RedactionMarkOutlineColor.HasValue, out _);
		}

		/// <summary>
		/// With Adobe behavior the annotation Bounds are used unchanged. Otherwise Inflate is
		/// called with -1.5 when the mark has an outline and -0.75 when it does not.
		/// </summary>
		internal PdfQuad GetBoundsQuad(bool useAdobeBehavior, bool redactionMarkHasOutline, out PdfRect bounds)
		{
			bounds = (PdfRect)Bounds;
			if (!useAdobeBehavior)
			{
				// 12.5.6.23, Note: In earlier versions of PDF, the design was the same 
				// except that the line width was required to be exactly <c>0.75</c>.
				// 12.5.6.19, Table 175: LW default length is <c>1.0</c>.
				bounds.Inflate(redactionMarkHasOutline ? -1.5 : -0.75);
			}

			return new PdfQuad(bounds);
		}


		// Marked optional in PDF 1.7 and required in PDF 2.0.
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfForm ROEntry
		{
			// Reads the RO stream and returns the PdfForm attached to that stream's dictionary, or
			// null when RO is absent.
			get => dictionary.GetValue<PdfStream>(ROEntryInfo)?.Dictionary.GetOrCreateAttachedObject<PdfForm>();
			// Stores the form's parent stream. A null form stores null.
			set => dictionary[ROEntryInfo] = value?.Dictionary.ParentStream;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfString OverlayTextEntry
		{
			get => dictionary.GetValue<PdfString>(OverlayTextEntryInfo);
			set => dictionary[OverlayTextEntryInfo] = value;
		}
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfBoolean RepeatEntry
		{
			get => dictionary.GetValue<PdfBoolean>(RepeatEntryInfo);
			set => dictionary[RepeatEntryInfo] = value;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfArray ADBE_OverlayCodeEntry
		{
			// A direct cast, so a non-array value under this key throws InvalidCastException.
			get => (PdfArray)dictionary[ADBE_OverlayCodeEntryInfo];
			set => dictionary[ADBE_OverlayCodeEntryInfo] = value;
		}
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfArray OCEntry
		{
			get => (PdfArray)dictionary[OCEntryInfo];
			set => dictionary[OCEntryInfo] = value;
		}
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal PdfArray AFCEntry
		{
			get => (PdfArray)dictionary[AFCEntryInfo];
			set => dictionary[AFCEntryInfo] = value;
		}


		static PdfRedactionAnnotation()
		{
			// Registers a factory so an existing dictionary can be wrapped as a
			// PdfRedactionAnnotation through the attached-object mechanism.
			Objects.PdfBasicCollection.RegisterAttachedObjectFactory(
				PdfObjectFactory.FromDictionary<PdfRedactionAnnotation>(dictionary =>
					new PdfRedactionAnnotation(dictionary)));
		}

		public void Apply()
		{
			var page = Page;

			// With no quads, one quad is built from Bounds using the appearance's Adobe-behavior
			// setting, so the whole rectangle is redacted.
			var pdfQuads = Quads.Count <= 0
				? (IList<PdfQuad>)new[] { GetBoundsQuad(PdfRedactionAppearance.UseAdobeBehavior) }
				: Quads;

			// All four redactors receive the same page and the same quad list, one after the
			// other.
			PdfTextRedactor.Redact(page, pdfQuads);
			PdfPathRedactor.Redact(page, pdfQuads);
			PdfImageRedactor.Redact(page, pdfQuads);
			PdfAnnotationRedactor.Redact(page, pdfQuads);

			// The overlay is added after the redactors have run, so they never process it.
			DrawOverlay(page.Content);

			var annotations = page.Annotations;

			// The popup link is cleared and the popup is removed from the page before this
			// annotation is removed.
			var popup = Popup;
			if (popup != null)
			{
				Popup = null;
				annotations.Remove(popup);
			}
			annotations.Remove(this);
		}

		internal void DrawOverlay(PdfContentGroup contentGroup)
		{
			// The appearance is updated before RO is read. When RO is still absent, nothing is
			// drawn.
			Appearance.Update(false);

			var rollOverAppearance = ROEntry;

			if (rollOverAppearance == null)
				return;
			
			var bounds = Bounds;

			// The form goes into a new group and is translated to the lower-left corner of Bounds.
			// For example, with Left 100 and Bottom 200 it is drawn translated by (100, 200).
			contentGroup.Elements
			            .AddGroup().Elements
			            .AddForm(rollOverAppearance, PdfContentFormatData.Initial).transform =
				PdfMatrix.CreateTranslation(bounds.Left, bounds.Bottom);
		}

		// PDF 1.7: 12.5.2 (Table 165, page 389).
		internal override PdfAnnotation CreateClone(PdfRectangle bounds)
		{
			return Create(bounds);
		}

		/// <summary>
		/// Shared annotation members are copied first, then the redaction-specific entries.
		/// </summary>
		internal override void CloneMembers(PdfAnnotation source)
		{
			base.CloneMembers(source);
			CloneMembers((PdfRedactionAnnotation)source);
		}

		private void CloneMembers(PdfRedactionAnnotation source)
		{
			var srcQuadPointsArray = (PdfArray)source.dictionary[QuadPointsEntryInfo];
			var srcOCEntry = source.OCEntry;
			var srcAFCEntry = source.AFCEntry;
			var srcADBE_OverlayCodeEntry = source.ADBE_OverlayCodeEntry;

			var document = Document;

			// Within one document the source arrays are reused through AsSettable(). Across
			// documents each array is cloned through the target's clone context, and the RO form
			// is cloned when needed.
			if (document == source.Document)
			{
				if (srcQuadPointsArray != null)
					dictionary[QuadPointsEntryInfo] = srcQuadPointsArray.AsSettable();

				ROEntry = source.ROEntry;
				if (srcOCEntry != null)
					OCEntry = (PdfArray)srcOCEntry.AsSettable();
				if (srcAFCEntry != null)
					AFCEntry = (PdfArray)srcAFCEntry.AsSettable();
				if (srcADBE_OverlayCodeEntry != null)
					ADBE_OverlayCodeEntry = (PdfArray)srcADBE_OverlayCodeEntry.AsSettable();
			}
			else
			{
				var cloneContext = document.cloneContext;

				if (srcQuadPointsArray != null)
					dictionary[QuadPointsEntryInfo] = cloneContext.GetOrClone(srcQuadPointsArray).AsSettable(false);

				ROEntry = (PdfForm)source.ROEntry?.CloneIfNeeded(document);

				if (srcOCEntry != null)
					OCEntry = (PdfArray)cloneContext.GetOrClone(srcOCEntry).AsSettable(false);
				if (srcAFCEntry != null)
					AFCEntry = (PdfArray)cloneContext.GetOrClone(srcAFCEntry).AsSettable(false);
				if (srcADBE_OverlayCodeEntry != null)
					ADBE_OverlayCodeEntry = (PdfArray)cloneContext.GetOrClone(srcADBE_OverlayCodeEntry).AsSettable(false);
			}
			
			// OverlayText and Repeat are copied by plain assignment in both cases.
			dictionary[OverlayTextEntryInfo] = source.dictionary[OverlayTextEntryInfo];
			dictionary[RepeatEntryInfo] = source.dictionary[RepeatEntryInfo];
		}

		private sealed class PdfQuadReorderedCollection : PdfQuadCollection
		{
			internal PdfQuadReorderedCollection(IPdfArrayProvider arrayProvider, PdfAnnotation annotation) : 
				base(arrayProvider, annotation)
			{
			}

			/// <summary>
			/// Reorder turns points (A, B, C, D) into (C, D, B, A): the old third and fourth points
			/// come first, and the old second and first points follow.
			/// </summary>
			private protected override void Reorder(ref PdfQuad quad)
			{
				var point0 = quad.point0;
				var point1 = quad.point1;

				quad.point0 = quad.point2;
				quad.point1 = quad.point3;

				quad.point2 = point1;
				quad.point3 = point0;
			}

			/// <summary>
			/// ReorderBack is the inverse of Reorder, so (C, D, B, A) becomes (A, B, C, D) again.
			/// </summary>
			private protected override void ReorderBack(ref PdfQuad quad)
			{
				var point0 = quad.point0;
				var point1 = quad.point1;

				quad.point0 = quad.point3;
				quad.point1 = quad.point2;

				quad.point2 = point0;
				quad.point3 = point1;
			}
		}
	}
}
