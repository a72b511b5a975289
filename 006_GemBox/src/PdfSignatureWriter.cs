/*
 * Builds a PDF from an object map and writes it to a stream, with optional extras: a signature
 * field, conformance catalog entries, document information and metadata, and encryption. Write
 * creates the document with update tracking suspended and sets its options. It then writes
 * metadata, adds one page per map entry and hands each page back to the map, together with the
 * shared session, to be filled. When a layout relationship is present, a signing source is placed
 * in the session as its renderer before any page is stored. A signature field is added only if no
 * output surface exists after storing. Encryption is applied last, then pending updates are
 * flushed and the document is saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Document;

/// <summary>
/// Holds no per-call state beyond the two injected collaborators, so each Write call builds a fresh
/// document from them.
/// </summary>
internal sealed class PdfSignatureWriter : DrawingWriter3 {
    /// <summary>
    /// Supplies the PDF version, conformance settings, the optional layout relationship and the
    /// three values handed to ApplyEncryption.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IDocumentProperties properties;
    /// <summary>
    /// Shared with objectMap.Store for every page, and carries the signature renderer and output
    /// surface between the steps of Write.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingSession session;
    public PdfSignatureWriter(IDocumentProperties properties, DrawingSession session) {
        this.properties = properties;
        this.session = session;
    }
    /// <summary>
    /// The using block disposes the document after Save, and also when any step throws part-way
    /// through.
    /// </summary>
    public void Write(IObjectMap objectMap, string name, System.IO.Stream stream) {
        using (PdfDocument2 document = new PdfDocument2()) {
            // Tracking stays suspended through all edits and is resumed just before saving, when
            // pending changes are applied together.
            document.GetUpdateTracker().SetSuspended(true);
            document.GetInfo().SetCreationDate(DateTimeOffset.Now);
            document.SetDocumentId(Guid.NewGuid());
            document.SetAppendMode(false);
            ConfigOptions options = document.GetOptions();
            options.SetObjectStreams(false);
            options.SetCrossReferenceStreams(false);
            options.SetLinearize(false);
            // A null version from properties falls back to PDF_1_4.
            options.SetVersion(properties.GetVersion().GetValueOrDefault(PdfVersion.PDF_1_4));
            ISignatureDetails details = objectMap.GetMetrics();
            // Leaves Language unset when details is null or its language is null or empty.
            if (!string.IsNullOrEmpty(details != null ? details.GetLanguage() : null)) {
                document.Language = details.GetLanguage();
            }
            DocumentSettings2 settings = properties.GetSettings();
            // Runs before the pages are added, so the info dictionary and metadata stream exist
            // before any page content is stored.
            WriteMetadata(details, document, settings);
            if (ConformanceHelper.IsPdfA(settings)) {
                AddOutputIntent(document);
            }
            if (ConformanceHelper.IsTagged(settings)) {
                AddStructureTree(document);
            }
            RelationshipInfo signature = properties.GetLayout();
            // The renderer is placed in the session here so it is already there when each page is
            // handed to Store below.
            if (signature != null) {
                session.SetRenderer(CreateSignatureSource(signature));
            }
            // Adds pages first and fills them in a second pass, so every page already exists when
            // Store is called. For example, a map reporting 3 pages gets 3 pages, indexed 0 to 2
            // in the order they were added.
            int pageCount = objectMap.GetPageCount();
            for (int index = 0; index < pageCount; index++) {
                PdfPage page = document.GetPages().Add();
                SizeD size = objectMap.GetEntry(index);
                // A default SizeD leaves the page at the document's default size.
                if (size != default(SizeD)) {
                    page.SetSize(size.GetWidth(), size.GetHeight());
                }
            }
            int pageIndex = 0;
            using (PageCollection.Enumerator enumerator = document.GetPages().GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PdfPage page = enumerator.Current;
                    // pageIndex follows enumeration order, which matches the order in which the
                    // pages were added above.
                    objectMap.Store(pageIndex, page, session);
                    pageIndex++;
                }
            }
            // If a Store call has already set an output surface, no extra field is created.
            // Otherwise a new signature field becomes the surface and its appearance is drawn from
            // the session renderer between BeginEdit and EndEdit.
            if (signature != null && session.GetOutputSurface() == null) {
                SignatureField field = document.GetForm().GetFields().AddSignature();
                session.SetOutputSurface(field);
                AppearanceStream appearance = field.GetAppearance();
                appearance.BeginEdit();
                field.CreateAppearance(session.GetRenderer());
                appearance.EndEdit();
            }
            // Full screen takes precedence over outlines. With null details, or with neither flag
            // set, the view mode is left unchanged.
            if (details != null && details.IsFullScreen()) {
                document.SetViewMode(DocumentViewMode.FullScreen);
            } else if (details != null && details.ShowsOutlines()) {
                document.SetViewMode(DocumentViewMode.UseOutlines);
            }
            // Runs after all content and metadata are written. It may throw
            // InvalidOperationException, and then nothing is saved.
            ApplyEncryption(properties.GetTitle(), properties.GetAuthor(), properties.GetCreationInfo(), document, settings);
            document.GetUpdateTracker().SetSuspended(false);
            document.GetUpdateTracker().ApplyPending();
            document.Save(stream);
        }
    }
    /// <summary>
    /// Maps the signer's format string to a sub-filter by comparing it with four resource strings.
    /// Any other value, including null, falls back to PKCS7, the same as the first match.
    /// </summary>
    private static StreamDataSource CreateSignatureSource(RelationshipInfo info) {
        IDigestSigner signer = info.GetPart();
        SignatureSubFilter subFilter;
        string format = signer.GetSignatureFormat();
        if (format == ResourceStrings.GetString(-1864894625)) {
            subFilter = SignatureSubFilter.PKCS7;
        } else if (format == ResourceStrings.GetString(-1864894547)) {
            subFilter = SignatureSubFilter.CAdES;
        } else if (format == ResourceStrings.GetString(-1864894540)) {
            subFilter = SignatureSubFilter.PKCS7_SHA1;
        } else if (format == ResourceStrings.GetString(-1864894599)) {
            subFilter = SignatureSubFilter.PKCS1;
        } else {
            subFilter = SignatureSubFilter.PKCS7;
        }
        // The signer's Sign method becomes the delegate that turns a stream into signature bytes.
        // EstimatedSignatureLength is passed along as the size to reserve.
        StreamDataSource source = new StreamDataSource(new Func<System.IO.Stream, byte[]>(signer.Sign), subFilter, signer.EstimatedSignatureLength);
        source.SetEmbedValidationInfo(false);
        // The signing time is the local clock at the moment the source is created, not when Sign
        // runs.
        source.SetSigningTime(DateTimeOffset.Now);
        // Copies the relationship's type, target, target mode, id and content type unchanged onto
        // the source.
        source.SetRelationshipType(info.GetRelationshipType());
        source.SetTarget(info.GetTarget());
        source.SetTargetMode(info.GetTargetMode());
        source.SetId(info.GetId());
        source.SetContentType(info.GetContentType());
        return source;
    }
    /// <summary>
    /// Returns with no change when both passwords are null or empty and permissions equal
    /// AllPermissions. Any other combination turns encryption on or throws.
    /// </summary>
    private static void ApplyEncryption(string userPassword, string ownerPassword, DocumentPermissions permissions, PdfDocument2 document, DocumentSettings2 settings) {
        if (string.IsNullOrEmpty(userPassword) && string.IsNullOrEmpty(ownerPassword) && permissions == PdfPermissionsHelper.AllPermissions) {
            return;
        }
        // Any non-default protection is rejected when the settings call for PDF/A.
        if (ConformanceHelper.IsPdfA(settings)) {
            throw new InvalidOperationException(ResourceStrings.GetString(-1864742822));
        }
        // Equal non-null passwords throw. For example, two empty strings combined with restricted
        // permissions get past the first check and then throw here. Two nulls with restricted
        // permissions pass and are set as they are.
        if (userPassword == ownerPassword && userPassword != null) {
            throw new InvalidOperationException(ResourceStrings.GetString(-1864742761));
        }
        EncryptionHandler encryption = document.GetOptions().GetEncryption();
        encryption.SetUserPassword(userPassword);
        encryption.SetOwnerPassword(ownerPassword);
        encryption.SetPermissions(permissions);
        // Makes sure a version is set before encrypting. PDF_1_4 is used only when none is
        // present.
        if (!document.GetOptions().GetVersion().HasValue) {
            document.GetOptions().SetVersion(PdfVersion.PDF_1_4);
        }
        // AES with 256-bit keys is used whatever the configured version is.
        encryption.SetEncryptionMethod(CipherSpec.AesBits256);
    }
    /// <summary>
    /// Builds a stream dictionary with an integer 3 and a six-entry array alternating 0 and 1. It
    /// fills the stream from an embedded manifest resource and adds a one-element array referencing
    /// a dictionary that points at that stream to the catalog.
    /// </summary>
    private static void AddOutputIntent(PdfDocument2 document) {
        PdfDictionary profile = DecodeContext2.GetCurrent().CreateStream();
        profile.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1865222337)), CachedNumber.FromInt32(3));
        PdfArray range = PdfArray.Create(6);
        range.Add(CachedNumber.Zero);
        range.Add(CachedNumber.One);
        range.Add(CachedNumber.Zero);
        range.Add(CachedNumber.One);
        range.Add(CachedNumber.Zero);
        range.Add(CachedNumber.One);
        profile.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864696717)), range);
        // GetManifestResourceStream returns null when no resource has that name, so reading
        // resource.Length would then throw.
        using (System.IO.Stream resource = typeof(PdfSignatureWriter).Assembly.GetManifestResourceStream(ResourceStrings.GetString(-1864741058))) {
            // The recorded length is the uncompressed resource size, taken before any data is
            // written.
            profile.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864710493)), CachedNumber.FromInt64(resource.Length));
            profile.GetRawStream().GetFilters().Add(FilterName.FlateDecode);
            // Writes decoded data, with FlateDecode already listed as the stream's filter; the
            // Compress call after the copy then encodes it.
            using (System.IO.Stream output = profile.GetRawStream().Open(FileAccessMode.Write, DataKind.Decoded, StreamOptions.Default)) {
                resource.CopyTo(output);
            }
            profile.StreamValue.Compress(default(int?));
        }
        PdfDictionary intent = PdfDictionary.Create(7);
        intent.Add(PdfDictionary.TypeKey.GetName(), Utf8Sequence.FromString(ResourceStrings.GetString(-1864741114)));
        intent.Add(PdfDictionary.NameKey.GetName(), Utf8Sequence.FromString(ResourceStrings.GetString(-1864741005)));
        intent.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864741021)), ByteSequence.Parse(ResourceStrings.GetString(-1865088746)));
        intent.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864741053)), ByteSequence.Parse(ResourceStrings.GetString(-1864740931)));
        intent.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864905397)), ByteSequence.Parse(ResourceStrings.GetString(-1864740958)));
        // This entry is present but holds an empty byte sequence.
        intent.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864740966)), ByteSequence.Empty);
        // The profile stream is referenced indirectly, so the dictionary points at the single
        // stream object filled above.
        intent.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864740873)), IndirectObject.Create((Operand)profile.GetRawStream()));
        PdfArray intents = PdfArray.Create(1);
        intents.Add(IndirectObject.Create(intent));
        document.GetCatalog().Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864740881)), IndirectObject.Create(intents));
    }
    /// <summary>
    /// Adds two indirect dictionaries to the catalog. The first is stored under the same
    /// resource-string name that it also uses as its own type value, and the second holds a single
    /// true flag.
    /// </summary>
    private static void AddStructureTree(PdfDocument2 document) {
        PdfDictionary structureRoot = PdfDictionary.Create(1);
        structureRoot.Add(PdfDictionary.TypeKey.GetName(), Utf8Sequence.FromString(ResourceStrings.GetString(-1864740901)));
        document.GetCatalog().Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864740901)), IndirectObject.Create(structureRoot));
        PdfDictionary markInfo = PdfDictionary.Create(1);
        markInfo.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864741322)), BoolFlag.GetTrue());
        document.GetCatalog().Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864741319)), IndirectObject.Create(markInfo));
    }
    /// <summary>
    /// Does nothing when details is null, so in that case no custom or built-in entries are written
    /// and no metadata stream is created. Otherwise it writes document information entries and
    /// builds a text metadata stream from XML-escaped fragments.
    /// </summary>
    private static void WriteMetadata(ISignatureDetails details, PdfDocument2 document, DocumentSettings2 settings) {
        if (details == null) {
            return;
        }
        PdfKeyEntry info = document.GetInfo();
        info.SetCreator(details.GetCreator());
        info.SetProducer(details.GetProducer());
        PdfDictionary infoDictionary = AnnotationExtensions.CreateDictionary(info);
        // Custom values keep their type only for bool, int, double and DateTime. Anything else,
        // such as a long 5, becomes the invariant string "5", and null becomes an empty string
        // through Convert.ToString.
        foreach (KeyValuePair<string, object> property in details.CustomProperties) {
            Utf8Sequence key = Utf8Sequence.FromString(property.Key);
            object value = property.Value;
            if (value is bool flag) {
                infoDictionary[key] = BoolFlag.FromBool(flag);
            } else if (value is int integer) {
                infoDictionary[key] = CachedNumber.FromInt32(integer);
            } else if (value is double number) {
                infoDictionary[key] = NumericObject.Create(number);
            } else if (value is DateTime date) {
                infoDictionary[key] = ByteSequence.FromDateTimeOffset(date);
            } else {
                infoDictionary[key] = ByteSequence.ParseWithEncoding(Convert.ToString(value, CultureInfo.InvariantCulture), (EncodingKind2)ByteReaderFactory.GetDefaultEncoding(), StringEncodingKind.Literal);
            }
        }
        string producer = null;
        string keywords = null;
        string subject = null;
        string title = null;
        string author = null;
        string description = null;
        string creatorTool = null;
        string createDate = null;
        string modifyDate = null;
        string metadataDate = null;
        string hyperlinkBase = null;
        // Starts from the details creator, which a matching built-in property may replace below
        // for use in the extended branch.
        string creator = details.GetCreator();
        foreach (KeyValuePair<string, string> property in details.BuiltInProperties) {
            Utf8Sequence key = null;
            Operand value = null;
            string name = property.Key;
            // Each recognized name chooses a standard key and fills a fragment for the metadata
            // text. Unrecognized names keep key and value null, so the entry is stored under its
            // own name as a literal string.
            if (name == ResourceStrings.GetString(-1865338415)) {
                key = PdfKeyEntry.KeywordsKey.GetName();
                keywords = string.Concat(ResourceStrings.GetString(-1864741334), EscapeXml(property.Value), ResourceStrings.GetString(-1864741371));
                // Splits the value on commas and trims each part. For example, "a, b" yields two
                // items, "a" and "b", each escaped and wrapped.
                subject = string.Concat(ResourceStrings.GetString(-1864741249), string.Join(string.Empty, Array.ConvertAll<string, string>(property.Value.Split(new char[]{','}), EscapeHelper.cachedTrimConverter ?? (EscapeHelper.cachedTrimConverter = new Converter<string, string>(EscapeHelper.Instance.FormatTrimmedValue)))), ResourceStrings.GetString(-1864741293));
            } else if (name == ResourceStrings.GetString(-1865338430) || name == ResourceStrings.GetString(-1865338858)) {
                DateTime date;
                // Parses with one fixed format and treats the result as UTC. If parsing fails, key
                // and value stay null, and the raw string is stored under the property's own name
                // with no date fragments.
                if (DateTime.TryParseExact(property.Value, ResourceStrings.GetString(-1865338715), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date)) {
                    if (name == ResourceStrings.GetString(-1865338430)) {
                        key = PdfKeyEntry.CreationDateKey.GetName();
                        createDate = string.Concat(ResourceStrings.GetString(-1864741195), date.ToString(ResourceStrings.GetString(-1864741202), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864741246));
                        // Both date properties overwrite metadataDate, so it takes whichever of
                        // the two is enumerated last.
                        metadataDate = string.Concat(ResourceStrings.GetString(-1864741126), date.ToString(ResourceStrings.GetString(-1864741202), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864741167));
                    } else {
                        key = PdfKeyEntry.ModificationDateKey.GetName();
                        modifyDate = string.Concat(ResourceStrings.GetString(-1864741577), date.ToString(ResourceStrings.GetString(-1864741202), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864741600));
                        metadataDate = string.Concat(ResourceStrings.GetString(-1864741126), date.ToString(ResourceStrings.GetString(-1864741202), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864741167));
                    }
                    value = ByteSequence.FromDateTimeOffset(date);
                }
            } else if (name == ResourceStrings.GetString(-1865215558)) {
                key = PdfKeyEntry.CreatorKey.GetName();
                creator = property.Value;
            } else if (name == ResourceStrings.GetString(-1865015584)) {
                hyperlinkBase = property.Value;
                // Skips the info dictionary entirely; the value is used only for the catalog entry
                // written after the loop.
                continue;
            } else if (name == ResourceStrings.GetString(-1865338545)) {
                key = PdfKeyEntry.TitleKey.GetName();
                // A non-empty title also switches on the viewer preference for displaying the
                // title.
                if (!string.IsNullOrEmpty(property.Value)) {
                    document.GetViewerPreferences().SetDisplayDocTitle(true);
                }
                title = string.Concat(ResourceStrings.GetString(-1864709193), EscapeXml(property.Value), ResourceStrings.GetString(-1864709248));
            } else if (name == ResourceStrings.GetString(-1865338445)) {
                key = PdfKeyEntry.AuthorKey.GetName();
                author = string.Concat(ResourceStrings.GetString(-1864741608), string.Join(string.Empty, Array.ConvertAll<string, string>(property.Value.Split(new char[]{','}), EscapeHelper.cachedTrimConverterJoined ?? (EscapeHelper.cachedTrimConverterJoined = new Converter<string, string>(EscapeHelper.Instance.FormatTrimmedJoinedValue)))), ResourceStrings.GetString(-1864741508));
            } else if (name == ResourceStrings.GetString(-1865338455)) {
                key = PdfKeyEntry.SubjectKey.GetName();
                description = string.Concat(ResourceStrings.GetString(-1864709141), EscapeXml(property.Value), ResourceStrings.GetString(-1864709586));
            }
            // Uses the indexer, so a later property with the same key replaces an earlier one,
            // custom properties included.
            infoDictionary[key ?? Utf8Sequence.FromString(property.Key)] = value ?? ByteSequence.ParseWithEncoding(property.Value, (EncodingKind2)ByteReaderFactory.GetDefaultEncoding(), StringEncodingKind.Literal);
        }
        if (!string.IsNullOrEmpty(details.GetProducer())) {
            producer = string.Concat(ResourceStrings.GetString(-1864741538), EscapeXml(details.GetProducer()), ResourceStrings.GetString(-1864741559));
        }
        // In the extended case, creatorTool uses the possibly overridden creator, and missing date
        // fragments are filled from the info dictionary. Write sets the creation date before
        // calling here, so in that path createDate is filled.
        if (ConformanceHelper.UsesExtendedMetadata(settings)) {
            if (!string.IsNullOrEmpty(creator)) {
                creatorTool = string.Concat(ResourceStrings.GetString(-1864741469), EscapeXml(creator), ResourceStrings.GetString(-1864741477));
            }
            if (string.IsNullOrEmpty(createDate)) {
                DateTimeOffset? creationDate = info.GetCreationDate();
                if (creationDate.HasValue) {
                    DateTimeOffset date = creationDate.GetValueOrDefault();
                    createDate = string.Concat(ResourceStrings.GetString(-1864741195), date.ToString(ResourceStrings.GetString(-1864741202), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864741246));
                    metadataDate = string.Concat(ResourceStrings.GetString(-1864741126), date.ToString(ResourceStrings.GetString(-1864741202), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864741167));
                }
            }
            if (string.IsNullOrEmpty(modifyDate)) {
                DateTimeOffset? modificationDate = info.GetModificationDate();
                if (modificationDate.HasValue) {
                    DateTimeOffset date = modificationDate.GetValueOrDefault();
                    modifyDate = string.Concat(ResourceStrings.GetString(-1864741577), date.ToString(ResourceStrings.GetString(-1864741202), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864741600));
                    metadataDate = string.Concat(ResourceStrings.GetString(-1864741126), date.ToString(ResourceStrings.GetString(-1864741202), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864741167));
                }
            }
        } else if (!string.IsNullOrEmpty(details.GetCreator())) {
            creatorTool = string.Concat(ResourceStrings.GetString(-1864741469), EscapeXml(details.GetCreator()), ResourceStrings.GetString(-1864741477));
        }
        // Encoded as ASCII and set through the indexer, so any existing catalog entry under that
        // key is replaced.
        if (!string.IsNullOrEmpty(hyperlinkBase)) {
            PdfDictionary uri = PdfDictionary.Create(1);
            uri.Add(Utf8Sequence.FromString(ResourceStrings.GetString(-1864735565)), ByteSequence.ParseWithEncoding(hyperlinkBase, (EncodingKind2)ByteReaderFactory.GetAsciiEncoding(), StringEncodingKind.Literal));
            document.GetCatalog()[Utf8Sequence.FromString(ResourceStrings.GetString(-1865309618))] = uri;
        }
        // Metadata is written when the toolkit is null, using a default resource string, or when
        // it has visible text. An empty or whitespace-only toolkit skips the metadata stream
        // entirely.
        if (details.XmpToolkit == null || !string.IsNullOrWhiteSpace(details.XmpToolkit)) {
            string toolkit = details.XmpToolkit ?? ResourceStrings.GetString(-1864740723);
            StringBuilder builder = new StringBuilder(ResourceStrings.GetString(-1864741390));
            builder.AppendLine();
            builder.AppendLine(string.Concat(ResourceStrings.GetString(-1864741887), toolkit, ResourceStrings.GetString(-1865342770)));
            builder.AppendLine(ResourceStrings.GetString(-1864741795));
            string part, conformance;
            // This section is added only when the settings yield both identification values.
            if (ConformanceHelper.TryGetPdfAIdentification(settings, out part, out conformance)) {
                AppendSection(builder, ResourceStrings.GetString(-1864741755), new string[]{string.Concat(ResourceStrings.GetString(-1864744143), part, ResourceStrings.GetString(-1864744147)), string.Concat(ResourceStrings.GetString(-1864744168), conformance, ResourceStrings.GetString(-1864744067))});
            }
            AppendSection(builder, ResourceStrings.GetString(-1864744111), new string[]{producer, keywords});
            AppendSection(builder, ResourceStrings.GetString(-1864709352), new string[]{title, author, description, subject});
            AppendSection(builder, ResourceStrings.GetString(-1864744061), new string[]{modifyDate, createDate, metadataDate, creatorTool});
            DocumentIdentity identity = document.Identity;
            Guid documentId = identity.GetDocumentId();
            Guid instanceId = identity.GetInstanceId();
            // Id lines are left out for Guid.Empty, but the last two entries are always non-null,
            // so this section is always written.
            AppendSection(builder, ResourceStrings.GetString(-1864744395), new string[]{documentId != Guid.Empty ? string.Concat(ResourceStrings.GetString(-1864744350), documentId.ToString(ResourceStrings.GetString(-1865223779), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864744380)) : null, instanceId != Guid.Empty ? string.Concat(ResourceStrings.GetString(-1864744262), instanceId.ToString(ResourceStrings.GetString(-1865223779), CultureInfo.InvariantCulture), ResourceStrings.GetString(-1864744292)) : null, ResourceStrings.GetString(-1864744206), ResourceStrings.GetString(-1864744649)});
            builder.AppendLine(ResourceStrings.GetString(-1864709526));
            document.Metadata.Text = builder.ToString();
            // Compresses the raw stream of the metadata after its text has been set.
            AnnotationExtensions.GetDictionary(document.Metadata).GetRawStream().Compress(default(int?));
        }
    }
    /// <summary>
    /// Writes nothing when every line is null. Otherwise it writes the header, each non-null line
    /// in order, and a closing resource string.
    /// </summary>
    private static void AppendSection(StringBuilder builder, string header, string[] lines) {
        if (Array.TrueForAll<string>(lines, EscapeHelper.cachedNullPredicate ?? (EscapeHelper.cachedNullPredicate = new Predicate<string>(EscapeHelper.Instance.IsNullValue)))) {
            return;
        }
        builder.AppendLine(header);
        foreach (string line in lines) {
            if (line != null) {
                builder.AppendLine(line);
            }
        }
        builder.AppendLine(ResourceStrings.GetString(-1864709517));
    }
    /// <summary>
    /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, " and ' with XML entities, so "a&amp;b"
    /// becomes "a&amp;amp;b". A null input returns null.
    /// </summary>
    private static string EscapeXml(string value) {
        return System.Security.SecurityElement.Escape(value);
    }
    [Serializable]
    private sealed class EscapeHelper {
        public static Converter<string, string> cachedTrimConverter;
        public static Converter<string, string> cachedTrimConverterJoined;
        public static Predicate<string> cachedNullPredicate;
        public static readonly PdfSignatureWriter.EscapeHelper Instance = new PdfSignatureWriter.EscapeHelper();
        public EscapeHelper() {
        }
        /// <summary>
        /// Trims, escapes and wraps one comma-separated part. FormatTrimmedJoinedValue below
        /// produces the same output for the same input.
        /// </summary>
        internal string FormatTrimmedValue(string value) {
            return ResourceStrings.GetString(-1864742791) + PdfSignatureWriter.EscapeXml(value.Trim()) + ResourceStrings.GetString(-1864742806);
        }
        internal string FormatTrimmedJoinedValue(string value) {
            return ResourceStrings.GetString(-1864742791) + PdfSignatureWriter.EscapeXml(value.Trim()) + ResourceStrings.GetString(-1864742806);
        }
        internal bool IsNullValue(string value) {
            return value == null;
        }
    }
}
