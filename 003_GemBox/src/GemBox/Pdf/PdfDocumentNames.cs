/*
 * Wraps the document's names dictionary and exposes each of its subentries (Dests, AP, JavaScript,
 * Pages, Templates, IDS, URLS, EmbeddedFiles, AlternatePresentations, Renditions) as a typed tree
 * keyed by PdfString. Each tree is created on first access and cached in a field. Each tree
 * reaches its subdictionary through a NamesEntryDictionaryProvider, which in turn goes through
 * this object's own provider. That way the names dictionary is obtained for editing only on a
 * write, and it is dropped once its last subentry is cleared. The nested tree classes convert
 * between stored basic objects and typed values: destinations, form streams, pages, or raw
 * dictionaries.
 */
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf;

internal sealed class PdfDocumentNames : PdfObject
{
    /// <summary>
    /// Each entry info records the key, the expected value type and the PDF version that introduced
    /// the entry; all of them are optional.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo DestsEntryInfo = new("Dests", PdfValueTypes.Dictionary, 88, PdfVersion.PDF_1_2, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo APEntryInfo = new("AP", PdfValueTypes.Dictionary, 88, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo JavaScriptEntryInfo = new("JavaScript", PdfValueTypes.Dictionary, 89, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo PagesEntryInfo = new("Pages", PdfValueTypes.Dictionary, 89, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo TemplatesEntryInfo = new("Templates", PdfValueTypes.Dictionary, 89, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo IDSEntryInfo = new("IDS", PdfValueTypes.Dictionary, 89, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo URLSEntryInfo = new("URLS", PdfValueTypes.Dictionary, 89, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo EmbeddedFilesEntryInfo = new("EmbeddedFiles", PdfValueTypes.Dictionary, 89, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo AlternatePresentationsEntryInfo = new("AlternatePresentations", PdfValueTypes.Dictionary, 89, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo RenditionsEntryInfo = new("Renditions", PdfValueTypes.Dictionary, 89, PdfVersion.PDF_1_5, PdfValueOptions.Optional);

    /// <summary>
    /// This is the owner's provider; it can return a null dictionary, so reads through it use
    /// null-conditional access.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IPdfDictionaryProvider dictionaryProvider;

    /// <summary>
    /// The tree fields are created lazily by the matching properties and never reset, so each tree
    /// and its provider last as long as this object.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDestinationTree destinations;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfFormTree appearances;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfPageTree pages;

    /// <summary>
    /// Templates reuses the page tree type because its values are page dictionaries, just like
    /// Pages.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfPageTree templates;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDictionaryTree javaScript;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDictionaryTree ids;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDictionaryTree urls;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDictionaryTree alternatePresentations;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDictionaryTree renditions;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfEmbeddedFileSpecificationTree embeddedFiles;

    internal override IPdfDictionaryProvider DictionaryProvider => this.dictionaryProvider;

    internal override PdfBasicCollection Source => this.dictionaryProvider.Dictionary;

    internal override PdfDictionary Dictionary => this.dictionaryProvider.Dictionary;

    internal PdfDocumentNames(IPdfDictionaryProvider dictionaryProvider)
    {
        this.dictionaryProvider = dictionaryProvider;
        // The provider's current dictionary is attached at construction, and it may be null when
        // the document has no names dictionary yet.
        this.AttachProviderDictionary(this.dictionaryProvider.Dictionary);
    }

    /// <summary>
    /// Destinations is created on first access with a provider bound to the Dests entry.
    /// </summary>
    public PdfTree<PdfString, PdfDestination> Destinations => this.destinations ?? (this.destinations = new PdfDestinationTree(new NamesEntryDictionaryProvider(this, DestsEntryInfo)));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTree<PdfString, PdfForm> Appearances => this.appearances ?? (this.appearances = new PdfFormTree(new NamesEntryDictionaryProvider(this, APEntryInfo)));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTree<PdfString, PdfDictionary> JavaScript => this.javaScript ?? (this.javaScript = new PdfDictionaryTree(new NamesEntryDictionaryProvider(this, JavaScriptEntryInfo)));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTree<PdfString, PdfPage> Pages => this.pages ?? (this.pages = new PdfPageTree(new NamesEntryDictionaryProvider(this, PagesEntryInfo)));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTree<PdfString, PdfPage> Templates => this.templates ?? (this.templates = new PdfPageTree(new NamesEntryDictionaryProvider(this, TemplatesEntryInfo)));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTree<PdfString, PdfDictionary> Ids => this.ids ?? (this.ids = new PdfDictionaryTree(new NamesEntryDictionaryProvider(this, IDSEntryInfo)));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTree<PdfString, PdfDictionary> Urls => this.urls ?? (this.urls = new PdfDictionaryTree(new NamesEntryDictionaryProvider(this, URLSEntryInfo)));

