/*
 * Wraps a PDF file specification dictionary and exposes its entries as properties: file name, URL
 * flag, volatile flag, embedded file, related files, description, portfolio data, thumbnail,
 * associated-file relationship and encrypted payload. Every property reads or writes the wrapped
 * dictionary directly, so the wrapper keeps no copy of entry values. The factory methods create an
 * indirect dictionary, stamp its Type as Filespec through Initialize, then set Name and, where
 * needed, IsUrl and EmbeddedFile. Names are found by scanning UF, F and three platform keys in an
 * order chosen once per process. That same order governs how the EF and RF sub-dictionaries are
 * read and rewritten so each ends up holding its value under F.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
using GemBox.Pdf.Text;
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Pdf
{
    /// <summary>
    /// Holds no state besides the wrapped dictionary and two lazily created helper views, so two
    /// wrappers over one dictionary would see the same data.
    /// </summary>
    internal sealed class PdfFileSpecification : PdfObject
    {
        /// <summary>
        /// Name-valued entry that IsUrl compares against the interned URL name.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo FSEntryInfo = new PdfDictionaryEntryInfo("FS", PdfValueTypes.Name, 110, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
        /// <summary>
        /// Byte-string file name, used as a fallback when reading the name and as the only key
        /// SetNameEntry writes inside EF and RF sub-dictionaries.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo FEntryInfo = new PdfDictionaryEntryInfo("F", PdfValueTypes.String | PdfValueTypes.Array | PdfValueTypes.Stream, 110, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
        /// <summary>
        /// Unicode file name, first in every lookup order, and the only name key the Name getter
        /// decodes as text rather than as raw bytes.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo UFEntryInfo = new PdfDictionaryEntryInfo("UF", PdfValueTypes.String | PdfValueTypes.Array | PdfValueTypes.Stream, 110, PdfVersion.PDF_1_7, PdfValueOptions.Optional);
        /// <summary>
        /// The DOS, Mac and Unix name keys are only read here; the Name setter removes all three so
        /// a stale platform name can never win a lookup.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo DOSEntryInfo = new PdfDictionaryEntryInfo("DOS", PdfValueTypes.String | PdfValueTypes.Array | PdfValueTypes.Stream, 110, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo MacEntryInfo = new PdfDictionaryEntryInfo("Mac", PdfValueTypes.String | PdfValueTypes.Array | PdfValueTypes.Stream, 110, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo UnixEntryInfo = new PdfDictionaryEntryInfo("Unix", PdfValueTypes.String | PdfValueTypes.Array | PdfValueTypes.Stream, 110, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo IDEntryInfo = new PdfDictionaryEntryInfo("ID", PdfValueTypes.Array, 111, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo VEntryInfo = new PdfDictionaryEntryInfo("V", PdfValueTypes.Boolean, 111, PdfVersion.PDF_1_2, PdfValueOptions.Optional);
        /// <summary>
        /// Sub-dictionary whose name-keyed entry is the embedded file stream.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo EFEntryInfo = new PdfDictionaryEntryInfo("EF", PdfValueTypes.Dictionary, 111, PdfVersion.PDF_1_3, PdfValueOptions.Optional);
        /// <summary>
        /// Sub-dictionary whose name-keyed entry is the flat array of related-file pairs.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo RFEntryInfo = new PdfDictionaryEntryInfo("RF", PdfValueTypes.Dictionary, 111, PdfVersion.PDF_1_3, PdfValueOptions.Optional);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo DescEntryInfo = new PdfDictionaryEntryInfo("Desc", PdfValueTypes.String, 111, PdfVersion.PDF_1_6, PdfValueOptions.Optional);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo ThumbEntryInfo = new PdfDictionaryEntryInfo("Thumb", PdfValueTypes.Stream, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo AFRelationshipEntryInfo = new PdfDictionaryEntryInfo("AFRelationship", PdfValueTypes.Name, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo EPEntryInfo = new PdfDictionaryEntryInfo("EP", PdfValueTypes.Dictionary, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfName URLName = PdfName.Intern("URL");

        /// <summary>
        /// Built once during type initialization; its order decides which name key wins in
        /// GetNameEntry and which keys SetNameEntry clears.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo[] nameEntryInfos = CreateNameEntryInfos();
        /// <summary>
        /// Registers a factory so the collection layer can build this wrapper from a bare
        /// dictionary.
        /// </summary>
        static PdfFileSpecification()
        {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary<PdfFileSpecification>(dictionary => new PdfFileSpecification(dictionary)));
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly PdfDictionary dictionary;
        /// <summary>
        /// Setting AttachedObject links the dictionary back to this wrapper, which is how
        /// GetOrCreateAttachedObject and the Document lookup find it later.
        /// </summary>
        private PdfFileSpecification(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
            dictionary.AttachedObject = this;
        }

        /// <summary>
        /// Initialize must run before Name is set so the Type entry exists; a null or empty name
        /// throws from the Name setter.
        /// </summary>
        internal static PdfFileSpecification Create(string name)
        {
            var fileSpecification = new PdfFileSpecification(PdfDictionary.CreateIndirect());
            fileSpecification.Initialize();

            fileSpecification.Name = name;
            return fileSpecification;
        }

        internal static PdfFileSpecification CreateUrl(string url)
        {
            var fileSpecification = Create(url);
            fileSpecification.IsUrl = true;
            return fileSpecification;
        }

        /// <summary>
        /// Builds a specification for an embedded file and, when a name tree is given, also yields
        /// the key to store it under; key is null when embeddedFiles is null.
        /// </summary>
        internal static PdfFileSpecification CreateEmbedded(
            string filePath,
            PdfEmbeddedFileSpecificationTree? embeddedFiles,
            bool createUniqueEmbeddedFilesKey,
            int portfolioFolderId,
            out PdfString? key)
        {
            // Empty paths are rejected with ArgumentNullException, the same exception used for
            // null.
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException(nameof(filePath), "Argument cannot be null or empty.");

            PdfEmbeddedFile embeddedFile = PdfEmbeddedFile.Create(filePath, out var uri);
            string name;
            bool isUrl;
            // A local path such as /docs/report.pdf gives the name "report.pdf" and no URL flag; a
            // non-file URI keeps the whole string as the name and marks the specification as a
            // URL.
            if (uri.IsFile)
            {
                name = Path.GetFileName(filePath);
                isUrl = false;
            }
            else
            {
                name = filePath;
                isUrl = true;
            }

            if (embeddedFiles != null)
            {
                // CreateUniqueKey can alter the name to avoid a collision, so the returned name
                // replaces the original and is what the specification receives. Without the flag
                // the key is built from the unaltered name and folder id.
                if (createUniqueEmbeddedFilesKey)
                    name = embeddedFiles.CreateUniqueKey(name, isUrl, portfolioFolderId, out key);
                else
                    key = PdfEmbeddedFileSpecificationTree.CreateKey(name, portfolioFolderId);
            }
            else
            {
                key = null;
            }

            // Uses the possibly adjusted name, so the specification's name and the tree key are
            // derived from the same string.
            var fileSpecification = Create(name);
            if (isUrl)
                fileSpecification.IsUrl = true;
            fileSpecification.EmbeddedFile = embeddedFile;
            return fileSpecification;
        }

        /// <summary>
        /// Takes the name from FileInfo.Name, never sets the URL flag and produces no tree key.
        /// </summary>
        internal static PdfFileSpecification CreateEmbedded(FileInfo fileInfo)
        {
            PdfEmbeddedFile embeddedFile = PdfEmbeddedFile.Create(fileInfo);
            var fileSpecification = Create(fileInfo.Name);
            fileSpecification.EmbeddedFile = embeddedFile;
            return fileSpecification;
        }

        internal override PdfBasicCollection Source => dictionary;

        internal override PdfDictionary Dictionary => dictionary;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PdfDocument? Document => (PdfDocument?)dictionary.Root?.AttachedObject;

        internal override PdfObjectType Type
        {
            get => this.GetTypeValue(false, PdfObjectType.Filespec);
            set => this.SetTypeValue(value, false, PdfObjectType.Filespec);
        }

        internal override void Initialize()
        {
            // Called by Create before any other entry is written.
            Type = PdfObjectType.Filespec;
        }

        public bool IsUrl
        {
            // True only when FS holds exactly the URL name; setting false removes FS instead of
            // writing another value.
            get => URLName.Equals(dictionary[FSEntryInfo]);
            set => dictionary[FSEntryInfo] = value ? URLName : null;
        }

        public string? Name
        {
            get
            {
                // Reads the first present name key in lookup order; a UF value is converted as
                // text, any other key as bytes, so non-Unicode names keep their raw byte values.
                var name = (PdfString?)GetNameEntry(dictionary, out var nameEntryInfo);
                if (name != null)
                    return ReferenceEquals(nameEntryInfo, UFEntryInfo) ? name.ToString() : name.ToString(PdfEncoding.Byte);

                return null;
            }
            set
            {
                // Empty strings are rejected just like null, with ArgumentNullException.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException(nameof(value), "Argument cannot be null or empty.");

                // Writes the name twice, as UF text and as an ASCII literal under F, then deletes
                // the platform keys so later reads see only these two.
                dictionary[UFEntryInfo] = PdfString.Create(value);
                dictionary[FEntryInfo] = PdfString.Create(value, PdfEncoding.ASCII, PdfStringForm.Literal);
                dictionary.Remove(DOSEntryInfo.Key);
                dictionary.Remove(MacEntryInfo.Key);
                dictionary.Remove(UnixEntryInfo.Key);

                // Normalizes EF without changing its value: if the value is found under a key
                // other than F, or EF holds more than one entry, the value is rewritten to sit
                // under F alone. For example EF with UF and F both set is found under UF, has two
                // entries, and is rewritten to F only.
                var embeddedFiles = (PdfDictionary?)dictionary[EFEntryInfo];
                var name = GetNameEntry(embeddedFiles, out var nameEntryInfo);
                if (name != null && (!ReferenceEquals(nameEntryInfo, FEntryInfo) || embeddedFiles!.Count != 1))
                    SetNameEntry(EFEntryInfo, (PdfBasicContainer)name);

                // Applies the same normalization to the RF sub-dictionary.
                var relatedFiles = (PdfDictionary?)dictionary[RFEntryInfo];
                name = GetNameEntry(relatedFiles, out nameEntryInfo);
                if (name != null && (!ReferenceEquals(nameEntryInfo, FEntryInfo) || relatedFiles!.Count != 1))
                    SetNameEntry(RFEntryInfo, (PdfBasicContainer)name);
            }
        }

        public bool IsVolatile
        {
            // Only the true value counts; setting false removes V rather than storing false.
            get => dictionary[VEntryInfo] == PdfBoolean.True;
            set => dictionary[VEntryInfo] = value ? PdfBoolean.True : null;
        }

        public PdfEmbeddedFile? EmbeddedFile
        {
            // Takes the first name-keyed entry in EF, casts it to a stream and returns the
            // embedded file attached to that stream's dictionary.
            get => ((PdfStream?)GetNameEntry((PdfDictionary?)dictionary[EFEntryInfo], out _))?.Dictionary.GetOrCreateAttachedObject<PdfEmbeddedFile>();
            private set
            {
                // Stores the stream under F of EF, normalizes RF, then ensures the Type is
                // Filespec and the dictionary is indirect.
                if (value != null)
                {
                    SetNameEntry(EFEntryInfo, value.Dictionary.Stream);

                    var relatedFiles = (PdfDictionary?)dictionary[RFEntryInfo];
                    var name = GetNameEntry(relatedFiles, out var nameEntryInfo);
                    if (name != null && (!ReferenceEquals(nameEntryInfo, FEntryInfo) || relatedFiles!.Count != 1))
                        SetNameEntry(RFEntryInfo, (PdfBasicContainer)name);

                    SetTypeAndMakeIndirectIfNeeded();
                }
                else
                {
                    // Clearing the embedded file also removes RF, because related files are only
                    // accepted alongside an embedded file.
                    dictionary.Remove(EFEntryInfo.Key);
                    dictionary.Remove(RFEntryInfo.Key);
                }
            }
        }

        /// <summary>
        /// Replaces any current embedded file with a new empty one and returns it; the
        /// specification's name is left unchanged.
        /// </summary>
        public PdfEmbeddedFile SetEmbeddedFile()
        {
            var embeddedFile = PdfEmbeddedFile.Create();
            EmbeddedFile = embeddedFile;
            return embeddedFile;
        }

        /// <summary>
        /// The URI produced by PdfEmbeddedFile.Create is ignored here, so the name and URL flag
        /// stay as they were.
        /// </summary>
        public PdfEmbeddedFile SetEmbeddedFile(string filePath)
        {
            var embeddedFile = PdfEmbeddedFile.Create(filePath, out _);
            EmbeddedFile = embeddedFile;
            return embeddedFile;
        }

        /// <summary>
        /// Created on first access and reused; it holds no items of its own.
        /// </summary>
        public PdfCollection<KeyValuePair<PdfString, PdfEmbeddedFile?>> RelatedFiles => relatedFiles ?? (relatedFiles = new RelatedFilesCollection(this));

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        RelatedFilesCollection? relatedFiles;
        /// <summary>
        /// Presents the RF array as key/file pairs laid out flat as key0, file0, key1, file1, so
        /// pair i lives at array positions 2i and 2i+1.
        /// </summary>
        sealed class RelatedFilesCollection : PdfCollection<KeyValuePair<PdfString, PdfEmbeddedFile?>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            readonly PdfFileSpecification fileSpecification;
            internal RelatedFilesCollection(PdfFileSpecification fileSpecification) : base(null!)
            {
                this.fileSpecification = fileSpecification;
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private PdfArray? Array
            {
                get
                {
                    return (PdfArray?)GetNameEntry((PdfDictionary?)fileSpecification.dictionary[RFEntryInfo], out _);
                }
            }

            /// <summary>
            /// When absent, creates an array of capacity 2 and stores it under F of a fresh RF
            /// sub-dictionary.
            /// </summary>
            private PdfArray GetOrCreateArray()
            {
                var array = Array;
                if (array == null)
                {
                    fileSpecification.SetNameEntry(RFEntryInfo, array = PdfArray.Create(2));
                }
                return array;
            }

            internal override PdfBasicCollection? Source => Array;

            /// <summary>
            /// Item access goes through GetItem, SetItem, InsertItem and RemoveItem below; the
            /// dictionary and array providers throw NotSupportedException.
            /// </summary>
            internal override PdfArray? Items => Array;

            internal override IPdfDictionaryProvider DictionaryProvider => throw new NotSupportedException();

            internal override IPdfArrayProvider ArrayProvider => throw new NotSupportedException();

            /// <summary>
            /// Reports 0 when there is no RF array.
            /// </summary>
            private protected override int ItemsVersion => Array?.Version ?? 0;

            private protected override int ItemCount => CountCore;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private int CountCore
            {
                get
                {
                    var array = Array;
                    return array != null ? array.Count / 2 : 0;
                }
            }

            /// <summary>
            /// Conversion is unsupported because each item spans two array elements; the
            /// index-based overrides below do the pairing instead.
            /// </summary>
            private protected override KeyValuePair<PdfString, PdfEmbeddedFile?> ConvertItem(PdfBasicObject? value)
            {
                throw new NotSupportedException();
            }

            private protected override PdfBasicObject ConvertBackItem(KeyValuePair<PdfString, PdfEmbeddedFile?> item)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Index 1 reads elements 2 and 3; the second element must be an indirect reference to
            /// a stream, whose dictionary supplies the embedded file.
            /// </summary>
            private protected override KeyValuePair<PdfString, PdfEmbeddedFile?> GetItem(int index)
            {
                if (index < 0 || index >= CountCore)
                    throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, CountCore - 1));

                var array = Array!;
                index *= 2;

                return new KeyValuePair<PdfString, PdfEmbeddedFile?>((PdfString)array[index]!.Direct, ((PdfStream)((PdfIndirectObject)array[index + 1]!).Value!).Dictionary.GetOrCreateAttachedObject<PdfEmbeddedFile>());
            }

            /// <summary>
            /// Both the key and the file are required.
            /// </summary>
            private protected override void SetItem(int index, KeyValuePair<PdfString, PdfEmbeddedFile?> item)
            {
                if (item.Key == null || item.Value == null)
                    throw new ArgumentNullException(nameof(item));

                if (index < 0 || index >= CountCore)
                    throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, CountCore - 1));

                var array = Array!;
                index *= 2;

                array[index] = item.Key;
                // Stores the reference that owns the stream, not the stream itself, which matches
                // the shape GetItem expects.
                array[index + 1] = item.Value.Dictionary.Stream.IndirectParent;
            }

            /// <summary>
            /// index may equal the count to append; both the key and the file are required.
            /// </summary>
            private protected override void InsertItem(int index, KeyValuePair<PdfString, PdfEmbeddedFile?> item)
            {
                if (item.Key == null || item.Value == null)
                    throw new ArgumentNullException(nameof(item));

                int count = CountCore;
                if (index < 0 || index > count)
                    throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, CountCore));

                // The first pair can be added only when the specification already has an embedded
                // file.
                if (count == 0 && fileSpecification.EmbeddedFile == null)
                    throw new InvalidOperationException($"{nameof(PdfFileSpecification)}.{nameof(PdfFileSpecification.EmbeddedFile)} property is null.");

                var array = GetOrCreateArray();
                index *= 2;

                array.Insert(index, item.Key);
                array.Insert(index + 1, item.Value.Dictionary.Stream.IndirectParent);
            }

            /// <summary>
            /// Removes the file element before the key so the key's position stays valid; index 1
            /// removes element 3 and then element 2.
            /// </summary>
            private protected override void RemoveItem(int index)
            {
                if (index < 0 || index >= CountCore)
                    throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange(0, CountCore - 1));

                var array = Array!;
                index *= 2;

                array.RemoveAt(index + 1);
                array.RemoveAt(index);

                // Once the last pair is gone, the whole RF entry is dropped rather than leaving an
                // empty array.
                if (array.Count == 0)
                    fileSpecification.dictionary.Remove(RFEntryInfo.Key);
            }

            private protected override void ClearItems()
            {
                // Removes RF entirely, which also drops any other entries it held.
                fileSpecification.dictionary.Remove(RFEntryInfo.Key);
            }

            /// <summary>
            /// Linear scan comparing keys with Equals and files with ==; returns -1 when no pair
            /// matches.
            /// </summary>
            private protected override int IndexOfItem(KeyValuePair<PdfString, PdfEmbeddedFile?> item)
            {
                base.IndexOfItem(item);

                for (int i = 0, count = CountCore; i < count; i++)
                {
                    var node = GetItem(i);
                    if (node.Key.Equals(item.Key) && node.Value == item.Value)
                        return i;
                }

                return -1;
            }
        }

        /// <summary>
        /// Creates a new empty embedded file under the given key and appends it; this fails through
        /// InsertItem when the list is empty and there is no embedded file.
        /// </summary>
        public PdfEmbeddedFile AddRelatedFile(PdfString key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var item = PdfEmbeddedFile.Create();
            RelatedFiles.Add(new KeyValuePair<PdfString, PdfEmbeddedFile?>(key, item));
            return item;
        }

        public string? Description
        {
            // Reads the string form of Desc; the setter stores whatever PdfString.CreateOrNull
            // returns for the given value.
            get => dictionary[DescEntryInfo]?.ToString();
            set => dictionary[DescEntryInfo] = PdfString.CreateOrNull(value);
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        GemBox.Pdf.Portfolios.PdfPortfolioFieldValueDictionary? portfolioFieldValues;
        /// <summary>
        /// Created on first access and bound to the same dictionary, so field values live as
        /// entries of this specification.
        /// </summary>
        public GemBox.Pdf.Portfolios.PdfPortfolioFieldValueDictionary PortfolioFieldValues => portfolioFieldValues ?? (portfolioFieldValues = new GemBox.Pdf.Portfolios.PdfPortfolioFieldValueDictionary(dictionary));

        public GemBox.Pdf.Portfolios.PdfPortfolioFolder? PortfolioFolder
        {
            get
            {
                // Resolves the folder through the document's portfolio and the embedded-files key
                // for this specification, which encodes the folder id; returns null without a
                // document or portfolio, or when the specification is not in the tree.
                var document = Document;
                var portfolio = document != null ? document.Portfolio : null;
                if (portfolio == null)
                    return null;

                if (!document!.EmbeddedFiles.TryGetKey(this, out var key))
                    return null;

                var folder = portfolio.RootFolder.GetFolderFromId(PdfEmbeddedFileSpecificationTree.GetPortfolioFolderIdFromKey(key));
                // Files in the root folder report no folder, the same as files with no folder.
                if (folder == null || folder.IsRootFolder)
                    return null;

                return folder;
            }
        }

        public PdfImage? Thumbnail
        {
            // Wraps the Thumb stream as an image; assigning null removes the entry.
            get => ((PdfStream?)dictionary[ThumbEntryInfo])?.Dictionary.GetOrCreateAttachedObject<PdfImage>();
            set => dictionary[ThumbEntryInfo] = value?.Dictionary.Stream;
        }

        public PdfAssociatedFileRelationshipType AssociatedRelationshipType
        {
            // A missing or unrecognized name reads as Unspecified, and setting Unspecified removes
            // the entry.
            get => PdfEnum.GetEnum<PdfAssociatedFileRelationshipType>(dictionary.GetValue<PdfName>(AFRelationshipEntryInfo)) ?? PdfAssociatedFileRelationshipType.Unspecified;
            set => dictionary[AFRelationshipEntryInfo] = value != PdfAssociatedFileRelationshipType.Unspecified ? PdfEnum.GetName(value) : null;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool HasAssociatedRelationship => dictionary.ContainsKey(AFRelationshipEntryInfo.Key);

        /// <summary>
        /// Writes the name directly, without the property setter's special case that removes the
        /// entry for Unspecified.
        /// </summary>
        internal void SetAssociatedRelationshipType(PdfAssociatedFileRelationshipType value)
        {
            dictionary[AFRelationshipEntryInfo] = PdfEnum.GetName(value);
        }

        public PdfEncryptedPayload? EncryptedPayload
        {
            get => ((PdfDictionary?)dictionary[EPEntryInfo])?.GetOrCreateAttachedObject<PdfEncryptedPayload>();
            // Stores the payload dictionary through AsSettable; null removes the EP entry.
            private set => dictionary[EPEntryInfo] = value != null ? value.Dictionary.AsSettable(true) : null;
        }

        /// <summary>
        /// Replaces any existing payload with a new one built for the given filter name and returns
        /// it.
        /// </summary>
        public PdfEncryptedPayload SetEncryptedPayload(string? cryptographicFilterName)
        {
            var encryptedPayload = PdfEncryptedPayload.Create(cryptographicFilterName);
            EncryptedPayload = encryptedPayload;
            return encryptedPayload;
        }

        /// <summary>
        /// Falls back to the base text when no name key is present.
        /// </summary>
        public override string? ToString() => Name ?? base.ToString();

        /// <summary>
        /// A file reference may be a full specification dictionary or a plain value; dictionaries
        /// yield the wrapper's Name and anything else its ToString result, with null for null.
        /// </summary>
        internal static string? GetFileSpecificationString(PdfBasicObject? value)
        {
            return value?.ObjectType == PdfBasicObjectType.Dictionary
                ? ((PdfDictionary)value).GetOrCreateAttachedObject<PdfFileSpecification>().Name
                : value?.ToString();
        }

        /// <summary>
        /// Returns the first non-null value in lookup order together with the key it came from;
        /// both are null when dict is null or has no name key.
        /// </summary>
        private static PdfBasicObject? GetNameEntry(PdfDictionary? dict, out PdfDictionaryEntryInfo? nameEntryInfo)
        {
            if (dict == null)
            {
                nameEntryInfo = null;
                return null;
            }

            var nameEntryInfos = PdfFileSpecification.nameEntryInfos;
            for (int i = 0; i < nameEntryInfos.Length; i++)
            {
                nameEntryInfo = nameEntryInfos[i];
                var value = dict[nameEntryInfo];
                if (value != null)
                    return value;
            }

            nameEntryInfo = null;
            return null;
        }

        /// <summary>
        /// Puts value under F of the given sub-dictionary, clearing the other name keys from an
        /// existing direct one.
        /// </summary>
        private void SetNameEntry(PdfDictionaryEntryInfo entryInfo, PdfBasicContainer? value)
        {
            if (value == null)
                dictionary.Remove(entryInfo.Key);

            var dict = (PdfDictionary?)dictionary[entryInfo];
            // A missing sub-dictionary, or one that is the value of an indirect object, is left
            // untouched and replaced by a new direct dictionary of capacity 1.
            if (dict == null || dict.IsValueOfIndirect)
            {
                dictionary[entryInfo] = dict = PdfDictionary.Create(1);
            }
            else
            {
                var nameEntryInfos = PdfFileSpecification.nameEntryInfos;
                for (int i = 0; i < nameEntryInfos.Length; i++)
                    dict.Remove(nameEntryInfos[i].Key);
            }

            // The value goes through AsSettable before it is stored under F.
            dict[FEntryInfo] = value!.AsSettable(true);
        }

        /// <summary>
        /// Ensures the Type is Filespec, then makes the dictionary indirect through its parent when
        /// it has one, or by wrapping it in a new indirect object.
        /// </summary>
        private void SetTypeAndMakeIndirectIfNeeded()
        {
            if (Type != PdfObjectType.Filespec)
                Type = PdfObjectType.Filespec;

            if (!dictionary.IsValueOfIndirect)
            {
                var parent = (PdfBasicCollection?)dictionary.Parent;
                if (parent != null)
                    parent.MakeIndirect(dictionary);
                else
                    PdfIndirectObject.Create(dictionary);
            }
        }

        /// <summary>
        /// UF and F always come first; only the order of the three platform keys depends on the
        /// detected host, so the native key is tried before the others.
        /// </summary>
        private static PdfDictionaryEntryInfo[] CreateNameEntryInfos()
        {
            // Uses the windir variable when set, otherwise C:\WINDOWS, and treats the presence of
            // a Fonts folder there as Windows.
            var windowsDir = Environment.GetEnvironmentVariable("windir");
            var windowsFontsPath = Path.Combine(windowsDir ?? @"C:\WINDOWS", "Fonts");
            if (Directory.Exists(windowsFontsPath))
            {
                return new PdfDictionaryEntryInfo[]
                {
                    UFEntryInfo,
                    FEntryInfo,
                    DOSEntryInfo,
                    MacEntryInfo,
                    UnixEntryInfo,
                };
            }

            // The file is read only after it is found to exist, and the check for "Linux" ignores
            // case.
            if (File.Exists("/proc/sys/kernel/ostype") && File.ReadAllText("/proc/sys/kernel/ostype").StartsWith("Linux", StringComparison.OrdinalIgnoreCase))
            {
                return new PdfDictionaryEntryInfo[]
                {
                    UFEntryInfo,
                    FEntryInfo,
                    UnixEntryInfo,
                    DOSEntryInfo,
                    MacEntryInfo,
                };
            }

            // The presence of this system file is taken as macOS, putting Mac before DOS and Unix.
            if (File.Exists("/System/Library/CoreServices/SystemVersion.plist"))
            {
                return new PdfDictionaryEntryInfo[]
                {
                    UFEntryInfo,
                    FEntryInfo,
                    MacEntryInfo,
                    DOSEntryInfo,
                    UnixEntryInfo,
                };
            }

            // When no host is recognized, the order is the same as on Windows.
            return new PdfDictionaryEntryInfo[]
            {
                UFEntryInfo,
                FEntryInfo,
                DOSEntryInfo,
                MacEntryInfo,
                UnixEntryInfo,
            };
        }
    }
}
