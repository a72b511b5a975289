/*
 * Wraps a PDF dictionary as a link annotation, exposing its destination, action chain, highlight
 * mode and quad points as properties that read and write dictionary entries directly. The public
 * setters keep the Dest and A entries apart: a non-null destination or destination name clears A,
 * and a non-null first action clears Dest, while the raw DestEntry and AEntry accessors write
 * without that clearing. The static constructor registers a factory that wraps a dictionary in
 * this type, and Create builds a new dictionary and sets its type and bounds. Appearance, Actions
 * and Quads are created on first use and cached per instance.
 */
using GemBox.Pdf.Actions;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System.Diagnostics;

namespace GemBox.Pdf.Annotations
{
    sealed class PdfLinkAnnotation : PdfAnnotation, IPdfActionProvider, IPdfDestinationOrActionsProvider
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo AEntryInfo = new("A", PdfValueTypes.Dictionary, 402, PdfVersion.PDF_1_1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo DestEntryInfo = new("Dest", PdfValueTypes.Name | PdfValueTypes.String | PdfValueTypes.Array, 403, PdfVersion.PDF_1_0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo HEntryInfo = new("H", PdfValueTypes.Name, 403, PdfVersion.PDF_1_2);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo PAEntryInfo = new("PA", PdfValueTypes.Dictionary, 403, PdfVersion.PDF_1_3);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo QuadPointsEntryInfo = new("QuadPoints", PdfValueTypes.Array, 403, PdfVersion.PDF_1_6);

        /// <summary>
        /// Cached wrappers, each created by its property on first access and reused afterwards.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfLinkAppearance appearance;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfActionCollection actions;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfQuadCollection quads;

        /// <summary>
        /// The constructor is private, so outside code gets instances from this method or the
        /// registered dictionary factory; Initialize marks the dictionary as a link and sets its
        /// bounds.
        /// </summary>
        internal static PdfLinkAnnotation Create(PdfRectangle bounds)
        {
            var dict = PdfDictionary.Create();
            var result = new PdfLinkAnnotation(dict);

            result.Initialize(bounds);

            return result;
        }

        static PdfLinkAnnotation()
        {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dict => new PdfLinkAnnotation(dict)));
        }

        private PdfLinkAnnotation(PdfDictionary dictionary) : base(dictionary)
        {
        }

        private protected override void Initialize(PdfRectangle bounds)
        {
            SetAnnotationType(PdfAnnotationType.Link);
            InitializeBounds(bounds);
        }

        public override PdfAnnotationType AnnotationType => PdfAnnotationType.Link;

        public PdfLinkAppearance Appearance => appearance ??= new PdfLinkAppearance(this);
        private protected override PdfAppearance AppearanceCore => Appearance;

        public PdfDestination Destination
        {
            get
            {
                // A Name or String entry is resolved as a named destination through the owning
                // document, an Array is an explicit destination, and a missing entry or any other
                // type gives null.
                var entry = dictionary[DestEntryInfo]; switch (entry?.ObjectType) { case PdfBasicObjectType.Name or PdfBasicObjectType.String: return PdfDestination.FromNameOrString(entry, Document); case PdfBasicObjectType.Array: return PdfDestination.FromArray((PdfArray)entry); default: return null; }
            }
            set
            {
                if (value != null)
                {
                    // Removing A here keeps the link from holding both a destination and an
                    // action; assigning null only removes Dest and leaves any action in place.
                    dictionary[DestEntryInfo] = value.array.AsSettable(true);
                    dictionary[AEntryInfo] = null;
                }
                else
                    dictionary[DestEntryInfo] = null;
            }
        }

