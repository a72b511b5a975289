/*
 * Holds four independent pieces: an XML element store backed by a PDF dictionary's stream, a
 * polar-to-cartesian converter, a CSP-based hash signer, and an integer lifting wavelet filter.
 * The store parses its document lazily from the decoded stream and caches both the document and
 * any load error. Its elements sit in namespace groups under one list element. A Changing handler
 * marks the store dirty, drops the cached locale and prunes emptied groups. SaveToStream writes
 * the document back as indented XML without a declaration.
 */
#pragma warning disable CS8981
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Enumerating the store yields the direct children of every group, flattened in document order;
/// groups themselves are never yielded.
/// </summary>
internal sealed class XmlElementStore : ObjectBase, System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement>, System.Collections.IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly NodeFactory owner;

    /// <summary>
    /// Parsed lazily by EnsureLoaded; null until first access, after ClearDocument, or when parsing
    /// failed.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private XDocument document;

    /// <summary>
    /// Once set, EnsureLoaded stops retrying the parse, and GetDocument rethrows this exception on
    /// every call until ClearDocument clears it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Exception loadError;

    /// <summary>
    /// Set by OnDocumentChanging on any edit and cleared only after a successful SaveToStream or by
    /// ClearDocument.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isDirty;

    /// <summary>
    /// Cached result of GetLocale; OnDocumentChanging resets it to default so the next GetLocale
    /// rereads the two locale elements.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<AccessFlags> locale;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XNamespace RootNamespace = (XNamespace)StringTable.bvwc(-1061128941);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XNamespace ListNamespace = (XNamespace)StringTable.bvwc(-1061128840);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XNamespace KnownNamespace3 = (XNamespace)StringTable.bvwc(-1061128534);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XNamespace KnownNamespace4 = (XNamespace)StringTable.bvwc(-1060793948);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XNamespace KnownNamespace5 = (XNamespace)StringTable.bvwc(-1060681660);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XNamespace KnownNamespace6 = (XNamespace)StringTable.bvwc(-1061128571);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XNamespace LocaleNamespace = (XNamespace)StringTable.bvwc(-1061128477);

    /// <summary>
    /// The list element may be the document root itself or a child of an element with this name;
    /// GetListElement accepts both layouts.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XName RootName = RootNamespace + StringTable.bvwc(-1061128487);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XName ListName = ListNamespace + StringTable.bvwc(-1061128657);

    /// <summary>
    /// Each group element carries a namespace declaration, and Add7 uses that declaration to pick
    /// the group a new node joins.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XName GroupName = ListNamespace + StringTable.bvwc(-1060766733);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XName GroupIdName = ListNamespace + StringTable.bvwc(-1061128671);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XName FirstPartName = LocaleNamespace + StringTable.bvwc(-1060918578);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly XName SecondPartName = LocaleNamespace + StringTable.bvwc(-1061128651);

    /// <summary>
    /// Preferred prefixes for known namespaces, used by GetDefaultPrefix when a node being added
    /// has no prefix in scope for its own namespace.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<XNamespace, string> NamespacePrefixes = new Dictionary<XNamespace, string>
    {
        { RootNamespace, StringTable.bvwc(-1060723277) },
        { ListNamespace, StringTable.bvwc(-1061128697) },
        { KnownNamespace3, StringTable.bvwc(-1061128679) },
        { KnownNamespace4, StringTable.bvwc(-1061128685) },
        { KnownNamespace5, StringTable.bvwc(-1060681613) },
        { KnownNamespace6, StringTable.bvwc(-1061128603) },
        { LocaleNamespace, StringTable.bvwc(-1061128583) }
    };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override NodeFactory Owner => owner;

    internal override ObjectSource Source => owner.GetBackingStream();

    internal XmlElementStore(NodeFactory factory)
    {
        owner = factory;
        PdfObjectHelper.aomb(this, owner.GetBackingStream());
    }

    internal override PdfDictionary GetBackingStream()
    {
        return owner.GetBackingStream();
    }

    internal override void ResetSections()
    {
        // Both setters delegate to PdfObjectHelper with fixed section values, so calling this
        // restores the metadata and XML defaults.
        SetMetadataSection(PdfObjectType2.Metadata);
        SetXmlSection(PdfObjectType2.XML);
    }

    internal override PdfObjectType2 GetMetadataSection()
    {
        // Without a backing dictionary there is no section to report, so None is returned instead
        // of querying the helper.
        if (GetBackingStream() == null)
        {
            return PdfObjectType2.None;
        }
        return PdfObjectHelper.aolx(this, true, PdfObjectType2.Metadata);
    }

    internal override void SetMetadataSection(PdfObjectType2 a)
    {
        PdfObjectHelper.aolz(this, PdfObjectType2.Metadata, true, PdfObjectType2.Metadata);
    }

    internal override PdfObjectType2 GetXmlSection()
    {
        if (GetBackingStream() == null)
        {
            return PdfObjectType2.None;
        }
        return PdfObjectHelper.aoly(this, true, false, PdfObjectType2.XML);
    }

    internal override void SetXmlSection(PdfObjectType2 a)
    {
        PdfObjectHelper.aoma(this, PdfObjectType2.XML, true, false, PdfObjectType2.XML);
    }

    private protected override bool HasUnsavedChanges() => isDirty;

    private protected override void SaveToStream(Stream stream)
    {
        // Nothing is written when the document was never loaded or created, so the stream keeps
        // whatever it already holds.
        if (document == null)
        {
            return;
        }
        Stream target = stream;
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.OmitXmlDeclaration = true;
        settings.Encoding = ftj.bcoq.aphd;
        settings.Indent = true;
        XmlWriterSettings writerSettings = settings;
        using (XmlWriter writer = XmlWriter.Create(target, writerSettings))
        {
            // isDirty is cleared only after Save returns; if writing throws, the store stays
            // dirty.
            document.Save(writer);
            isDirty = false;
        }
    }

    private protected override void ClearDocument()
    {
        if (document != null)
        {
            // Unsubscribing before dropping the reference stops later edits to the discarded
            // document from marking this store dirty.
            document.Changing -= new EventHandler<XObjectChangeEventArgs>(OnDocumentChanging);
            document = null;
            isDirty = false;
        }
        loadError = null;
        locale = default(CachedValue<AccessFlags>);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override XmlElementStore ParentList => null;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Content
    {
        get
        {
            // The getter reads the decoded stream directly, so it returns the stored text rather
            // than a serialization of the cached document.
            PdfDictionary backingStream = GetBackingStream();
            if (backingStream == null)
            {
                return null;
            }
            using Stream stream = backingStream.bikd().rsa(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default);
            using StreamReader streamReader = new StreamReader(stream);
            return streamReader.ReadToEnd();
        }
        set
        {
            // Assigning null removes all content through Reset rather than writing an empty
            // stream.
            if (value == null)
            {
                Reset();
                return;
            }
            using Stream stream = PdfObjectHelper.aome(this).bikd().rsa(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default);
            using StreamWriter streamWriter = new StreamWriter(stream, ftj.bcoq.aphd);
            streamWriter.Write(value);
        }
    }

    internal void SetBytes(byte[] value)
    {
        if (value == null)
        {
            Reset();
            return;
        }
        using Stream stream = PdfObjectHelper.aome(this).bikd().rsa(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default);
        stream.Write(value, 0, value.Length);
    }

    public bool TryLoad()
    {
        // A failed parse is cached, so after one false result this keeps returning false until
        // ClearDocument runs.
        EnsureLoaded();
        return loadError == null;
    }

    public int CountChildElements()
    {
        // GetGroups returns null when there is no document or list element, and this method
        // reports 0 in that case.
        IEnumerable<XElement> enumerable = GetGroups();
        if (enumerable == null)
        {
            return 0;
        }
        // Counts only direct children of each group, so for two groups holding 2 and 3 elements
        // the result is 5.
        return System.Linq.Enumerable.Sum(System.Linq.Enumerable.Select(enumerable, group => System.Linq.Enumerable.Count(group.Elements())));
    }

    [IndexerName("Element")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public XElement this[XName name]
    {
        get
        {
            IEnumerable<XElement> enumerable = GetGroups();
            if (enumerable == null)
            {
                return null;
            }
            // Groups are searched in document order and the first group holding a direct child
            // with that name wins; later duplicates are hidden.
            return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Select(enumerable, group => group.Element(name)), element => element != null);
        }
    }

    public void Add7(XElement node)
    {
        Guard2.NotNull(node, StringTable.bvwc(-1060680772));
        // GetDocument throws the cached load error, so adding to a store whose stream held invalid
        // XML fails instead of replacing it.
        XDocument doc = GetDocument();
        if (doc == null)
        {
            // When no document exists yet, PdfObjectHelper.aome is called before a fresh document
            // is built with an empty list, and the Changing handler is attached so the additions
            // below mark the store dirty.
            PdfObjectHelper.aome(this);
            doc = CreateDocument(StringTable.bvwc(-1061128626));
            document = doc;
            document.Changing += new EventHandler<XObjectChangeEventArgs>(OnDocumentChanging);
        }
        XNamespace ns = node.Name.Namespace;
        string nsString = node.Name.Namespace.ToString();
        XElement group = null;
        // A group is reused only when one of its namespace declarations has exactly the node's
        // namespace URI as its value.
        foreach (XElement item in GetGroups())
        {
            if (System.Linq.Enumerable.Any(item.Attributes(), attribute => attribute.IsNamespaceDeclaration && attribute.Value == nsString))
            {
                group = item;
                break;
            }
        }
        if (group == null)
        {
            // The prefix comes from the node's own in-scope declarations first, then from
            // NamespacePrefixes, then from the fallback in GetDefaultPrefix.
            string prefix = node.GetPrefixOfNamespace(ns);
            if (string.IsNullOrEmpty(prefix))
            {
                prefix = GetDefaultPrefix(ns);
            }
            group = new XElement(GroupName);
            // New groups get an id attribute with an empty value.
            group.Add(new XAttribute(GroupIdName, string.Empty));
            group.Add(new XAttribute(XNamespace.Xmlns + prefix, ns));
            GetListElement().Add(group);
        }
        // Adding raises the document's Changing event, which sets isDirty and clears the cached
        // locale.
        group.Add(node);
    }

    public bool Remove(XName name)
    {
        // Only the first match found by the indexer is removed; other elements with the same name
        // in later groups stay.
        XElement element = this[name];
        if (element != null)
        {
            // Removal triggers OnDocumentChanging, which may also remove the now-empty group or
            // reset the whole store.
            element.Remove();
            return true;
        }
        return false;
    }

    public void Reset()
    {
        ClearDocument();
        // ClearDocument runs first so the cached document and its handler are dropped before
        // PdfObjectHelper.aomf is called.
        PdfObjectHelper.aomf(this);
    }

    public ChildElementEnumerator GetElementEnumerator() => new ChildElementEnumerator(GetGroups());

    private void EnsureLoaded()
    {
        PdfDictionary backingStream = GetBackingStream();
        if (backingStream == null)
        {
            // A missing backing dictionary also discards any cached document and error, so a later
            // store sees no stale state.
            ClearDocument();
        }
        else
        {
            // A cached document or a cached failure both count as loaded, so parsing happens at
            // most once per ClearDocument cycle.
            if (loadError != null || document != null)
            {
                return;
            }
            try
            {
                using Stream stream = backingStream.bikd().rsc(DecodeMode.Decoded, ImageLoadOptions.ReadToMemory);
                Stream input = stream;
                XmlReaderSettings settings = new XmlReaderSettings();
                // Whitespace is dropped on load; combined with Indent on save, the saved layout is
                // regenerated rather than preserved.
                settings.IgnoreWhitespace = true;
                XmlReaderSettings readerSettings = settings;
                using (XmlReader reader = XmlReader.Create(input, readerSettings))
                {
                    document = XDocument.Load(reader);
                    // The handler is attached after Load completes, so parsing itself never marks
                    // the store dirty.
                    document.Changing += new EventHandler<XObjectChangeEventArgs>(OnDocumentChanging);
                }
            }
            catch (Exception ex)
            {
                loadError = ex;
            }
        }
    }

    private XDocument GetDocument()
    {
        EnsureLoaded();
        if (loadError != null)
        {
            throw loadError;
        }
        return document;
    }

    private XElement GetListElement()
    {
        XName name = ListName;
        XDocument doc = GetDocument();
        if (doc == null)
        {
            return null;
        }
        // Tries the list element as document root first, then as a child of the RootName element.
        return doc.Element(name) ?? doc.Element(RootName).Element(name);
    }

    private IEnumerable<XElement> GetGroups()
    {
        // Returns null rather than an empty sequence when there is no document, which callers
        // check for.
        return GetListElement()?.Elements(GroupName);
    }

    internal AccessFlags GetLocale()
    {
        // When locale.bkcx() is false, the value is rebuilt from the two locale elements; if
        // either is missing or PackedValueExtensions.TryParse fails, None is cached.
        if (!locale.bkcx())
        {
            string s = this[FirstPartName]?.Value;
            string text = this[SecondPartName]?.Value;
            AccessFlags parsed;
            if (s != null && text != null && PackedValueExtensions.TryParse(s, text, out parsed))
            {
                locale = (CachedValue<AccessFlags>)parsed;
            }
            else
            {
                locale = (CachedValue<AccessFlags>)AccessFlags.None;
            }
        }
        return locale.bkcy();
    }

    internal void SetLocale(AccessFlags value)
    {
        // Skips all work when the cached value already equals the request, which also avoids
        // raising Changing and marking the store dirty.
        if (locale.bkcx() && locale.bkcy() == value)
        {
            return;
        }
        XElement firstElement = this[FirstPartName];
        XElement secondElement = this[SecondPartName];
        if (PackedValueExtensions.TryGetParts(value, out var first, out var second))
        {
            if (firstElement != null)
            {
                // Text is only assigned when it differs, because any assignment raises Changing
                // and would set isDirty.
                if (firstElement.Value != first)
                {
                    firstElement.Value = first;
                }
            }
            else
            {
                Add7(new XElement(FirstPartName, (object)first));
            }
            if (secondElement != null)
            {
                if (secondElement.Value != second)
                {
                    secondElement.Value = second;
                }
            }
            else
            {
                Add7(new XElement(SecondPartName, (object)second));
            }
        }
        else
        {
            // When the value cannot be split into two parts, both elements are removed so
            // GetLocale falls back to None.
            if (firstElement != null)
            {
                Remove(FirstPartName);
            }
            if (secondElement != null)
            {
                Remove(SecondPartName);
            }
        }
        // Assigned last because each Add7 or Remove above runs OnDocumentChanging, which resets
        // the cache to default.
        locale = (CachedValue<AccessFlags>)value;
    }

    private void OnDocumentChanging(object sender, XObjectChangeEventArgs e)
    {
        isDirty = true;
        // The Changing event fires before the change, so the sender is still attached and the
        // counts below include the element about to leave.
        if (e.ObjectChange == XObjectChange.Remove)
        {
            XElement element = sender as XElement;
            // A group with exactly one child is about to become empty; if the whole store also
            // holds only that one child, Reset drops everything, otherwise just the emptied group
            // is removed.
            if (element != null && element.Parent.Name == GroupName && System.Linq.Enumerable.Count(element.Parent.Elements()) == 1)
            {
                if (CountChildElements() == 1)
                {
                    Reset();
                }
                else
                {
                    element.Parent.Remove();
                }
            }
        }
        // Any edit may touch the locale elements, so the cache is always dropped and rebuilt on
        // the next GetLocale.
        locale = default(CachedValue<AccessFlags>);
    }

    private static XDocument CreateDocument(string id)
    {
        // Builds a document with a processing instruction on each side of the root. The root
        // declares its namespace with the same prefix string NamespacePrefixes holds, carries the
        // given id, and contains an empty list element declaring its own namespace.
        return new XDocument(new object[]
        {
            new XProcessingInstruction(StringTable.bvwc(-1061128612), StringTable.bvwc(-1061128622)),
            new XElement(RootName, new object[]
            {
                new XAttribute(XNamespace.Xmlns + StringTable.bvwc(-1060723277), (object)RootNamespace),
                new XAttribute(RootNamespace + StringTable.bvwc(-1061128197), (object)id),
                new XElement(ListName, (object)new XAttribute(XNamespace.Xmlns + StringTable.bvwc(-1061128697), (object)ListNamespace))
            }),
            new XProcessingInstruction(StringTable.bvwc(-1061128612), StringTable.bvwc(-1061128241))
        });
    }

    private static string GetDefaultPrefix(XNamespace ns)
    {
        if (NamespacePrefixes.TryGetValue(ns, out string prefix))
        {
            return prefix;
        }
        // Namespaces outside NamespacePrefixes all share this one fallback prefix.
        return StringTable.bvwc(-1060846524);
    }

    IEnumerator<XElement> IEnumerable<XElement>.GetEnumerator()
    {
        return GetElementEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetElementEnumerator();
    }

    /// <summary>
    /// Walks two levels: an enumerator over groups and, for the current group, an enumerator over
    /// its direct children.
    /// </summary>
    public struct ChildElementEnumerator : IEnumerator<XElement>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEnumerable<XElement> groups;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerator<XElement> groupEnumerator;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerator<XElement> childEnumerator;

        internal ChildElementEnumerator(IEnumerable<XElement> groups)
        {
            this.groups = groups;
            // A null group sequence leaves groupEnumerator null, so MoveNext returns false
            // immediately.
            groupEnumerator = this.groups?.GetEnumerator();
            childEnumerator = null;
        }

        public XElement Current => childEnumerator.Current;

        public bool MoveNext()
        {
            if (groupEnumerator == null)
            {
                return false;
            }
            while (true)
            {
                // When a group's children run out, the inner enumerator is set to null and the
                // loop moves to the next group, so empty groups are skipped.
                if (childEnumerator == null)
                {
                    if (groupEnumerator.MoveNext())
                    {
                        childEnumerator = groupEnumerator.Current.Elements().GetEnumerator();
                    }
                    else
                    {
                        // Clearing the group enumerator makes every later MoveNext return false
                        // without touching the groups again.
                        groupEnumerator = null;
                        return false;
                    }
                }
                if (childEnumerator.MoveNext())
                {
                    return true;
                }
                childEnumerator = null;
            }
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current => Current;

        void IEnumerator.Reset()
        {
            // Restarting recreates the group enumerator from the stored sequence rather than
            // resetting the old one.
            groupEnumerator = groups?.GetEnumerator();
            childEnumerator = null;
        }
    }
}

