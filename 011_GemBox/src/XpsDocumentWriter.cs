/*
 * Turns a Document2 into XPS, either into a caller's stream through a PageWriter session or into
 * an in-memory XpsDocument. CreatePageWriter opens a package on the target stream and returns an
 * XpsPackageWriterSession, whose WriteDocument serializes through XpsSerializationManager with a
 * custom packaging policy. That policy buffers each page's markup and its resource dictionary as
 * strings. Before the page is committed, it moves keyed resources referenced by page attributes
 * into property elements on their owners, then writes the rewritten page and any resources not
 * inlined to the real writers. ConvertToXpsDocument runs the export on a MemoryStream and wraps
 * the result as a read-only document registered in PackageStore.
 */
using System.Linq;

internal sealed partial class XpsDocumentWriter : FixedDocumentWriter {
    public XpsDocumentWriter(object source) : base(source) {
    }
    /// <summary>
    /// The stream is passed to ExportHelper.Export with this writer as renderer, then opened
    /// read-only as the package of the returned document. It is not disposed here because that
    /// package stays open on it. Disposing the result removes its PackageStore entry.
    /// </summary>
    public System.Windows.Xps.Packaging.XpsDocument ConvertToXpsDocument(Document2 document) {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        ExportHelper.Export((ContentRenderer)this, document, stream);
        return new InMemoryXpsDocument(StringTable.GetString(-1060962237), stream);
    }
    /// <summary>
    /// Wraps the document in a PaginatorAdapter built from Options and the same name string used in
    /// ConvertToXpsDocument.
    /// </summary>
    protected override Document2 Transform(Document2 document) {
        return new FixedDocumentWriter.PaginatorAdapter(document, Options, StringTable.GetString(-1060962237));
    }
    /// <summary>
    /// The name argument is not used. OpenOrCreate lets the package start on an empty stream, and
    /// passing a package rather than a document makes the session create, and later close, its own
    /// XpsDocument.
    /// </summary>
    protected override FixedDocumentWriter.PageWriter CreatePageWriter(string name, System.IO.Stream stream) {
        return new XpsPackageWriterSession(System.IO.Packaging.Package.Open(stream, System.IO.FileMode.OpenOrCreate), null);
    }
    /// <summary>
    /// An XpsDocument over a Package that is registered in PackageStore under a unique pack URI, so
    /// parts addressed through that URI resolve to this in-memory package until it is disposed.
    /// </summary>
    private sealed class InMemoryXpsDocument : System.Windows.Xps.Packaging.XpsDocument {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly bool ownsPackage;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Uri packageUri;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.IO.Packaging.Package package;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool disposed;
        /// <summary>
        /// The URI joins fixed strings, the name and a new Guid formatted with the invariant
        /// culture, so two documents with the same name still get separate PackageStore entries.
        /// </summary>
        public InMemoryXpsDocument(string name, System.IO.MemoryStream stream = null) : this(new System.Uri(string.Concat(StringTable.GetString(-1060958436), name, System.Guid.NewGuid().ToString(StringTable.GetString(-1060729946), System.Globalization.CultureInfo.InvariantCulture), StringTable.GetString(-1060958358))), stream) {
        }
        private InMemoryXpsDocument(System.Uri uri, System.IO.MemoryStream stream) : this(uri, CreatePackage(uri, stream)) {
            // The package and its store entry are created here in both cases, so Dispose removes
            // and closes them.
            ownsPackage = true;
        }
        /// <summary>
        /// The base XpsDocument receives the package uncompressed, with the URI's AbsoluteUri as
        /// its path, which matches the key used in PackageStore.
        /// </summary>
        private InMemoryXpsDocument(System.Uri uri, System.IO.Packaging.Package package) : base(package, System.IO.Packaging.CompressionOption.NotCompressed, uri.AbsoluteUri) {
            packageUri = uri;
            this.package = package;
        }
        /// <summary>
        /// Because this call is evaluated as a constructor argument, registration is complete
        /// before the base XpsDocument constructor runs.
        /// </summary>
        private static System.IO.Packaging.Package CreatePackage(System.Uri uri, System.IO.MemoryStream stream) {
            // With no stream, a fresh writable package is created on an empty MemoryStream. With a
            // stream, its content must already be a valid package, because FileMode.Open with read
            // access allows neither creating nor changing it.
            System.IO.Packaging.Package package = stream == null ? System.IO.Packaging.Package.Open(new System.IO.MemoryStream(), System.IO.FileMode.OpenOrCreate) : System.IO.Packaging.Package.Open(stream, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.Packaging.PackageStore.AddPackage(uri, package);
            return package;
        }
        /// <summary>
        /// The disposed flag turns every call after the first into a no-op. The store entry is
        /// removed on both paths, but the package is closed only when disposing is true, since from
        /// the finalizer other managed objects may already be finalized.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!disposed) {
                disposed = true;
                base.Dispose(disposing);
                if (ownsPackage) {
                    System.IO.Packaging.PackageStore.RemovePackage(packageUri);
                    if (disposing) {
                        package.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Removes the store entry when Dispose was never called.
        /// </summary>
        ~InMemoryXpsDocument() {
            Dispose(false);
        }
    }
    private sealed partial class StringXmlWriter : XmlWriterWrapper {
        /// <summary>
        /// writer receives the raw markup from WriteRawMarkup, while stringWriter holds the
        /// buffered text that ToString returns.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Xml.XmlWriter writer;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.IO.StringWriter stringWriter;
        /// <summary>
        /// Builds an XmlTextWriter over a new invariant-culture StringWriter, returned through
        /// output. When a template is given, its formatting, indentation, indent char, namespace
        /// handling and quote char are copied, so the buffered markup keeps the same style.
        /// </summary>
        private static System.Xml.XmlTextWriter CreateTextWriter(System.Xml.XmlTextWriter template, out System.IO.StringWriter output) {
            output = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            System.Xml.XmlTextWriter textWriter = new System.Xml.XmlTextWriter(output);
            if (template != null) {
                textWriter.Formatting = template.Formatting;
                textWriter.Indentation = template.Indentation;
                textWriter.IndentChar = template.IndentChar;
                textWriter.Namespaces = template.Namespaces;
                textWriter.QuoteChar = template.QuoteChar;
            }
            return textWriter;
        }
        /// <summary>
        /// Goes to writer, not into the StringWriter buffer that ToString reads.
        /// </summary>
        public void WriteRawMarkup(string markup) {
            writer.WriteRaw(markup);
        }
        /// <summary>
        /// Flushes first so text still pending in the writer reaches the StringWriter before it is
        /// read.
        /// </summary>
        public override string ToString() {
            Flush();
            return stringWriter.ToString();
        }
    }
    /// <summary>
    /// Packaging policy that lets XpsSerializationManager write each fixed page and its resource
    /// dictionary into string buffers. It rewrites them in PreCommitCurrentPage before handing the
    /// markup to the writers obtained from the base policy.
    /// </summary>
    private sealed class XpsMarkupPackagingPolicy : System.Windows.Xps.Serialization.XpsPackagingPolicy {
        /// <summary>
        /// Nesting depth of fixed-page writer acquisitions; the page and resource buffers are reset
        /// only when it falls back to zero.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int fixedPageWriterCount;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Xml.XmlWriter fixedPageWriter;
        /// <summary>
        /// These buffers belong to the current fixed page. Each is created on its first acquisition
        /// and is closed and cleared when the last fixed-page writer is released.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private StringXmlWriter resourceDictionaryWriter;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private StringXmlWriter pageWriter;
        public XpsMarkupPackagingPolicy(System.Windows.Xps.Packaging.XpsDocument document) : base(document) {
        }
        /// <summary>
        /// Namespaces and names used to wrap buffered fragments in a root element and to find keyed
        /// resource elements; adding a string to an XNamespace yields a qualified XName.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly System.Xml.Linq.XNamespace DocumentNamespace = StringTable.GetString(-1060958597);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly System.Xml.Linq.XNamespace KeyNamespace = StringTable.GetString(-1060958294);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly System.Xml.Linq.XName PageRootName = DocumentNamespace + StringTable.GetString(-1060958240);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly System.Xml.Linq.XName ResourceRootName = DocumentNamespace + StringTable.GetString(-1060958224);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly System.Xml.Linq.XName ResourceElementName = DocumentNamespace + StringTable.GetString(-1060958247);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly System.Xml.Linq.XName KeyAttributeName = KeyNamespace + StringTable.GetString(-1061012769);
        /// <summary>
        /// The base writer is requested on every call, but only the first one in a nesting is kept
        /// and returned, so nested acquisitions share one writer. For example, two acquisitions
        /// take the count to 2, and two releases bring it back to 0.
        /// </summary>
        public override System.Xml.XmlWriter AcquireXmlWriterForFixedPage() {
            System.Xml.XmlWriter writer = base.AcquireXmlWriterForFixedPage();
            if (fixedPageWriterCount == 0) {
                fixedPageWriter = writer;
            }
            fixedPageWriterCount++;
            return fixedPageWriter;
        }
        /// <summary>
        /// The base writer is requested on every call but wrapped only once per fixed page, so
        /// later calls return the same buffer.
        /// </summary>
        public override System.Xml.XmlWriter AcquireXmlWriterForResourceDictionary() {
            System.Xml.XmlWriter writer = base.AcquireXmlWriterForResourceDictionary();
            if (resourceDictionaryWriter == null) {
                resourceDictionaryWriter = new StringXmlWriter(writer);
            }
            return resourceDictionaryWriter;
        }
        /// <summary>
        /// Same pattern as the resource dictionary: one page buffer per fixed page.
        /// </summary>
        public override System.Xml.XmlWriter AcquireXmlWriterForPage() {
            System.Xml.XmlWriter writer = base.AcquireXmlWriterForPage();
            if (pageWriter == null) {
                pageWriter = new StringXmlWriter(writer);
            }
            return pageWriter;
        }
        /// <summary>
        /// Runs only when a page buffer exists. Resources come from the buffered dictionary, or are
        /// null when there is none, and are inlined into the page markup. Whatever the dictionary
        /// still holds is written back raw. When every resource was inlined, nothing is written
        /// back; when none matched, the dictionary markup is written back unchanged.
        /// </summary>
        public override void PreCommitCurrentPage() {
            if (pageWriter != null) {
                System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> resources;
                string remainingResources;
                resources = ExtractResources(resourceDictionaryWriter?.ToString(), LambdaCache.resourceElementFilter ?? (LambdaCache.resourceElementFilter = new System.Func<System.Xml.Linq.XElement, bool>(LambdaCache.Instance.IsResourceElement)), out remainingResources);
                string pageMarkup = pageWriter.ToString();
                pageMarkup = InlineResources(pageMarkup, resources);
                if (!string.IsNullOrEmpty(remainingResources)) {
                    resourceDictionaryWriter.WriteRawMarkup(remainingResources);
                }
                if (!string.IsNullOrEmpty(pageMarkup)) {
                    pageWriter.WriteRawMarkup(pageMarkup);
                }
            }
            // The base commit runs in every case, after the rewritten markup has been written.
            base.PreCommitCurrentPage();
        }
        /// <summary>
        /// The count is decremented only while a fixed-page writer is held, and the base release
        /// always runs. At zero, the buffers are closed and dropped so the next page starts with
        /// fresh ones.
        /// </summary>
        public override void ReleaseXmlWriterForFixedPage() {
            if (fixedPageWriter != null && fixedPageWriterCount > 0) {
                fixedPageWriterCount--;
                if (fixedPageWriterCount == 0) {
                    fixedPageWriter = null;
                    pageWriter?.Close();
                    pageWriter = null;
                    resourceDictionaryWriter?.Close();
                    resourceDictionaryWriter = null;
                }
            }
            base.ReleaseXmlWriterForFixedPage();
        }
        /// <summary>
        /// Parses the dictionary fragment under a synthetic root, collects each resource element
        /// into a dictionary keyed by its key attribute, inlines references between resources, then
        /// removes the collected elements. remainingMarkup is the input unchanged when nothing
        /// matched, the leftover children when some remain, and null when all children were taken.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> ExtractResources(string markup, System.Func<System.Xml.Linq.XElement, bool> filter, out string remainingMarkup) {
            remainingMarkup = markup;
            // Null or empty input yields a null dictionary and leaves remainingMarkup as the
            // input.
            if (string.IsNullOrEmpty(markup)) {
                return null;
            }
            System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> resources;
            string prefix;
            System.Xml.Linq.XElement root;
            string suffix;
            System.Xml.Linq.XDocument document;
            System.Runtime.CompilerServices.DefaultInterpolatedStringHandler handler = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(22, 3);
            handler.AppendLiteral(StringTable.GetString(-1060876560));
            handler.AppendFormatted(ResourceRootName.LocalName);
            handler.AppendLiteral(StringTable.GetString(-1060958422));
            handler.AppendFormatted<System.Xml.Linq.XNamespace>(DocumentNamespace);
            handler.AppendLiteral(StringTable.GetString(-1060958407));
            handler.AppendFormatted<System.Xml.Linq.XNamespace>(KeyNamespace);
            handler.AppendLiteral(StringTable.GetString(-1060958453));
            // prefix is a root start tag that declares both namespaces and suffix is its end tag,
            // so a fragment with several top-level elements parses as one document.
            prefix = handler.ToStringAndClear();
            suffix = StringTable.GetString(-1060921112) + ResourceRootName.LocalName + StringTable.GetString(-1060876600);
            markup = prefix + markup + suffix;
            document = System.Xml.Linq.XDocument.Parse(markup, System.Xml.Linq.LoadOptions.None);
            root = document.Element(ResourceRootName);
            // The key selector removes the key attribute as it reads it, so inlined copies no
            // longer carry it. Every matching element must have the key attribute, and keys must
            // differ, because ToDictionary throws on a repeated key.
            resources = root.Elements().Where(filter).ToDictionary(LambdaCache.resourceKeySelector ?? (LambdaCache.resourceKeySelector = new System.Func<System.Xml.Linq.XElement, string>(LambdaCache.Instance.TakeKeyAttribute)), System.StringComparer.Ordinal);
            if (resources.Count > 0) {
                // Inlining runs while the resources are still in the tree, so a resource that
                // refers to another receives its copy before being removed.
                InlineResources(root, resources);
                foreach (System.Xml.Linq.XElement resource in resources.Values) {
                    resource.Remove();
                }
                if (root.HasElements) {
                    remainingMarkup = document.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
                    // Cuts the wrapper off by length, relying on the serialized start and end tags
                    // matching prefix and suffix character for character.
                    remainingMarkup = remainingMarkup.Substring(prefix.Length, remainingMarkup.Length - prefix.Length - suffix.Length);
                } else {
                    remainingMarkup = null;
                }
            }
            return resources;
        }
        /// <summary>
        /// Finds every attribute under root whose value carries the reference markers and names a
        /// known key. Each one is replaced with a child element, named owner plus separator plus
        /// the attribute's local name, that holds the resource. Returns the links, of which callers
        /// use only the count.
        /// </summary>
        private static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement>> InlineResources(System.Xml.Linq.XElement root, System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> resources) {
            System.Xml.Linq.XAttribute attribute;
            System.Xml.Linq.XElement owner;
            ResourceLinkContext context = new ResourceLinkContext();
            context.elementsByKey = resources;
            // ToList collects every link before any change, since removing attributes while
            // Descendants and Attributes are still being enumerated would disturb the walk.
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement>> links = root.Descendants()
                .SelectMany((System.Xml.Linq.XElement element) => element.Attributes())
                .Where(LambdaCache.relocationAttributeFilter ?? (LambdaCache.relocationAttributeFilter = new System.Func<System.Xml.Linq.XAttribute, bool>(LambdaCache.Instance.IsRelocationAttribute)))
                .Select(new System.Func<System.Xml.Linq.XAttribute, System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement>>(context.PairAttributeWithElement))
                .Where(LambdaCache.hasElementPredicate ?? (LambdaCache.hasElementPredicate = new System.Func<System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement>, bool>(LambdaCache.Instance.HasTargetElement)))
                .ToList();
            foreach (System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement> link in links) {
                attribute = link.Key;
                owner = attribute.Parent;
                // Add copies an element that already has a parent, so one resource can be placed
                // under several owners.
                owner.Add(new System.Xml.Linq.XElement(owner.Name.Namespace + string.Concat(owner.Name.LocalName, StringTable.GetString(-1060721481), attribute.Name.LocalName), link.Value));
                attribute.Remove();
            }
            return links;
        }
        /// <summary>
        /// Wraps the page fragment the same way as ExtractResources and inlines the referenced
        /// resources. Returns null for null or empty markup, the input unchanged when there are no
        /// resources or no attribute was replaced, and the re-serialized fragment otherwise.
        /// </summary>
        private static string InlineResources(string markup, System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> resources) {
            string result = markup;
            if (string.IsNullOrEmpty(markup)) {
                return null;
            }
            if (resources == null || resources.Count == 0) {
                return result;
            }
            string prefix, suffix;
            System.Xml.Linq.XDocument document;
            System.Xml.Linq.XElement root;
            System.Runtime.CompilerServices.DefaultInterpolatedStringHandler handler = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(22, 3);
            handler.AppendLiteral(StringTable.GetString(-1060876560));
            handler.AppendFormatted(PageRootName.LocalName);
            handler.AppendLiteral(StringTable.GetString(-1060958422));
            handler.AppendFormatted<System.Xml.Linq.XNamespace>(DocumentNamespace);
            handler.AppendLiteral(StringTable.GetString(-1060958407));
            handler.AppendFormatted<System.Xml.Linq.XNamespace>(KeyNamespace);
            handler.AppendLiteral(StringTable.GetString(-1060958453));
            prefix = handler.ToStringAndClear();
            suffix = StringTable.GetString(-1060921112) + PageRootName.LocalName + StringTable.GetString(-1060876600);
            markup = prefix + markup + suffix;
            document = System.Xml.Linq.XDocument.Parse(markup, System.Xml.Linq.LoadOptions.None);
            root = document.Element(PageRootName);
            if (InlineResources(root, resources).Count > 0) {
                if (root.HasElements) {
                    result = document.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
                    result = result.Substring(prefix.Length, result.Length - prefix.Length - suffix.Length);
                } else {
                    result = null;
                }
            }
            return result;
        }
        /// <summary>
        /// Carries the key map into PairAttributeWithElement for use inside the Select.
        /// </summary>
        internal sealed class ResourceLinkContext {
            public System.Collections.Generic.Dictionary<string, System.Xml.Linq.XElement> elementsByKey;
            public ResourceLinkContext() {
            }
            internal System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement> PairAttributeWithElement(System.Xml.Linq.XAttribute attribute) {
                System.Xml.Linq.XElement element;
                // The key is the value with its first 16 characters and its last character
                // dropped; for a 20-character value, characters 16 to 18 are looked up. An unknown
                // key pairs with null, and HasTargetElement later filters such pairs out.
                return new System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement>(attribute, elementsByKey.TryGetValue(attribute.Value.Substring(16, attribute.Value.Length - 16 - 1), out element) ? element : null);
            }
        }
        /// <summary>
        /// Each delegate is created on first use and kept in a static field, so later pages reuse
        /// it.
        /// </summary>
        internal sealed class LambdaCache {
            public static System.Func<System.Xml.Linq.XElement, bool> resourceElementFilter;
            public static System.Func<System.Xml.Linq.XElement, string> resourceKeySelector;
            public static System.Func<System.Xml.Linq.XAttribute, bool> relocationAttributeFilter;
            public static System.Func<System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement>, bool> hasElementPredicate;
            public static readonly LambdaCache Instance = new LambdaCache();
            public LambdaCache() {
            }
            internal bool IsResourceElement(System.Xml.Linq.XElement element) {
                return element.Name == ResourceElementName;
            }
            internal string TakeKeyAttribute(System.Xml.Linq.XElement element) {
                System.Xml.Linq.XAttribute key = element.Attribute(KeyAttributeName);
                key.Remove();
                return key.Value;
            }
            /// <summary>
            /// Only values that begin with one marker string and end with another are treated as
            /// resource references.
            /// </summary>
            internal bool IsRelocationAttribute(System.Xml.Linq.XAttribute attribute) {
                return attribute.Value.StartsWith(StringTable.GetString(-1060958612), System.StringComparison.Ordinal) && attribute.Value.EndsWith(StringTable.GetString(-1060649552), System.StringComparison.Ordinal);
            }
            internal bool HasTargetElement(System.Collections.Generic.KeyValuePair<System.Xml.Linq.XAttribute, System.Xml.Linq.XElement> link) {
                return link.Value != null;
            }
        }
    }
    /// <summary>
    /// PageWriter over an XPS package. When given a package, it creates its own XpsDocument on it
    /// and closes both in Dispose. When given only a document, it uses that document, and Dispose
    /// leaves it open.
    /// </summary>
    private sealed class XpsPackageWriterSession : FixedDocumentWriter.PageWriter {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.IO.Packaging.Package package;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Windows.Xps.Packaging.XpsDocument document;
        internal XpsPackageWriterSession(System.IO.Packaging.Package package, System.Windows.Xps.Packaging.XpsDocument document) {
            if (package != null) {
                this.package = package;
                this.document = new System.Windows.Xps.Packaging.XpsDocument(this.package);
                return;
            }
            this.document = document;
        }
        public override void WriteDocument(Document2 source) {
            // The manager is disposed before the policy it uses.
            using (XpsMarkupPackagingPolicy policy = new XpsMarkupPackagingPolicy(document)) {
                using (System.Windows.Xps.Serialization.XpsSerializationManager manager = new System.Windows.Xps.Serialization.XpsSerializationManager(policy, false)) {
                    // SaveAsXaml serializes source and drives the policy's writer acquisitions,
                    // page commits and releases.
                    manager.SaveAsXaml(source);
                }
            }
        }
        /// <summary>
        /// Copies metadata from source onto the package core properties. The three dates go through
        /// GetDateValue and the rest through GetPropertyValue, each with a name and an array that
        /// is empty for most properties.
        /// </summary>
        public override void WriteCoreProperties(PropertySource source) {
            System.IO.Packaging.PackageProperties properties = document.CoreDocumentProperties;
            properties.Category = source.GetPropertyValue(StringTable.GetString(-1060958339), System.Array.Empty<string>());
            properties.ContentStatus = source.GetPropertyValue(StringTable.GetString(-1060958388), new string[]{StringTable.GetString(-1060958399)});
            properties.ContentType = source.GetPropertyValue(StringTable.GetString(-1060852366), System.Array.Empty<string>());
            properties.Created = source.GetDateValue(StringTable.GetString(-1060962131), new string[]{StringTable.GetString(-1060962122), StringTable.GetString(-1060962172)});
            properties.Creator = source.GetPropertyValue(StringTable.GetString(-1060962153), System.Array.Empty<string>());
            properties.Description = source.GetPropertyValue(StringTable.GetString(-1060766733), System.Array.Empty<string>());
            properties.Identifier = source.GetPropertyValue(StringTable.GetString(-1060766750), System.Array.Empty<string>());
            properties.Keywords = source.GetPropertyValue(StringTable.GetString(-1060958887), System.Array.Empty<string>());
            properties.Language = source.GetPropertyValue(StringTable.GetString(-1061017138), System.Array.Empty<string>());
            properties.LastModifiedBy = source.GetPropertyValue(StringTable.GetString(-1060962075), new string[]{StringTable.GetString(-1060962057)});
            properties.LastPrinted = source.GetDateValue(StringTable.GetString(-1060962084), new string[]{StringTable.GetString(-1060962262)});
            properties.Modified = source.GetDateValue(StringTable.GetString(-1060962252), new string[]{StringTable.GetString(-1060962304), StringTable.GetString(-1060962281)});
            properties.Revision = source.GetPropertyValue(StringTable.GetString(-1060962178), System.Array.Empty<string>());
            properties.Subject = source.GetPropertyValue(StringTable.GetString(-1060958552), System.Array.Empty<string>());
            properties.Title = source.GetPropertyValue(StringTable.GetString(-1060958530), System.Array.Empty<string>());
            properties.Version = source.GetPropertyValue(StringTable.GetString(-1060962227), System.Array.Empty<string>());
        }
        public override void Dispose() {
            // Only a package this session owns is closed, with the document closed before the
            // package.
            if (package != null) {
                document.Close();
                package.Close();
            }
        }
    }
}
