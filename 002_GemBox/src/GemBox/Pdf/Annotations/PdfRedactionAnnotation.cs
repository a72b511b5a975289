/*
 * Stores the regions to be redacted in the annotation dictionary, as a list of quads or, when
 * there are none, the annotation bounds. It also stores overlay settings (form, text, repeat
 * flag), interior and outline colors, and a border. Apply passes these regions to the text, image,
 * image-mask and overlapping-annotation removal steps. It then stamps the overlay form onto the
 * page content, and finally removes the popup and the annotation itself from the page. CopyFrom
 * takes writable references to these entries when both annotations are in the same document, and
 * copies them through the destination document's copy context otherwise.
 */
using System.Collections.Generic;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
    /// <summary>
    /// Represents a redaction annotation (<c>Redact</c>) which is a region on a page which is marked for redaction.
    /// </summary>
    public sealed partial class PdfRedactionAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Builds the property descriptors that every dictionary accessor below relies on. It also
        /// registers a factory so that dictionaries are wrapped in this type.
        /// </summary>
        static PdfRedactionAnnotation()
        {
            quadsSpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168233), PdfObjectType.Array, 421, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            overlaySpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898167807), PdfObjectType.Stream, 421, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            overlayTextSpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898167792), PdfObjectType.String, 421, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            repeatOverlaySpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898167778), PdfObjectType.Boolean, 421, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            interiorColorSpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898153618), PdfObjectType.Array, 0, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            outlineColorSpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898164759), PdfObjectType.Array, 0, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            borderSpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898164745), PdfObjectType.Array, 0, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfRedactionAnnotation>(value => new PdfRedactionAnnotation(value)));
        }

        PdfRedactionAnnotation(PdfDictionary dictionary) : base(dictionary)
        { }

        /// <summary>
        /// Starts from an empty dictionary, so the only entries written are the ones set in
        /// InitializeNew.
        /// </summary>
        internal static PdfRedactionAnnotation CreateWithBounds(PdfRectangle rectangle)
        {
            var annotation = new PdfRedactionAnnotation(PdfDictionary.Create());
            annotation.InitializeNew(rectangle);
            return annotation;
        }

        /// <summary>
        /// No quads entry is written here, so Quads starts empty and Apply falls back to the
        /// bounds.
        /// </summary>
        private protected override void InitializeNew(PdfRectangle rectangle)
        {
            SetSubtype(PdfAnnotationType.Redact);
            SetRectangle(rectangle);
        }

        /// <inheritdoc/>
        public override PdfAnnotationType AnnotationType { get { return PdfAnnotationType.Redact; } }

        /// <summary>
        /// Gets the redact annotation appearance.
        /// </summary>
        public PdfRedactionAppearance Appearance { get { return appearance ?? (appearance = new PdfRedactionAppearance(this)); } }

        private protected override PdfAppearance GetAppearance()
        {
            return this.Appearance;
        }

        /// <summary>
        /// Gets a collection of quadrilaterals each describing a region to be marked for redaction.
        /// <para>If empty collection, the marked region is only the rectangle defined in <see cref="PdfAnnotation.Bounds"/> property.</para>
        /// </summary>
        public PdfCollection<PdfQuad> Quads
        {
            // Created on first access and cached; the collection is backed by the quads entry, so
            // edits to it go into the dictionary.
            get { return quadCollection ?? (quadCollection = new QuadPointsAnnotation(ObjectBackedArrayProperty.Create(this, quadsSpec), this)); }
        }

        /// <summary>
        /// Reads the cached field rather than Quads, so Quads must have been accessed before this
        /// is called.
        /// </summary>
        internal PdfRect GetQuadBounds()
        {
            return quadCollection.GetBoundingRect();
        }

        internal PdfQuad GetQuad(bool needsInflate)
        {
            // A set outline color selects the larger inward offset in the overload below.
            return GetQuad(needsInflate, Appearance.RedactionMarkOutlineColor.HasValue, out _);
        }

        internal PdfQuad GetQuad(bool needsInflate, bool isMarkAppearanceSet, out PdfRect bounds)
        {
            // Works on a copy of Bounds as a PdfRect; the annotation's own Rect is not changed.
            bounds = (PdfRect)Bounds;

            // With needsInflate true the bounds are used as they are. Otherwise Inflate gets a
            // negative amount: -1.5 when an outline appearance is set, else -0.75. For example,
            // bounds (0,0)-(100,50) with an outline give (1.5,1.5)-(98.5,48.5).
            if (!needsInflate)
                bounds.Inflate(isMarkAppearanceSet ? -1.5 : -0.75);

            return new PdfQuad(bounds);
        }

        internal void SetOverlay(PdfForm value)
        {
            // Stores the form's dictionary as a stream object; a null form passes null to
            // SetEntry.
            Dictionary.SetEntry(overlaySpec, value != null ? value.GetDictionary().AsStream() : null);
        }

        internal void SetOverlayText(PdfString value)
        {
            Dictionary.SetEntry(overlayTextSpec, value);
        }

        internal void SetRepeatOverlay(PdfBoolean value)
        {
            Dictionary.SetEntry(repeatOverlaySpec, value);
        }

        internal PdfArray GetBorder()
        {
            return (PdfArray)Dictionary.GetEntry(borderSpec);
        }

        internal void SetBorder(PdfArray value)
        {
            Dictionary.SetEntry(borderSpec, value);
        }

        internal PdfArray GetInteriorColor()
        {
            return (PdfArray)Dictionary.GetEntry(interiorColorSpec);
        }

        internal void SetInteriorColor(PdfArray value)
        {
            Dictionary.SetEntry(interiorColorSpec, value);
        }

        internal PdfArray GetOutlineColor()
        {
            return (PdfArray)Dictionary.GetEntry(outlineColorSpec);
        }

        internal void SetOutlineColor(PdfArray value)
        {
            Dictionary.SetEntry(outlineColorSpec, value);
        }

        /// <summary>
        /// Applies the redact annotation data to the underlying content and removes the associated annotation from a page.
        /// </summary>
        public void Apply()
        {
            var page = Page;

            var quads = Quads;
            // An empty Quads collection means the whole bounds are redacted, as one quad shrunk by
            // GetQuad(false).
            IList<PdfQuad> redactionQuads = quads.Count > 0 ? quads : new[] { GetQuad(false) };

            // All removal passes run before the overlay is added, so content stamped by
            // ApplyToContent is never removed by them.
            PdfLineGrouper.RemoveText(page, redactionQuads);
            RedactionImageRemover.RemoveImages(page, redactionQuads);
            ImageMaskTracer.ApplyQuadMasks(page, redactionQuads);
            RedactionFilter.RemoveOverlappingAnnotations(page, redactionQuads);

            // Runs after the removals and before the annotation leaves the page.
            ApplyToContent(page.Content);

            var pageAnnots = page.Annotations;
            // The popup link is cleared before the popup is removed from the page, so the
            // annotation does not keep a reference to a removed popup.
            var relatedPopupAnnot = GetPopup();
            if (relatedPopupAnnot != null)
            {
                SetPopup(null);
                pageAnnots.Remove(relatedPopupAnnot);
            }

            pageAnnots.Remove(this);
        }

        internal void ApplyToContent(PdfContentGroup content)
        {
            // Runs even when there is no overlay form, because it comes before the null check.
            Appearance.SetMarkOutlineAppearance(false);
            var form = GetOverlay();
            if (form == null)
                return;

            var bounds = Bounds;
            // The overlay goes into a new group, translated to the bounds' lower-left corner. With
            // Left 50 and Bottom 100, the form's origin (0,0) lands at page point (50,100).
            content.Elements.AddGroup().Elements.AddForm(form, TextAppearance.Default).TransformMatrix = PdfMatrix.CreateTranslation(bounds.Left, bounds.Bottom);
        }

        internal override PdfAnnotation CreateInstance(PdfRectangle newBounds)
        {
            return PdfRedactionAnnotation.CreateWithBounds(newBounds);
        }

        internal override void CopyFrom(PdfAnnotation source)
        {
            base.CopyFrom(source);
            this.CopyFrom((PdfRedactionAnnotation)source);
        }

        /// <summary>
        /// Quads, colors and border are copied only when the source has them, so a missing source
        /// entry leaves this annotation's entry unchanged.
        /// </summary>
        void CopyFrom(PdfRedactionAnnotation source)
        {
            var sourceQuadsArray = (PdfArray)source.Dictionary.GetEntry(quadsSpec);
            var sourceInteriorColorArray = source.GetInteriorColor();
            var sourceOutlineColorArray = source.GetOutlineColor();
            var sourceBorderArray = source.GetBorder();

            var destinationDocument = this.ownerDocument;
            if (destinationDocument == source.ownerDocument)
            {
                // Within the same document, GetWritable(true) is used on the source arrays instead
                // of copying them through a copy context.
                if (sourceQuadsArray != null)
                    Dictionary.SetEntry(quadsSpec, sourceQuadsArray.GetWritable(true));

                this.SetOverlay(source.GetOverlay());

                if (sourceInteriorColorArray != null)
                    this.SetInteriorColor((PdfArray)sourceInteriorColorArray.GetWritable(true));

                if (sourceOutlineColorArray != null)
                    this.SetOutlineColor((PdfArray)sourceOutlineColorArray.GetWritable(true));

                if (sourceBorderArray != null)
                    this.SetBorder((PdfArray)sourceBorderArray.GetWritable(true));
            }
            else
            {
                // Across documents, each array goes through the destination copy context, and the
                // overlay form is attached to the destination document.
                var copyContext = destinationDocument.CopyContext;

                if (sourceQuadsArray != null)
                    Dictionary.SetEntry(quadsSpec, copyContext.CopyCollection(sourceQuadsArray).GetWritable(false));

                this.SetOverlay((PdfForm)source.GetOverlay()?.Attach(destinationDocument));

                if (sourceInteriorColorArray != null)
                    this.SetInteriorColor((PdfArray)copyContext.CopyCollection(sourceInteriorColorArray).GetWritable(false));

                if (sourceOutlineColorArray != null)
                    this.SetOutlineColor((PdfArray)copyContext.CopyCollection(sourceOutlineColorArray).GetWritable(false));

                if (sourceBorderArray != null)
                    this.SetBorder((PdfArray)copyContext.CopyCollection(sourceBorderArray).GetWritable(false));
            }

            // Both branches reach these lines, and the source entries are passed through without a
            // null check.
            Dictionary.SetEntry(overlayTextSpec, source.Dictionary.GetEntry(overlayTextSpec));
            Dictionary.SetEntry(repeatOverlaySpec, source.Dictionary.GetEntry(repeatOverlaySpec));
        }
    }
}