internal sealed class PolarConverter2
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public dnp ToCartesian(in ikv source)
    {
        // The first and fourth components are copied unchanged; only the second (as magnitude) and
        // the third (as angle) are converted.
        float lightness = source.bujk;
        float chroma = source.bujl;
        // The angle goes through AngleConverter.biac before MathF.Cos and MathF.Sin. Those take
        // radians, so for magnitude 2 and a converted angle of 0 the result is x = 2, y = 0.
        float angle = AngleConverter.biac(source.bujm);
        float x = chroma * MathF.Cos(angle);
        float y = chroma * MathF.Sin(angle);
        return new dnp(lightness, x, y, source.bujn);
    }
}

internal sealed class CspSignatureProvider : PrivateKeyParameter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CspParameters parameters;

    internal CspSignatureProvider(CspParameters param)
    {
        parameters = param;
    }

    /// <summary>
    /// Each call builds a new provider from the stored parameters and disposes it after signing;
    /// the hash must already be computed.
    /// </summary>
    public override byte[] __neefcce62f8a59543d607b55e(byte[] hash, string hashAlgorithm, object options)
    {
        int providerType = parameters.ProviderType;
        switch (providerType)
        {
            case 1:
                // For provider type 1 the hash algorithm name is resolved through
                // DigestAlgorithm2.oeg.sxo, and a fixed default name is used when no match is
                // found.
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(parameters))
                {
                    return rsa.SignHash(hash, DigestAlgorithm2.oeg.sxo(hashAlgorithm)?.Value ?? StringTable.bvwc(-1060771705));
                }
            case 13:
                // For provider type 13, DSA signs without a hash algorithm name; any other
                // provider type throws NotSupportedException.
                using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider(parameters))
                {
                    return dsa.CreateSignature(hash);
                }
            default:
                throw new NotSupportedException(StringTable.bvwc(-1060770431));
        }
    }
}

