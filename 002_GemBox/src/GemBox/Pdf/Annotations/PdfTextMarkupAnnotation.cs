using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
    /// <summary>
    /// Represents a text markup annotation.
    /// </summary>
    public sealed class PdfTextMarkupAnnotation : PdfMarkupAnnotation
    {
        static PdfTextMarkupAnnotation()
        {
            QuadPointsKey = new PdfPropertyInfo("QuadPoints", PdfObjectType.Array, 411, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

            // The subtype is read from the dictionary, so a single factory serves the highlight,
            // underline, squiggly and strikeout subtypes.
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfTextMarkupAnnotation>(p => new PdfTextMarkupAnnotation(p, PdfAnnotation.GetSubtype(p))));
        }


        private PdfTextMarkupAnnotation(PdfDictionary dictionary, PdfAnnotationType annotationType)
            : base(dictionary)
        {
            this.annotationType = annotationType;
        }

        internal static PdfTextMarkupAnnotation Create(PdfRectangle bounds, PdfAnnotationType annotationType)
        {
            var annotation = new PdfTextMarkupAnnotation(PdfDictionary.Create(), annotationType);
            annotation.SetSubtype(annotationType);
            annotation.InitializeNew(bounds);
            return annotation;
        }

        private protected sealed override void InitializeNew(PdfRectangle bounds)
        {
            this.SetRectangle(bounds);
            // QuadPoints is a required entry, so new annotations start with an empty array instead
            // of leaving it missing.
            this.annotationDictionary.SetEntry(QuadPointsKey, PdfArray.Create());
        }


        /// <summary>
        /// Gets the type of an annotation.
        /// </summary>
        /// <value>
        /// The type of an annotation.
        /// </value>
        public sealed override PdfAnnotationType AnnotationType
        {
            get
            {
                return this.annotationType;
            }
        }

        internal void SetAnnotationType(PdfAnnotationType value)
        {
            // The cached field and the dictionary subtype are kept in step; AnnotationType reads
            // only the field.
            this.annotationType = value;
            this.SetSubtype(value);
        }

        /// <summary>
        /// Gets the appearance of a text markup annotation.
        /// </summary>
        /// <value>
        /// The appearance of a text markup annotation.
        /// </value>
        public PdfTextMarkupAppearance Appearance
        {
            get
            {
                return this.appearance ?? (this.appearance = new PdfTextMarkupAppearance(this));
            }
        }

        private protected sealed override PdfAppearance GetAppearance()
        {
            return this.Appearance;
        }

        /// <summary>
        /// Gets or sets the text content of a text markup annotation.
        /// </summary>
        /// <value>
        /// The text content of a text markup annotation.
        /// </value>
        new public string Content
        {
            get
            {
                return this.GetContents();
            }
            set
            {
                this.SetContents(value);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the semantic role of a text markup annotation.
        /// </summary>
        /// <value>
        /// A value that specifies the semantic role of a text markup annotation.
        /// </value>
        new public PdfMarkupAnnotationIntent Intent
        {
            get
            {
                return base.Intent;
            }
            set
            {
                this.SetIntent(value);
            }
        }

        private protected override bool IsIntentSupported(PdfMarkupAnnotationIntent annotationIntent)
        {
            switch (this.AnnotationType)
            {
                case PdfAnnotationType.Underline:
                case PdfAnnotationType.Squiggly:
                    // Squiggly accepts only the Underline intent, which matches the intent written
                    // when IsUnderlineSquiggly switches types. Highlight accepts no intent at all.
                    return annotationIntent == PdfMarkupAnnotationIntent.Underline;
                case PdfAnnotationType.StrikeOut:
                    return annotationIntent == PdfMarkupAnnotationIntent.StrikeOutText
                        || annotationIntent == PdfMarkupAnnotationIntent.StrikeOutTextReplace;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets a collection of quadrilaterals that comprise the regions.
        /// </summary>
        /// <value>
        /// A collection of quadrilaterals that comprise the regions.
        /// </value>
        public PdfCollection<PdfQuad> Quads
        {
            get
            {
                return this.quads ?? (this.quads = new QuadPointsAnnotation(ObjectBackedArrayProperty.Create((PdfArray)this.annotationDictionary.GetEntry(QuadPointsKey)), this));
            }
        }

        internal PdfRect GetQuadsBounds()
        {
            // This reads the cached field directly, so Quads must have been accessed first or the
            // call throws; BuildAppearance meets this by touching Quads beforehand.
            return this.quads.GetBoundingRect();
        }


        internal sealed override PdfAnnotation Clone(PdfRectangle bounds)
        {
            return Create(bounds, this.AnnotationType);
        }

        internal sealed override void UpdateClone(PdfAnnotation a)
        {
            base.UpdateClone(a);
            this.UpdateClone((PdfTextMarkupAnnotation)a);
        }

        private void UpdateClone(PdfTextMarkupAnnotation a)
        {
            this.Content = a.Content;

            var document = this.pdfDocument;
            var c = (PdfArray)a.annotationDictionary.GetEntry(QuadPointsKey);
            // Within the same document the array is taken as writable in place, while an array
            // from another document is imported first.
            this.annotationDictionary.SetEntry(QuadPointsKey, document == a.pdfDocument ? c.GetWritable(true) : document.ObjectImporter.Import(c).GetWritable(false));
        }


        private static readonly PdfPropertyInfo QuadPointsKey;

        private PdfAnnotationType annotationType;
        private PdfTextMarkupAppearance appearance;
        private QuadPointsAnnotation quads;
    }
}
