/*
 * Several separate helpers live here. EntryTable reads a count and a list of 16-bit offsets, then
 * loads a GlyphIndexTable at each offset measured from the table's start. DrawingSession keeps its
 * construction settings and lazily created shared data, and builds drawing contexts only for
 * PdfPage targets, remembering the page it is drawing on. DelegatingSource forwards nearly every
 * call to its host, UInt32Copier copies 4-byte elements in unrolled blocks, and
 * DictionaryFormatter validates array entries before turning them into FontObject items.
 * HtmlLoader reads HTML either straight from a single MIME part or from a matching part inside a
 * MIME package.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.Document;
internal sealed class EntryTable
{
    private readonly GlyphIndexTable[] entries;

    private EntryTable(GlyphIndexTable[] entries)
    {
        this.entries = entries;
    }

    public GlyphIndexTable[] GetEntries()
    {
        return entries;
    }

    /// <summary>
    /// Reads all offsets into the pooled buffer first, because loading each GlyphIndexTable moves
    /// the reader away from the offset list. Offsets are relative to the table start: with offset
    /// 100 and an entry of 20, that table is loaded from 120. A count of 0 yields an empty table.
    /// </summary>
    public static EntryTable Read(BigEndianReader reader, long offset)
    {
        reader.SeekTo(offset, SeekOrigin.Begin);
        int count = reader.ReadEnumUInt16();
        PooledSpanBuffer<ushort> buffer = new PooledSpanBuffer<ushort>(count);
        Span<ushort> span;
        try
        {
            span = buffer.GetSpan();
            reader.ReadUInt16Into(span);
            GlyphIndexTable[] array = new GlyphIndexTable[count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = GlyphIndexTable.Load(reader, offset + span[i]);
            }

            return new EntryTable(array);
        }
        finally
        {
            // Returns the pooled buffer even when a GlyphIndexTable load throws.
            buffer.Dispose();
        }
    }
}
internal sealed partial class DrawingSession : DrawingSurface
{
    /// <summary>
    /// Starts null and is filled on the first GetSharedData call.
    /// </summary>
    private DecodeContext2 sharedData;

    private readonly bool firstFlag;

    private readonly bool secondFlag;

    private readonly object firstValue;

    private readonly object secondValue;

    private readonly DocumentSettings2 settings;

    private readonly bool isCompact;

    private PdfPage activeTarget;

    private auk renderer;

    private readonly Dictionary<CachedData, DecodeParmsKey> resourceMap = new Dictionary<CachedData, DecodeParmsKey>();

    private readonly Dictionary<object, FormXObject> objectMap = new Dictionary<object, FormXObject>();

    public DrawingSession(bool firstFlag, bool secondFlag, ImageCache cache, object firstValue, object secondValue, DocumentSettings2 settings, bool isCompact = false)
        : base(cache, false, false)
    {
        this.firstFlag = firstFlag;
        this.secondFlag = secondFlag;
        this.firstValue = firstValue;
        this.secondValue = secondValue;
        this.settings = settings;
        this.isCompact = isCompact;
    }

    public bool GetFirstFlag()
    {
        return firstFlag;
    }

    public bool GetSecondFlag()
    {
        return secondFlag;
    }

    public object GetFirstValue()
    {
        return firstValue;
    }

    public object GetSecondValue()
    {
        return secondValue;
    }

    public DocumentSettings2 GetSettings()
    {
        return settings;
    }

    public bool GetIsCompact()
    {
        return isCompact;
    }

    public PdfPage GetActiveTarget()
    {
        return activeTarget;
    }

    private void SetActiveTarget(PdfPage page)
    {
        activeTarget = page;
    }

    public auk GetRenderer()
    {
        return renderer;
    }

    internal void SetRenderer(auk value)
    {
        renderer = value;
    }

    /// <summary>
    /// The output surface is kept in the inherited sgc field, so the getter and setter share state
    /// with the base class.
    /// </summary>
    public SignatureField GetOutputSurface()
    {
        return this.sgc;
    }

    internal void SetOutputSurface(SignatureField value)
    {
        this.sgc = value;
    }

    public Dictionary<CachedData, DecodeParmsKey> GetResourceMap()
    {
        return resourceMap;
    }

    public Dictionary<object, FormXObject> GetObjectMap()
    {
        return objectMap;
    }

    /// <summary>
    /// The first call creates the shared data and caches it, so every later caller gets the same
    /// instance.
    /// </summary>
    public DecodeContext2 GetSharedData()
    {
        return sharedData ?? (sharedData = DecodeContext2.cwbs());
    }

    /// <summary>
    /// For any target that is not a PdfPage, this returns null and leaves the active target
    /// unchanged.
    /// </summary>
    protected override DrawingContextBase CreateDrawingContextCore(object target)
    {
        if (target is PdfPage page)
        {
            // The page is recorded before the context is built, so GetActiveTarget reports it
            // while the new context draws.
            SetActiveTarget(page);
            return new dla(page.GetContent(), this, null);
        }

        return null;
    }
}
internal sealed class DelegatingSource : IPageHost, IPageSource
{
    private readonly IPageHost host;

    private readonly IPageSource source;

    private readonly OriginKind mode;

    /// <summary>
    /// The mode is fixed here and never changes afterwards, whatever the host reports.
    /// </summary>
    public DelegatingSource(IPageHost host, IPageSource source, bool isSecondary = false)
    {
        this.host = host;
        this.source = source;
        mode = isSecondary ? OriginKind.Secondary : OriginKind.Primary;
    }

    [SpecialName]
    public CategoryDefinitions GetFallbackContext()
    {
        // The host's context wins. The wrapped source is consulted only when the host returns
        // null.
        return host.GetFallbackContext() ?? source.GetFallbackContext();
    }

    [SpecialName]
    public ContainerObject GetPrimaryState()
    {
        return host.GetPrimaryState();
    }

    [SpecialName]
    public void SetPrimaryState(ContainerObject value)
    {
        host.SetPrimaryState(value);
    }

    [SpecialName]
    public bool IsEnabled()
    {
        return host.IsEnabled();
    }

    [SpecialName]
    public bool IsVisible()
    {
        return host.IsVisible();
    }

    [SpecialName]
    public bool IsLocked()
    {
        return host.IsLocked();
    }

    [SpecialName]
    public bool IsDirty()
    {
        return host.IsDirty();
    }

    [SpecialName]
    public PdfDocument2 GetSecondaryState()
    {
        return host.GetSecondaryState();
    }

    [SpecialName]
    public OriginKind GetMode()
    {
        return mode;
    }

    [SpecialName]
    public PdfPage GetTarget()
    {
        return host.GetTarget();
    }

    [SpecialName]
    public FormNode GetStyle()
    {
        return host.GetStyle();
    }

    [SpecialName]
    public LayerSet GetMetrics()
    {
        return host.GetMetrics();
    }

    /// <summary>
    /// Layout goes to the host only, and the wrapped source is never updated.
    /// </summary>
    public void SetLayout(CategoryDefinitions definitions)
    {
        host.SetLayout(definitions);
    }
}
internal readonly struct UInt32Copier : cpv, IByteCodec
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    public byte __nf306109ba9e222fefa644c52()
    {
        return ByteTransform.Hasher.opo(3, 2, 1, 0);
    }

    /// <summary>
    /// Reinterprets the input as uint elements and writes each one as an esv value, with no bounds
    /// checks. The output must therefore hold at least input.Length / 4 such values. Trailing bytes
    /// beyond a multiple of 4 are skipped: a 26-byte input gives count 6, and its last 2 bytes are
    /// not copied.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> input, Span<byte> output)
    {
        ref uint source = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(input));
        ref esv destination = ref Unsafe.As<byte, esv>(ref MemoryMarshal.GetReference(output));
        int count = input.Length / 4;
        int remainder = BitMath.ouh(count);
        // Elements before blockEnd are copied four per loop pass. Those from blockEnd up to count
        // are copied one at a time by the second loop.
        int blockEnd = count - remainder;
        ref uint blockLimit = ref Unsafe.Add(ref source, blockEnd);
        ref uint end = ref Unsafe.Add(ref source, count);
        while (Unsafe.IsAddressLessThan(ref source, ref blockLimit))
        {
            Unsafe.Add(ref destination, 0) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 0));
            Unsafe.Add(ref destination, 1) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 1));
            Unsafe.Add(ref destination, 2) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 2));
            Unsafe.Add(ref destination, 3) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 3));
            // Both references advance by four elements so the next pass starts just after this
            // block.
            source = ref Unsafe.Add(ref source, 4);
            destination = ref Unsafe.Add(ref destination, 4);
        }

        while (Unsafe.IsAddressLessThan(ref source, ref end))
        {
            Unsafe.Add(ref destination, 0) = Unsafe.As<uint, esv>(ref Unsafe.Add(ref source, 0));
            source = ref Unsafe.Add(ref source, 1);
            destination = ref Unsafe.Add(ref destination, 1);
        }
    }
}
internal sealed class DictionaryFormatter : ResolverBase<FontObject>
{
    internal DictionaryFormatter(CategoryDefinitions definitions)
        : base(definitions, CategoryDefinitions.zpe)
    {
    }

    [SpecialName]
    protected override PdfKeyDescriptor GetRootKind()
    {
        return CategoryDefinitions.zpe;
    }

    protected override string GetLabel(FontObject font)
    {
        return ResourceStrings.GetString(-1865223737);
    }

    /// <summary>
    /// The cast assumes the operand is a dictionary, which GetValidationMessage checks first.
    /// </summary>
    private protected override FontObject CreateItem(Operand operand)
    {
        return FontObject.arjc((PdfDictionary)operand);
    }

    private protected override Operand ToEntry(FontObject font)
    {
        return font.GetDictionaryObject();
    }

    /// <summary>
    /// Returns null for a valid entry, otherwise an error message for the entry at index. The
    /// checks run in order and stop at the first failure: the operand must be a dictionary, its
    /// flag value must equal AccessFlags.Font, and the value read for FontObject.arik must be
    /// present and non-default.
    /// </summary>
    protected override string GetValidationMessage(Operand operand, int index)
    {
        if (operand.GetObjectType() != PdfObjectType.Dictionary)
        {
            return ErrorFactory.cfcv(index, GetRootKind().cgpn(), ArrayAccessor.cxvw(operand.GetObjectType()), ArrayAccessor.cxvw(PdfObjectType.Dictionary));
        }

        PdfDictionary dictionary = (PdfDictionary)operand;
        AccessFlags? flags = AnnotationExtensions.TryGetFlagValue(dictionary, true, false, AccessFlags.Font);
        if (flags.GetValueOrDefault() != AccessFlags.Font)
        {
            return ErrorFactory.cfcw(index, GetRootKind().cgpn(), AccessFlags.Font);
        }

        flags = AnnotationExtensions.TryGetRadioValue(dictionary, true, false, false, FontObject.arik);
        // A missing value and a default value are both rejected with the same message.
        if (!flags.HasValue || flags.GetValueOrDefault() == default(AccessFlags))
        {
            return ErrorFactory.cfcx(index, GetRootKind().cgpn(), ResourceStrings.GetString(-1865193199), FontObject.arik);
        }

        return null;
    }
}
/// <summary>
/// Supplies fixed names from resource strings, with an empty suffix.
/// </summary>
internal sealed class NamedStyleDefaults : NameProviderBase
{
    public NamedStyleDefaults(PackageNode package)
        : base(package, 0)
    {
    }

    [SpecialName]
    public override string __nfbc8493aaa8f6beada00efc3()
    {
        return ResourceStrings.GetString(-1865394278);
    }

    [SpecialName]
    public override string GetSecondName()
    {
        return ResourceStrings.GetString(-1865394633);
    }

    [SpecialName]
    public override string GetThirdName()
    {
        return ResourceStrings.GetString(-1865394589);
    }

    [SpecialName]
    public override string GetSuffix()
    {
        return string.Empty;
    }
}
internal static class HtmlLoader
{
    [Serializable]
    private sealed class StreamFilter
    {
        public static readonly StreamFilter Instance = new();

        /// <summary>
        /// Caches the delegate for Accepts so it is created once and reused by later loads.
        /// </summary>
        public static Func<PartContainer, bool> cachedFilter;

        /// <summary>
        /// Accepts only parts that are not read-only and whose content format is ExtensionFormat02.
        /// </summary>
        internal bool Accepts(PartContainer part)
        {
            if (!part.IsReadOnly() && part.GetContentFormat() == FileFormatRegistry.ExtensionFormat02)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Both stream and loadOptions must be non-null. A single HTML part is loaded directly with the
    /// given base address. Otherwise the container must be a package (the cast throws if it is
    /// not), and its matching part is loaded through a resource loader that can resolve images in
    /// the package.
    /// </summary>
    public static DocumentModel LoadDocument(Stream stream, string baseAddress, HtmlLoadOptions loadOptions)
    {
        ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
        ArgumentValidator.NotNull(loadOptions, ResourceStrings.GetString(-1865254999));
        PartContainer container = MimeSerializer.aqic(stream);
        if (container is ebr htmlPart)
        {
            // The single-part path passes baseAddress and the options through unchanged and builds
            // no package resolver.
            return HtmlImporter.LoadDocument(new MemoryStream(htmlPart.auhs()), baseAddress, loadOptions);
        }

        fow package = (fow)container;
        ebr mainPart = (ebr)package.Find(StreamFilter.cachedFilter ?? (StreamFilter.cachedFilter = StreamFilter.Instance.Accepts));
        if (mainPart == null)
        {
            // Raised when the package holds no writable part in the expected format.
            throw new ArgumentException(ResourceStrings.GetString(-1865348188));
        }

        // The base address in the options replaces the parameter when clas() is true.
        BaseUriResourceLoader uriLoader = new BaseUriResourceLoader(UriHelper.cuqw(loadOptions.clas() ? loadOptions.BaseAddress : baseAddress));
        PackageImageResolver resolver = new PackageImageResolver(package, mainPart, uriLoader);
        // When clar() is true, the package resolver is wrapped in an ImageLoaderDecorator.
        // Otherwise the resolver is used as is.
        IResourceLoader2 loader = (loadOptions.clar() ? ((IResourceLoader2)new ImageLoaderDecorator(loadOptions, resolver)) : ((IResourceLoader2)resolver));
        return HtmlImporter.LoadDocument(new MemoryStream(mainPart.auhs()), loader, loadOptions.Encoding, loadOptions.StyleMediaType);
    }
}
