using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
    /// <summary>
    /// Represents a sticky note annotation ("text" annotation).
    /// </summary>
    public sealed class PdfStickyNoteAnnotation : PdfMarkupAnnotation
    {
        static PdfStickyNoteAnnotation()
        {
            // The static keys are created before the factory is registered, so instances built by
            // the factory can already read these entries.
            OpenedKey = new PdfPropertyInfo("Open", PdfObjectType.Boolean, 402, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            IconNameKey = new PdfPropertyInfo("Name", PdfObjectType.Name, 402, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            // These fields hold the "State" and "StateModel" entries even though they are named
            // TitleKey and SubjectKey; they are only copied during cloning.
            TitleKey = new PdfPropertyInfo("State", PdfObjectType.String, 402, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);
            SubjectKey = new PdfPropertyInfo("StateModel", PdfObjectType.String, 402, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);

            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfStickyNoteAnnotation>(p => new PdfStickyNoteAnnotation(p)));
        }


        private PdfStickyNoteAnnotation(PdfDictionary dictionary)
            : base(dictionary)
        {
        }

        internal static PdfStickyNoteAnnotation Create(PdfRectangle bounds)
        {
            var annotation = new PdfStickyNoteAnnotation(PdfDictionary.Create());
            annotation.InitializeNew(bounds);
            return annotation;
        }

        private protected sealed override void InitializeNew(PdfRectangle bounds)
        {
            this.SetSubtype(PdfAnnotationType.Text);
            this.SetRectangle(bounds);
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
                return PdfAnnotationType.Text;
            }
        }

        /// <summary>
        /// Gets the appearance of a sticky note annotation.
        /// </summary>
        /// <value>
        /// The appearance of a sticky note annotation.
        /// </value>
        public PdfStickyNoteAppearance Appearance
        {
            get
            {
                return this.appearance ?? (this.appearance = new PdfStickyNoteAppearance(this));
            }
        }

        private protected sealed override PdfAppearance GetAppearance()
        {
            return this.Appearance;
        }

        /// <summary>
        /// Gets or sets the text content of a sticky note annotation.
        /// </summary>
        /// <value>
        /// The text content of a sticky note annotation.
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
        /// Gets or sets a value that determines if an annotation must initially be rendered open.
        /// </summary>
        /// <value>
        /// A value that determines if an annotation must initially be rendered open.
        /// The default value is <b>false</b>.
        /// </value>
        public bool IsOpened
        {
            get
            {
                // A missing Open entry reads as false.
                return ((PdfBoolean)this.annotationDictionary.GetEntry(OpenedKey) ?? PdfBoolean.False).Value;
            }
            set
            {
                // False removes the entry rather than writing false, so the default stays implicit
                // in the dictionary.
                this.annotationDictionary.SetEntry(OpenedKey, value ? PdfBoolean.True : null);
            }
        }


        internal void SetIconName(PdfStickyNoteIcon value)
        {
            // TextNote is stored as an absent Name entry, so it acts as the default icon.
            this.annotationDictionary.SetEntry(IconNameKey, value != PdfStickyNoteIcon.TextNote ? EnumHelper.ToName<PdfStickyNoteIcon>(value) : null);
        }

        internal sealed override PdfAnnotation Clone(PdfRectangle bounds)
        {
            return Create(bounds);
        }

        internal sealed override void UpdateClone(PdfAnnotation a)
        {
            base.UpdateClone(a);
            this.UpdateClone((PdfStickyNoteAnnotation)a);
        }

        private void UpdateClone(PdfStickyNoteAnnotation a)
        {
            this.Content = a.Content;
            this.IsOpened = a.IsOpened;
            // Raw dictionary entries are copied so that the values from the source survive
            // unchanged, including when they are absent.
            this.annotationDictionary.SetEntry(IconNameKey, a.annotationDictionary.GetEntry(IconNameKey));
            this.annotationDictionary.SetEntry(TitleKey, a.annotationDictionary.GetEntry(TitleKey));
            this.annotationDictionary.SetEntry(SubjectKey, a.annotationDictionary.GetEntry(SubjectKey));
        }


        private static readonly PdfPropertyInfo OpenedKey;
        private static readonly PdfPropertyInfo IconNameKey;
        private static readonly PdfPropertyInfo TitleKey;
        private static readonly PdfPropertyInfo SubjectKey;

        private PdfStickyNoteAppearance appearance;
    }
}