internal sealed class WaveletFilter : aeu
{
    private static readonly float[] LowPassCoefficients = new float[] { 0.5f, 1f, 0.5f };

    /// <summary>
    /// Analysis coefficients are fixed: three low-pass taps and five high-pass taps.
    /// </summary>
    private static readonly float[] HighPassCoefficients = new float[] { -0.125f, -0.25f, 0.75f, -0.25f, -0.125f };

    public WaveletFilter()
    {
    }

    public override int GetAnalysisLowLength()
    {
        return 2;
    }

    public override int GetAnalysisHighLength()
    {
        return 2;
    }

    public override int GetAnalysisLowOrigin()
    {
        return 1;
    }

    public override int GetAnalysisHighOrigin()
    {
        return 1;
    }

    public override int GetSynthesisLowOrigin()
    {
        return 1;
    }

    public override int GetSynthesisHighOrigin()
    {
        return 1;
    }

    public override int GetSynthesisLowLength()
    {
        return 2;
    }

    public override int GetSynthesisHighLength()
    {
        return 2;
    }

    public override int GetPaddingSize()
    {
        return Phase.Start;
    }

    public override bool __ndfe508d186f83db34a19c8c2()
    {
        return true;
    }

    public override int GetChannelCount()
    {
        return 1;
    }

