using System;
using System.Collections.Generic;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
    #region Public

    /// <summary>
    /// Represents a page content and resources organized into a reusable whole.
    /// <para>Corresponds to Form Dictionary.</para>
    /// </summary>
    /// <remarks>
    /// A <see cref="PdfForm"/> is also known as a Form XObject.
    /// </remarks>
    public sealed partial class PdfForm : PdfExternalObject, ContentSource, IPageContentProvider, IContentHost, ImageSource3
    {
        #region Public

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfForm"/> class within the specified PDF document, with a specified size.
        /// </summary>
        /// <param name="document">The PDF document that will own the <see cref="PdfForm"/> instance.</param>
        /// <param name="size">The size of the form content.</param>
        public PdfForm(PdfDocument document, PdfSize size)
            : this(document, PdfRectangle.Create(0, 0, size.Width, size.Height)) { }

        /// <summary>
        /// Gets or sets the bounding box associated with the form.
        /// </summary>
        /// <value>
        /// The rectangle that is the bounding box.
        /// </value>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is a <see langword="null"/> reference.</exception>
        public PdfRectangle BoundingBox
        {
            // A null box is rejected because BBox is a required entry. A writable copy of the
            // rectangle's source is stored.
            set => _dict.SetEntry(s_BBox, value?.Source.GetWritable(false) ?? throw new ArgumentNullException(nameof(value)));
        }

        public void SetBoundingBox(double left, double bottom, double right, double top)
            => BoundingBox = PdfRectangle.Create(left, bottom, right, top);

        /// <summary>
        /// Gets or sets the form matrix associated with the form.
        /// </summary>
        /// <value>The form matrix.</value>
        public PdfMatrix Transform
        {
            get => PdfMatrix.From((PdfArray)_dict.GetEntry(s_Matrix));
            // An absent Matrix entry means identity in a form dictionary, so storing identity
            // removes the entry instead of writing a redundant array.
            set => _dict.SetEntry(s_Matrix, value == PdfMatrix.Identity ? null : value.ToPdfArray());
        }

        /// <summary>
        /// Gets the size of the form content, which is bounding rectangle size transformed using <see cref="Transform"/>.
        /// </summary>
        /// <value>
        /// The size of the form content.
        /// </value>
        public PdfSize Size
        {
            get
            {
                // The size comes from the transformed box, not the raw one. For example, a 100 x
                // 200 box under a 90 degree rotation reports 200 x 100.
                var rect = (PdfRect)BoundingBox;
                Transform.TransformRect(ref rect);
                return new PdfSize(rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Gets or sets the associated PDF document content.
        /// </summary>
        /// <value>
        /// The associated <see cref="PdfContent"/> instance, or <see langword="null"/> if there is no content (e.g. content is empty).
        /// </value>
        public PdfContent Content
        {
            // Built lazily and cached, but only when a Resources entry exists. Without one, this
            // returns null on every call until resources are set.
            get => this._content ??= HasResources() ? new PdfContent(this, null, false) : null;
            internal set
            {
                if (value != null)
                {
                    // The incoming content is discarded before its elements are flattened into
                    // this stream. The cache is then cleared in SetContentElements, so the next
                    // read rebuilds it from the stored stream.
                    value.Discard();

                    this.SetContentElements(value.Elements, null);
                }
                else
                {
                    // A null value clears the stream data and drops the cached wrapper, leaving an
                    // empty form.
                    PdfStreamExtensions.ResetContent(this);
                    this._content = null;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="PdfContent"/> instance that represents the instructions to paint this form.
        /// </summary>
        /// <param name="resourcesProvider">The optional object that provides resources.</param>
        /// <returns>The <see cref="PdfContent"/> instance.</returns>
        public PdfContent GetContent(PdfContent resourcesProvider)
        {
            IPageContentProvider provider = resourcesProvider;
            // A null provider is replaced by a fresh empty catalog, so the returned content never
            // shares another object's resources.
            return CreateContent(provider ?? PdfCatalog.CreateNew(false), false);
        }

        /// <summary>
        /// Sets the resources dictionary to supply any resources required during appearance stream content interpretation.
        /// </summary>
        /// <param name="resourcesProvider">The object that provides resources.</param>
        /// <remarks>
        /// It is recommended to use <see cref="GetContent(PdfContent)"/> and write content using the returned <see cref="PdfContent"/> object.
        /// </remarks>
        public void SetResources(PdfContent resourcesProvider)
            => Resources = resourcesProvider != null ? resourcesProvider.GetResources() : PdfCatalog.CreateNew(false);

        #endregion

        #region Internal

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfEntryDescriptor s_BBox = new PdfEntryDescriptor(PdfName.BBox, PdfObjectType2.Array, 226, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfEntryDescriptor s_Matrix = new PdfEntryDescriptor(PdfName.Matrix, PdfObjectType2.Array, 226, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfEntryDescriptor s_Resources = new PdfEntryDescriptor(PdfName.Resources, PdfObjectType2.Dictionary, 226, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfEntryDescriptor s_Group = new PdfEntryDescriptor(PdfName.Group, PdfObjectType2.Dictionary, 227, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfEntryDescriptor s_PieceInfo = new PdfEntryDescriptor(PdfName.PieceInfo, PdfObjectType2.Dictionary, 227, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        PdfContent _content;

        static PdfForm()
        {
            // Registers how a raw dictionary is wrapped, so collections produce PdfForm instances
            // for form dictionaries.
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfForm>(new Func<PdfDictionary, PdfForm>(FormFactory.Instance.Create)));
        }

        // Constructor required by collection.
        PdfForm(PdfDictionary dict) : base(dict) { }

        /// <summary>
        /// The Form subtype flag is set after base initialization so the dictionary is marked as a
        /// form XObject.
        /// </summary>
        internal override void Initialize()
        {
            base.Initialize();

            SetFlags(PdfObjectType.Form);
        }

        /// <summary>
        /// Loads the form from the file.
        /// </summary>
        /// <param name="document">The PDF document that will own the form.</param>
        /// <param name="path">The absolute path and name of the file that will be loaded.</param>
        /// <param name="options">Load options.</param>
        /// <returns>The <see cref="PdfForm"/> instance as an external object that represents the form content and resources organized into a reusable whole.</returns>
        public static PdfForm Load(PdfDocument document, string path, LoadOptions options = null)
        {
            Guard.ThrowIfNull(document, nameof(document));
            Guard.ThrowIfNull(path, nameof(path));

            // Loading from a path passes true where loading from a stream passes false. Without
            // options, the static overload is used.
            return options != null
                ? options.LoadForm(document, path, null, null, true)
                : LoadOptions.LoadForm(document, path, null);
        }

        /// <summary>
        /// Loads the form from the specified stream.
        /// </summary>
        /// <param name="document">The PDF document that will own the form.</param>
        /// <param name="stream">The stream from which the form will be loaded.</param>
        /// <param name="options">Load options.</param>
        /// <returns>The <see cref="PdfForm"/> instance as an external object that represents the form content and resources organized into a reusable whole.</returns>
        public static PdfForm Load(PdfDocument document, System.IO.Stream stream, LoadOptions options = null)
        {
            Guard.ThrowIfNull(document, nameof(document));
            Guard.ThrowIfNull(stream, nameof(stream));

            return options != null
                ? options.LoadForm(document, null, stream, null, false)
                : LoadOptions.LoadForm(document, null, stream);
        }

        internal override string GetResourceName()
            => PdfName.Form;

        internal override PdfObjectType GetFlags()
            => this.GetOptionalFlagValue(true, false, PdfObjectType.Form);

        internal override void SetFlags(PdfObjectType value)
            => this.SetOptionalFlagValue(value, true, false, PdfObjectType.Form);

        internal bool HasResources() => _dict.GetEntry(s_Resources) != null;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfCatalog Resources
        {
            // Setting null removes the Resources entry, which also makes HasResources false and
            // Content null.
            set => _dict.SetEntry(s_Resources, value != null ? value.GetDictionary().GetWritable(true) : null);
        }

        internal GroupSettings GetGroup() => GroupSettings.Create((PdfDictionary)_dict.GetEntry(s_Group));

        internal void SetGroup(GroupSettings group)
            => _dict.SetEntry(s_Group, group != null ? group.GetDictionary().GetWritable(true) : null);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal EmbeddedFileReference PieceInfo
        {
            set => _dict.SetEntry(s_PieceInfo, value != null ? value.GetDictionary().GetWritable(true) : null);
        }

        /// <summary>
        /// Tests only for the key's presence, without parsing its value.
        /// </summary>
        internal bool HasGroupEntry() => _dict.ContainsKey(s_Group.GetPdfName());

        /// <summary>
        /// Both checks are needed. The entry must exist, and its parsed settings must be
        /// ColorOptions.
        /// </summary>
        internal bool HasTransparencyGroup() => HasGroupEntry() && GetGroup() is ColorOptions;

        /// <summary>
        /// Reports zero while no content wrapper has been built, even if the stream itself holds
        /// instructions.
        /// </summary>
        internal int GetElementCount() => _content == null ? 0 : _content.GetElementCount();

        internal bool DetachContent(PdfContent content)
        {
            // Only the currently cached instance can detach itself. Any other content leaves the
            // cache untouched and yields false.
            if (!ReferenceEquals(_content, content))
                return false;

            _content = null;
            return true;
        }

        internal void SetContentElements(PdfContentElementCollection elements, TextAppearance appearance)
        {
            // An empty collection resets the stream instead of flattening nothing, so a form with
            // zero elements ends up with no content data.
            if (elements.Count > 0)
                PdfStreamExtensions.FlattenElements(this, elements, appearance);
            else
                PdfStreamExtensions.ResetContent(this);

            // The cached wrapper is always dropped, because it no longer matches the stream that
            // was just written.
            _content = null;
        }

        internal PdfContent CreateContent(IPageContentProvider provider, bool useExisting)
        {
            PdfContent content = null;
            // With useExisting, the cached or lazily built Content is preferred. A new combined
            // source is used only when that is null.
            if (useExisting)
                content = this.Content;

            if (content == null)
                content = new PdfContent(new CombinedPageSource(this, provider, useExisting), null, false);

            return content;
        }

        private protected override PdfVisualContentElement CreateVisualContent(PdfContent content, SaveOptions options)
            => content.Elements.AddForm(this, null);

        /// <summary>
        /// Gets the size of the bounding rectangle, for compatibility with internal interfaces.
        /// </summary>
        /// <returns>The size of the bounding rectangle.</returns>
        private protected override PdfSize GetSize()
            => BoundingBox.ToSize();

        /// <summary>
        /// Moves the bounding box's lower-left corner to the origin, then undoes the form matrix.
        /// For example, a box of (10, 20, 110, 220) first becomes a translation of (-10, -20). If
        /// the matrix cannot be inverted, only the translation is applied.
        /// </summary>
        private protected override void ApplyTransform(ref PdfMatrix matrix)
        {
            var bbox = BoundingBox;
            matrix.Translate(-bbox.Left, -bbox.Bottom);

            var formMatrix = Transform;
            if (formMatrix.Invert())
                matrix.Append(in formMatrix);
        }

        private protected override void DrawTo(PdfContentGroup group, in PdfMatrix matrix)
            => group.Elements.AddNewGroup().Elements.AddFormElement(this, TextAppearance.Default).TransformMatrix = matrix;

        internal PdfForm Clone2(PdfDocumentCopier copier)
        {
            // Without a copier, the stream is cloned inside the same document and the new indirect
            // object is registered there. With a copier, the form is attached to the copier's
            // target document instead.
            if (copier == null)
            {
                var stream = _dict.AsStream().Clone(true);
                var item = PdfIndirectObject.Create(stream);
                var clone = new PdfForm(stream.Dictionary);
                this.Document.GetDictionary().PropagateDictionary(item);
                return clone;
            }

            return (PdfForm)Attach(copier.GetTarget());
        }

        #endregion

        #region IPageContentProvider

        PdfCatalog IPageContentProvider.GetContentStream() => Resources;

        #endregion

        #region ContentSource

        PdfBasicContainer ContentSource.GetContainer() => _dict.AsStream();

        /// <summary>
        /// The container is always this form's own stream and cannot be replaced.
        /// </summary>
        void ContentSource.SetContainer(PdfBasicContainer container) => throw new NotSupportedException();

        bool ContentSource.IsContent() => true;

        bool ContentSource.IsLocked() => false;

        /// <summary>
        /// True only when the dictionary has no Resources entry.
        /// </summary>
        bool ContentSource.IsVisible() => !HasResources();

        bool ContentSource.IsCompressed() => true;

        PdfDocument ContentSource.GetDocument() => (PdfDocument)_dict.ContainingDictionary?.State;

        ContentFlags ContentSource.GetFlags() => ContentFlags.Explicit;

        PdfPage ContentSource.GetPage() => null;

        PdfFormContent ContentSource.GetFormContent() => null;

        PdfObjectWrapper ContentSource.GetResources() => null;

        void ContentSource.SetContents(PdfCatalog resources) => Resources = resources;

        #endregion

        #region IContentHost

        PdfRectangle IContentHost.GetBoundingBox()
            => BoundingBox;

        PdfRectangle IContentHost.GetBox(BoxKind kind)
            => BoundingBox;

        PdfContent IContentHost.GetAppearanceContent(TextAppearance appearance, PdfCatalog resources)
        {
            // The default appearance reuses the cached Content when no resources are given. Other
            // appearances always get a new content object.
            return ReferenceEquals(appearance, TextAppearance.Default)
                ? (resources == null
                    ? Content
                    : CreateContent(resources, false))
                : (resources == null
                    ? new PdfContent(this, appearance, false)
                    : new PdfContent(new CombinedPageSource(this, resources, false), appearance, false));
        }

        PdfAnnotationCollection IContentHost.Annotations => null;

        PdfCatalog IContentHost.GetContentStream() => Resources;

        #endregion

        #region ImageSource3

        /// <summary>
        /// A form has no encoded image data, so the raw-data members of the image source are
        /// unsupported. Only width, height and resolution are available.
        /// </summary>
        object ImageSource3.DataKey => throw new NotSupportedException();

        ImageFormat2 ImageSource3.GetFormat() => throw new NotSupportedException();

        System.IO.Stream ImageSource3.OpenStream() => throw new NotSupportedException();

        double ImageSource3.GetWidth() => Size.Width;

        double ImageSource3.GetHeight() => Size.Height;

        /// <summary>
        /// Sizes are in PDF user-space units of 1/72 inch, so 72 makes one unit map to one
        /// pixel-equivalent point.
        /// </summary>
        double ImageSource3.GetResolution() => 72;

        #endregion

        [Serializable]
        private sealed class FormFactory
        {
            public static readonly FormFactory Instance = new FormFactory();

            internal PdfForm Create(PdfDictionary dictionary) => new PdfForm(dictionary);
        }
    }
    #endregion
}