        public string DestinationName
        {
            get
            {
                // Only named destinations have a name: a Name entry is returned as text, a String
                // is decoded with byte encoding, and an explicit array destination returns null.
                var entry = dictionary[DestEntryInfo]; switch (entry?.ObjectType) { case PdfBasicObjectType.Name: return entry.ToString(); case PdfBasicObjectType.String: return ((PdfString)entry).ToString(Text.PdfEncoding.Byte); default: return null; }
            }
            set
            {
                if (value != null)
                {
                    // Always written as a byte-encoded string, never as a Name, so reading back
                    // takes the String branch.
                    dictionary[DestEntryInfo] = PdfString.Create(value, Text.PdfEncoding.Byte);
                    dictionary[AEntryInfo] = null;
                }
                else
                    dictionary[DestEntryInfo] = null;
            }
        }

        /// <summary>
        /// Goes through the Destination setter, so any action in A is removed; the new destination
        /// is returned for further changes.
        /// </summary>
        public PdfDestination SetDestination(PdfPage page, PdfDestinationViewType viewType, params double?[] parameters)
        {
            var result = PdfDestination.Create();

            result.Page = page;
            result.SetView(viewType, parameters);

            Destination = result;

            return result;
        }

        public PdfActionCollection Actions => actions ??= new PdfActionCollection(this);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDictionary IPdfActionProvider.First
        {
            get => (PdfDictionary)dictionary[AEntryInfo];
            set
            {
                // Assigning null removes only A and leaves Dest untouched.
                dictionary[AEntryInfo] = value?.AsSettable(false);
                if (value != null)
                    dictionary[DestEntryInfo] = null;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicObject IPdfDestinationOrActionsProvider.DestEntry
        {
            // Raw access that bypasses the Dest/A clearing done by the public setters.
            get => dictionary[DestEntryInfo];
            set => dictionary[DestEntryInfo] = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfBasicObject IPdfDestinationOrActionsProvider.AEntry
        {
            get => dictionary[AEntryInfo];
            set => dictionary[AEntryInfo] = value;
        }

        public PdfHighlightMode HighlightMode
        {
            // A missing H entry reads as Invert.
            get => dictionary.GetValue<PdfName>(HEntryInfo).GetEnum<PdfHighlightMode>() ?? PdfHighlightMode.Invert;
            // Invert is stored by removing the entry, and Toggle is written as Push, so setting
            // Toggle and reading it back gives Push.
            set => dictionary[HEntryInfo] = value == PdfHighlightMode.Invert ? null : ((value == PdfHighlightMode.Toggle ? PdfHighlightMode.Push : value)).GetName();
        }

        /// <summary>
        /// Created on first use; QuadsBounds creates it too when Quads has not been read yet.
        /// </summary>
        public PdfCollection<PdfQuad> Quads => quads ??= new PdfQuadCollection(PdfArrayProvider.Create(this, QuadPointsEntryInfo), this);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfRect QuadsBounds => ((PdfQuadCollection)Quads).Bounds;

        internal override PdfAnnotation CreateClone(PdfRectangle bounds) => Create(bounds);
        internal override void CloneMembers(PdfAnnotation source)
        {
            base.CloneMembers(source);
            CloneMembers((PdfLinkAnnotation)source);
        }

        private void CloneMembers(PdfLinkAnnotation source)
        {
            HighlightMode = source.HighlightMode;

            var destinationDocument = Document;
            // Within one document no clone context is used and the source array is made settable
            // as is; across documents the array is cloned through the destination document's
            // context.
            var cloneContext = ReferenceEquals(destinationDocument, source.Document) ? null : destinationDocument.cloneContext;

            var sourceQuadPoints = source.dictionary[QuadPointsEntryInfo];
            if (sourceQuadPoints != null)
                dictionary[QuadPointsEntryInfo] = cloneContext != null ? cloneContext.GetOrClone((PdfArray)sourceQuadPoints).AsSettable(false) : ((PdfArray)sourceQuadPoints).AsSettable(true);

            // Destination or actions are copied after highlight mode and quad points.
            this.CloneDestinationOrActions(source, cloneContext, true);
        }
    }
}