    public override void __neea15128d7e0cefe4ceb003d(int[] source, int sourceOffset, int length, int sourceStep, int[] low, int lowOffset, int lowStep, int[] high, int highOffset, int highStep)
    {
        // In C# the shift binds looser than addition, so "a + b >> 1" is (a + b) >> 1. High values
        // are odd samples minus the floored mean of their even neighbours; low values are even
        // samples plus a rounded quarter of the adjacent highs. Example with length 4 and samples
        // 10, 12, 14, 20: highs 0 and 6, lows 10 and 16.
        int doubleStep = 2 * sourceStep;
        int sourceIndex = sourceOffset + sourceStep;
        int highIndex = highOffset;
        for (int i = 1; i < length - 1; i += 2)
        {
            high[highIndex] = source[sourceIndex] - (source[sourceIndex - sourceStep] + source[sourceIndex + sourceStep] >> 1);
            sourceIndex += doubleStep;
            highIndex += highStep;
        }
        // For even lengths, the last odd sample has no right neighbour, so its left neighbour is
        // used twice.
        if (length % 2 == 0)
        {
            high[highIndex] = source[sourceIndex] - ((source[sourceIndex - sourceStep] << 1) >> 1);
        }
        sourceIndex = sourceOffset;
        int lowIndex = lowOffset;
        highIndex = highOffset;
        // The first even sample has one high neighbour, so (h + 1) >> 1 stands for the mirrored
        // (2h + 2) >> 2; a single sample is copied to low unchanged.
        if (length > 1)
        {
            low[lowIndex] = source[sourceIndex] + (high[highIndex] + 1 >> 1);
        }
        else
        {
            low[lowIndex] = source[sourceIndex];
        }
        sourceIndex += doubleStep;
        lowIndex += lowStep;
        highIndex += highStep;
        for (int i = 2; i < length - 1; i += 2)
        {
            low[lowIndex] = source[sourceIndex] + (high[highIndex - highStep] + high[highIndex] + 2 >> 2);
            sourceIndex += doubleStep;
            lowIndex += lowStep;
            highIndex += highStep;
        }
        // For odd lengths above 2, the last even sample mirrors its one left high, in the same way
        // as the first sample.
        if (length % 2 == 1 && length > 2)
        {
            low[lowIndex] = source[sourceIndex] + ((high[highIndex - highStep] << 1) + 2 >> 2);
        }
    }