    /// <summary>
    /// EmbeddedFiles uses its own tree type rather than one of the nested converters below.
    /// </summary>
    public PdfEmbeddedFileSpecificationTree EmbeddedFiles => this.embeddedFiles ?? (this.embeddedFiles = new PdfEmbeddedFileSpecificationTree(new NamesEntryDictionaryProvider(this, EmbeddedFilesEntryInfo)));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTree<PdfString, PdfDictionary> AlternatePresentations => this.alternatePresentations ?? (this.alternatePresentations = new PdfDictionaryTree(new NamesEntryDictionaryProvider(this, AlternatePresentationsEntryInfo)));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTree<PdfString, PdfDictionary> Renditions => this.renditions ?? (this.renditions = new PdfDictionaryTree(new NamesEntryDictionaryProvider(this, RenditionsEntryInfo)));

    /// <summary>
    /// Bridges one names subentry to a tree, turning its reads and writes into operations on the
    /// owner's names dictionary.
    /// </summary>
    private sealed class NamesEntryDictionaryProvider : IPdfDictionaryProvider
    {
        private readonly PdfDocumentNames names;
        private readonly PdfDictionaryEntryInfo entryInfo;

        internal NamesEntryDictionaryProvider(PdfDocumentNames names, PdfDictionaryEntryInfo entryInfo)
        {
            this.names = names;
            this.entryInfo = entryInfo;
        }

        public PdfDictionary Dictionary
        {
            // This yields null when the names dictionary is missing or lacks the entry.
            get => (PdfDictionary) this.names.dictionaryProvider.Dictionary?[this.entryInfo];

            set
            {
                // For example, if the names dictionary holds only Dests, clearing destinations
                // removes Dests, leaves a count of 0, and then drops the names dictionary itself
                // through the owner's provider.
                if (value is null)
                {
                    var namesDictionary = this.names.dictionaryProvider.Dictionary;

                    // If undefined remove entry.
                    if (namesDictionary != null && namesDictionary.Remove(this.entryInfo.Key))
                        if (namesDictionary.Count == 0)
                            this.names.dictionaryProvider.Dictionary = null;
                }
                else
                {
                    // A write goes through GetProviderEditableDictionary, which supplies the names
                    // dictionary for editing before the subdictionary is stored.
                    this.names.GetProviderEditableDictionary()[this.entryInfo] = value.AsSettable(canClearAll: false);
                }
            }
        }

        /// <summary>
        /// Name subtrees are plain dictionaries, so a stream is never requested for them.
        /// </summary>
        public bool CreateStreamDictionary => false;
    }

    private sealed class PdfDestinationTree : PdfTree<PdfString, PdfDestination>
    {
        internal PdfDestinationTree(IPdfDictionaryProvider dictionaryProvider) : base(dictionaryProvider)
        { }

        /// <summary>
        /// FromArrayOrDictionary accepts either stored form, but ConvertBackValue writes back only
        /// the destination's array.
        /// </summary>
        private protected override PdfDestination ConvertValue(PdfBasicObject value) => PdfDestination.FromArrayOrDictionary(value);

        private protected override PdfBasicObject ConvertBackValue(PdfDestination value) => value.array;
    }

    private sealed class PdfFormTree : PdfTree<PdfString, PdfForm>
    {
        internal PdfFormTree(IPdfDictionaryProvider dictionaryProvider) : base(dictionaryProvider)
        { }

        /// <summary>
        /// AP values are streams, and the form wrapper is attached to the stream's dictionary;
        /// converting back returns that dictionary's stream, so the stored value stays a stream.
        /// </summary>
        private protected override PdfForm ConvertValue(PdfBasicObject value) => ((PdfStream) value).Dictionary.GetOrCreateAttachedObject<PdfForm>();

        private protected override PdfBasicObject ConvertBackValue(PdfForm value) => value.Dictionary.Stream;
    }

    private sealed class PdfPageTree : PdfTree<PdfString, PdfPage>
    {
        internal PdfPageTree(IPdfDictionaryProvider dictionaryProvider) : base(dictionaryProvider)
        { }

        /// <summary>
        /// A page value is the page dictionary itself, and converting back returns Dictionary.
        /// </summary>
        private protected override PdfPage ConvertValue(PdfBasicObject value) => ((PdfDictionary) value).GetOrCreateAttachedObject<PdfPage>();
        
        private protected override PdfBasicObject ConvertBackValue(PdfPage value) => value.Dictionary;
    }

    private sealed class PdfDictionaryTree : PdfTree<PdfString, PdfDictionary>
    {
        internal PdfDictionaryTree(IPdfDictionaryProvider dictionaryProvider) : base(dictionaryProvider)
        { }
        
        /// <summary>
        /// Values are stored and returned as they are, without any conversion.
        /// </summary>
        private protected override PdfDictionary ConvertValue(PdfBasicObject value) => (PdfDictionary) value;

        private protected override PdfBasicObject ConvertBackValue(PdfDictionary value) => value;
    }
}
