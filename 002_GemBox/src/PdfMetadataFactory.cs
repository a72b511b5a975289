/*
 * Exposes a PDF dictionary through CollectionStorage in two ways. ObjectWrapper reads and writes
 * the entry named by a PdfEntryDescriptor inside a PdfObject's dictionary. DictionaryWrapper holds
 * one fixed dictionary that cannot be replaced. The two Create overloads choose between them.
 */
using System;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal abstract class PdfMetadataFactory : CollectionStorage {
    private readonly PdfEntryDescriptor descriptor;
    protected PdfMetadataFactory(PdfEntryDescriptor descriptor) {
        this.descriptor = descriptor;
    }
    /// <summary>
    /// Creates a new instance of <see cref="CollectionStorage"/>.
    /// </summary>
    public static CollectionStorage Create(PdfObject pdfObject, PdfEntryDescriptor descriptor)=> new ObjectWrapper(pdfObject, descriptor);
    /// <summary>
    /// Creates a new instance of <see cref="CollectionStorage"/>.
    /// </summary>
    public static CollectionStorage Create(PdfDictionary dictionary) => new DictionaryWrapper(dictionary);
    protected abstract PdfObject GetPdfObject();
    /// <summary>
    /// Can be null when the object has no dictionary yet; GetOrCreateDictionary then falls back to
    /// CreateOwnedDictionary.
    /// </summary>
    protected virtual PdfDictionary GetRawDictionary() {
        return GetPdfObject().GetDictionary();
    }
    protected virtual PdfDictionary GetOrCreateDictionary() {
        return GetRawDictionary() ?? GetPdfObject().CreateOwnedDictionary();
    }
    protected virtual PdfBasicContainer? GetContainer(PdfDictionary? dictionary) {
        return dictionary?.GetContainer();
    }

    public PdfDictionary? Dictionary {
        get {
            // A stream entry yields the stream's own dictionary; any other entry is cast directly,
            // so a missing entry or missing dictionary gives null.
            PdfBasicObject? entry = GetRawDictionary()?.GetEntry(descriptor);
            if (entry == null || entry.ObjectType != PdfBasicObjectType.Stream)
                return (PdfDictionary?) entry;
            return ((PdfStream)entry).Dictionary;
        }
        set {
            // Assigning null where no dictionary exists returns early, so clearing the entry never
            // creates an empty dictionary.
            if (value == null && GetRawDictionary() == null)
                return;
            // GetContainer of a null value is null, so a null assignment stores null under the
            // descriptor's entry.
            GetOrCreateDictionary().SetEntry(descriptor, GetContainer(value));
        }
    }

    public bool IsStream {
        get {
            // True only when descriptor.azxy() includes the Stream type.
            if (PdfObjectExtensions3.HasType(descriptor.azxy(), PdfBasicObjectType.Stream))
                return true;
            return false;
        }
    }

    private sealed class ObjectWrapper : PdfMetadataFactory {
        private readonly PdfObject pdfObject;
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectWrapper"/> class.
        /// </summary>
        public ObjectWrapper(PdfObject pdfObject, PdfEntryDescriptor descriptor) : base(descriptor) {
            this.pdfObject = pdfObject;
        }
        protected override PdfObject GetPdfObject() {
            return pdfObject;
        }
    }

    /// <summary>
    /// Derives from CollectionStorage directly, so it uses none of the descriptor lookup above, and
    /// setting Dictionary throws NotSupportedException.
    /// </summary>
    private sealed class DictionaryWrapper : CollectionStorage {
        private readonly PdfDictionary dictionary;
        public PdfDictionary? Dictionary {
            get {
                return dictionary;
            }
            set {
                throw new NotSupportedException();
            }
        }
        public bool IsStream {
            get {
                return dictionary.IsStream();
            }
        }
        public DictionaryWrapper(PdfDictionary dictionary) {
            this.dictionary = dictionary;
        }
    }
}