    /// <summary>
    /// Here the roles are swapped: highs come from even-position samples and lows from odd-position
    /// samples. The first high is s0 - s1, and a lone sample yields s0 &lt;&lt; 1; for example, 5
    /// gives 10.
    /// </summary>
    public override void InverseLift(int[] source, int sourceOffset, int length, int sourceStep, int[] low, int lowOffset, int lowStep, int[] high, int highOffset, int highStep)
    {
        int doubleStep = 2 * sourceStep;
        int sourceIndex = sourceOffset;
        int highIndex = highOffset;
        if (length > 1)
        {
            high[highIndex] = source[sourceIndex] - source[sourceIndex + sourceStep];
        }
        else
        {
            high[highIndex] = source[sourceIndex] << 1;
        }
        sourceIndex += doubleStep;
        highIndex += highStep;
        if (length > 3)
        {
            for (int i = 2; i < length - 1; i += 2)
            {
                high[highIndex] = source[sourceIndex] - (source[sourceIndex - sourceStep] + source[sourceIndex + sourceStep] >> 1);
                sourceIndex += doubleStep;
                highIndex += highStep;
            }
        }
        // For odd lengths, the last even sample only has a left neighbour, so its high is the
        // plain difference.
        if (length % 2 == 1 && length > 1)
        {
            high[highIndex] = source[sourceIndex] - source[sourceIndex - sourceStep];
        }
        sourceIndex = sourceOffset + sourceStep;
        int lowIndex = lowOffset;
        highIndex = highOffset;
        for (int i = 1; i < length - 1; i += 2)
        {
            low[lowIndex] = source[sourceIndex] + (high[highIndex] + high[highIndex + highStep] + 2 >> 2);
            sourceIndex += doubleStep;
            lowIndex += lowStep;
            highIndex += highStep;
        }
        // For even lengths, the last odd sample has only one high to its right, which is doubled
        // in place of a missing second one.
        if (length > 1 && length % 2 == 0)
        {
            low[lowIndex] = source[sourceIndex] + ((high[highIndex] << 1) + 2 >> 2);
        }
    }

    public override float[] GetLowPassCoefficients()
    {
        return LowPassCoefficients;
    }

    public override float[] GetHighPassCoefficients()
    {
        return HighPassCoefficients;
    }

    public override bool IsValidExtent(int lowLength, int highLength, int offset)
    {
        // Even offsets need at least two low and one high value; odd offsets need at least two of
        // each.
        if (offset % 2 == 0)
        {
            if (lowLength >= 2 && highLength >= 1)
            {
                return true;
            }
        }
        else if (lowLength >= 2 && highLength >= 2)
        {
            return true;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        // Any WaveletFilter instance equals any other, since the filter has no per-instance state.
        return obj == (object)this || obj is WaveletFilter;
    }

    public override string ToString()
    {
        return StringTable.bvwc(-1060667646);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
#pragma warning restore CS8981
