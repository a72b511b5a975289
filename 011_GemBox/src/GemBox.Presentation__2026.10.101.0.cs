/*
 * Holds several independent internal pieces of the presentation library. PlanarFrameConverter
 * copies an 8×8 tile of pixels, converts it into packed pixel records and splits those records
 * into three float planes, using AVX2 when SimdHelpers.soy() allows and a scalar loop otherwise.
 * DocumentReaderBase opens a document from a path or a stream and, when the read stream yields an
 * encryption dictionary, installs a filter built from it. FormulaResolver picks, among a node's
 * ancestors, the one whose acbr().sol() lies closest below a position and formats an integer taken
 * from it. The two custom-property classes move the document's custom properties into and out of a
 * property set, and CachedScope pairs a render canvas with a shared concurrent cache.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

internal ref partial struct PlanarFrameConverter<T0> where T0 : unmanaged, IPixel<T0> {
    /// <summary>
    /// Allocates the scratch buffers once so that every ConvertBlock call reuses them: 64 pixels
    /// for one 8×8 tile, and a byte buffer of 192 + SimdHelpers.soz() bytes viewed as PixelData
    /// records. The three float planes start zeroed.
    /// </summary>
    public PlanarFrameConverter(ImageSource2<T0> source)
    { 
        adfl = default(FloatPlane);
        adfm = default(FloatPlane);
        adfn = default(FloatPlane);
        adfo = MemoryExtensions.AsSpan<T0>(new T0[64]);
        // The AVX2 path loads 32 bytes at byte offsets 0, 24, …, 168, so its last load ends at
        // byte 200. The buffer must be long enough past byte 192 for that load to stay inside it.
        adfp = MemoryMarshal.Cast<byte, PixelData>(MemoryExtensions.AsSpan<byte>(new byte[192 + SimdHelpers.soz()]));
        adfq = new BoxSize(source.bzgr(), source.bzgt());
        adfr = RenderScheduler.avsm((ImageInfo) source);
    }
    private static BoxSize GetBlockSize()
    {
        return new BoxSize(8, 8);
    }
    public void ConvertBlock(int xOffset, int yOffset, ref Canvas<T0> destination)
    {
        // Fills adfo with the 8×8 tile whose corner is (xOffset, yOffset), passing adfq, the
        // source's size, along with it.
        TileProcessor<T0>.atmj(destination, adfo, new Anchor2(xOffset, yOffset), PlanarFrameConverter<T0>.GetBlockSize(), adfq);
        // Converts the 64 pixels into packed records in adfp using the scheduler chosen in the
        // constructor. The float split below reads only adfp.
        ScanlineConverter<T0>.cfzd.__n0a76311fca06fd9f194f9828(adfr, adfo, adfp);
        ref FloatPlane dctRef1 = ref adfl;
        ref FloatPlane dctRef2 = ref adfm;
        ref FloatPlane dctRef3 = ref adfn;
        if (SimdHelpers.soy())
        {
            PlanarFrameConverter<T0>.ConvertAvx2(adfp, ref dctRef1, ref dctRef2, ref dctRef3);
            return;
        }
        PlanarFrameConverter<T0>.ConvertScalar(adfp, ref dctRef1, ref dctRef2, ref dctRef3);
        return;
    }
    /// <summary>
    /// Each iteration handles one row of eight records. It loads 32 bytes starting 24 bytes further
    /// than the previous row, reorders them with the 32-bit permutation mask from spa() and the
    /// byte shuffle mask from spb(), zero-extends the bytes to 32 bits and converts them to float.
    /// Which bytes land in each plane depends entirely on those two masks. Row i writes vector i of
    /// each plane, so eight rows fill 64 floats per plane.
    /// </summary>
    private static unsafe void ConvertAvx2(Span<PixelData> valueBlock, ref FloatPlane dataBlock1, ref FloatPlane dataBlock2, ref FloatPlane dataBlock3)
    {
        nint index;
        Vector256<byte> zeroV256UI;
        Vector256<byte> vector2565;
        ref Vector256<byte> valueReference1 = ref Unsafe.As<PixelData, Vector256<byte>>(ref MemoryMarshal.GetReference<PixelData>(valueBlock));
        ref Vector256<float> dataReference1 = ref dataBlock1.zuk;
        ref Vector256<float> dataReference2 = ref dataBlock2.zuk;
        ref Vector256<float> dataReference3 = ref dataBlock3.zuk;
        zeroV256UI = Vector256.AsByte<int>(Vector256.Create(0));
        Vector256<uint> vector2563 = Unsafe.As<byte, Vector256<uint>>(ref MemoryMarshal.GetReference<byte>(SimdHelpers.spa()));
        Vector256<byte> vector2564 = Unsafe.As<byte, Vector256<byte>>(ref MemoryMarshal.GetReference<byte>(SimdHelpers.spb()));
        for (index = 0; index < 8; ++index)
        {
            Vector256<byte> vector2562;
            Vector256<byte> vector25610;
            vector2562 = Avx2.Shuffle(Vector256.AsByte<uint>(Avx2.PermuteVar8x32(Vector256.AsUInt32<byte>(Unsafe.AddByteOffset<Vector256<byte>>(ref valueReference1, 24 * index)), vector2563)), vector2564);
            // Interleaving with a zero vector widens the unsigned bytes without sign extension.
            vector25610 = Avx2.UnpackLow(vector2562, zeroV256UI);
            vector2565 = Avx2.UnpackHigh(vector2562, zeroV256UI);
            // UnpackLow and UnpackHigh work within each 128-bit half, so each of the three results
            // gathers four values from each half. The high-of-high combination is never computed.
            Unsafe.Add<Vector256<float>>(ref dataReference1, index) = Avx.ConvertToVector256Single(Vector256.AsInt32<byte>(Avx2.UnpackLow(vector25610, zeroV256UI)));
            Unsafe.Add<Vector256<float>>(ref dataReference2, index) = Avx.ConvertToVector256Single(Vector256.AsInt32<byte>(Avx2.UnpackHigh(vector25610, zeroV256UI)));
            Unsafe.Add<Vector256<float>>(ref dataReference3, index) = Avx.ConvertToVector256Single(Vector256.AsInt32<byte>(Avx2.UnpackLow(vector2565, zeroV256UI)));
        }
        return;
    }
    /// <summary>
    /// Reads the 64 records in order and stores avvw, avvx and avvy as floats in planes one, two
    /// and three at the same index.
    /// </summary>
    private static void ConvertScalar(Span<PixelData> valueBlock, ref FloatPlane dataBlock1, ref FloatPlane dataBlock2, ref FloatPlane dataBlock3)
    {
        PixelData dctRef;
        int dctRef4;
        ref PixelData valueReference1 = ref MemoryMarshal.GetReference<PixelData>(valueBlock);
        for (dctRef4 = 0; dctRef4 < 64; ++dctRef4)
        {
            dctRef = Unsafe.Add<PixelData>(ref valueReference1, (nint) dctRef4);
            dataBlock1[dctRef4] = (float) dctRef.avvw;
            dataBlock2[dctRef4] = (float) dctRef.avvx;
            dataBlock3[dctRef4] = (float) dctRef.avvy;
        }
        return;
    }
}

internal abstract partial class DocumentReaderBase : DocumentBase {
    internal DocumentReaderBase(Uri uri, Stream stream, LoadOptions spreadsheetMode) : this(new ResourceWrapper(new BackingStream(uri, stream, !spreadsheetMode.atwc())), spreadsheetMode) { }
    internal DocumentReaderBase(string path, LoadOptions spreadsheetMode) : this(new ResourceWrapper(BackingStream.afbk(path, false, !spreadsheetMode.atwc())), spreadsheetMode) { }
    /// <summary>
    /// Both public constructors chain here after wrapping their source in a ResourceWrapper, so the
    /// options are stored once per instance.
    /// </summary>
    private DocumentReaderBase(ResourceWrapper packageFileName, LoadOptions spreadsheetMode) : base(packageFileName) {
        SetOptions(spreadsheetMode);
    }

    /// <summary>
    /// A non-null stream always wins. The path is then ignored, and uri is used only together with
    /// the stream.
    /// </summary>
    internal static DocumentReaderBase Create(string path, Stream stream, Uri uri, LoadOptions spreadsheetMode) {
        
        return stream != null 
                       ? (DocumentReaderBase) new DefaultDocumentReader(uri, stream, spreadsheetMode)
                       : new DefaultDocumentReader(path, spreadsheetMode);
    }

    protected internal LoadOptions GetOptions() {
        return adhe;
    }

    private void SetOptions(LoadOptions spreadsheetMode) {
        
        adhe = spreadsheetMode;
    }

    /// <summary>
    /// The parser reads the raw base stream and uses options from LoadOptions.atwr(), not the
    /// options this reader holds.
    /// </summary>
    protected sealed override CrossReferenceParser CreateContext(){
		
		return new CrossReferenceParser(aqou().GetBaseStream(), LoadOptions.atwr());
					}

	protected override ProtectionSettings __nd6d9fbf041bc89abbf0373ab(){
		
		return aqou().GetXref().ReadStartXref();
					}

	protected override void __n53dd06269c2ffe3a1efff79f() {
        
        SetUpEncryption();
    }

    /// <summary>
    /// Always ends by calling SetValuesAndFilter. When no dictionary is found, both arguments are
    /// null and no filter is set. When a dictionary exists, GetOptions().atwk() chooses the filter.
    /// Either the string from biqd() is passed with the dictionary to atwo and a filter stream is
    /// built at once for the document's version range, or a DefaultLayoutProcessor receives the
    /// dictionary, the options and the package.
    /// </summary>
    private void SetUpEncryption() {
        
        PdfDictionary iWorkbookPart = aqou().GetReadStream().cfsf.__nad9bbb4e9be50058566b3754();
        IStreamFilter iYearItemStream = null;
        
        if (iWorkbookPart != null) {
            // The dictionary is replaced by the result of bikr(false), and blgl() is called before
            // EncryptionDictionary.Create reads it. That same object is the one SetValuesAndFilter
            // receives.
            iWorkbookPart = iWorkbookPart.bikr(false);
            iWorkbookPart.blgl();
            EncryptionDictionary iYearItemPart = EncryptionDictionary.Create(iWorkbookPart);
            
            if (GetOptions().atwk()) {
                PdfString iXlWorkbook = aqou().GetReadStream().biqd();
                GetOptions().atwo(iXlWorkbook, iYearItemPart);
                iYearItemStream = iYearItemPart.CreateFilterStream(iXlWorkbook, new PdfVersion?(aqou().GetDictionary().ToVersionRange()));
            } else {
                iYearItemStream = new DefaultLayoutProcessor(iYearItemPart, GetOptions(), aqou());
            }
        }
        
        aqou().SetValuesAndFilter(iWorkbookPart, iYearItemStream);
    }
}

internal sealed partial class FormulaResolver : FormulaResolverBase {
    public FormulaResolver() {
    }

    /// <summary>
    /// Stores group.bpwb in logicalPosition for the caller, and a negative value returns a fixed
    /// string-table message at once. Otherwise the result is null, and endTag is set only when
    /// resourceCollection and its title are both non-null.
    /// </summary>
    protected override string
        ResolveReference(bool isTextAttribute, Geometry3 group, FormulaContext container, ref RenderState resourceCollection, ref string startTagWithAttributes, ref string endTag, ref int logicalPosition) {
        
        logicalPosition = group.bpwb;
        if (logicalPosition < 0) {
            return StringTable.bvwc(-1060876430);
        }
        if (resourceCollection?.GetTitle() != null) {
            endTag = ResolveNameAtDepth(this, resourceCollection.GetSlot(), bqlt());
        }

        return null;
    }

    /// <summary>
    /// Searches in offset order. For i = 0 … logicalPosition it walks the ancestors again and
    /// returns the first one with a non-null acbt() where logicalPosition minus acbr().sol() equals
    /// i. With position 4 and ancestors at sol 1 then 3, the sol-3 ancestor matches at i = 1 even
    /// though it comes later in the walk. Any negative position, or no match at all, gives null.
    /// </summary>
    internal static string ResolveNameAtDepth(ChainedNode firstNode, int logicalPosition, string urlScheme) {
        if (logicalPosition == -1) return null;

        for (int i = 0; i <= logicalPosition; i++) {
            foreach (ElementItem wnode in EnumerateAncestors(firstNode)) {
                if (wnode.acbt() != null) {
                    if (logicalPosition - wnode.acbr().sol() == i) {
                        // The formatted value is element bkij() of bkif(), with bkih() and
                        // urlScheme passed as the other formatting arguments.
                        return IntegerFormatter.FormatInteger(wnode.acbt().bkif()[wnode.acbt().bkij()], wnode.acbt().bkih(), urlScheme);
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns an unstarted enumerable in state -2 that holds the start node. Each foreach calls
    /// GetEnumerator anew, so every pass in ResolveNameAtDepth starts again from the same node.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<ElementItem> EnumerateAncestors(ChainedNode node) {
        FormulaResolver.AncestorEnumerator dctRef = new FormulaResolver.AncestorEnumerator(-2);
        dctRef.adjb = node;
        return dctRef;
    }

    /// <summary>
    /// Climbs through Parent() and aqlr() until it reaches a parent whose aqlr() is a
    /// ContainerBlock whose list is that same parent object. It then returns that list and the
    /// index of the current node in it, which may be -1 if IndexOf misses. If the chain ends first,
    /// index is -1 and the result is null.
    /// </summary>
    private static ItemList3 FindOwnerList(ChainedNode node, out int index) {
        while (true) {
            CollectionRoot parent = node.Parent();
            if (parent != null) {
                ContainerBlock parentAsGroup;
                parentAsGroup = parent.aqlr() as ContainerBlock;
                if (parentAsGroup != null && object.ReferenceEquals(parent, parentAsGroup.__n64cf5277ffad446bb40b5469())) {
                    index = parentAsGroup.__n64cf5277ffad446bb40b5469().IndexOf((LayoutItem) node);
                    return parentAsGroup.__n64cf5277ffad446bb40b5469();
                }

                node = parent.aqlr();
                continue;
            }

            break;
        }

        index = -1;
        return null;
    }

    private sealed partial class AncestorEnumerator : System.Collections.Generic.IEnumerable<ElementItem>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<ElementItem>, System.Collections.IEnumerator, System.IDisposable {
        /// <summary>
        /// The state is -2 for an unstarted enumerable and 0 for an enumerator handed out by
        /// GetEnumerator. The creating thread's id is kept so that only that thread may reuse this
        /// instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerHidden]
        public AncestorEnumerator(int __state) {
            this.adix = __state;
            this.adiz = global::System.Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// States 3 and -3 run the first cleanup, and 5 and -4 run the second. Both set the state
        /// to -1 and dispose adje if it is set. Afterwards adjc and adje are cleared and the state
        /// goes back to -2.
        /// </summary>
        [global::System.Diagnostics.DebuggerHidden]
        void global::System.IDisposable.Dispose() {
            int dctRef = this.adix;
            if (dctRef == -3 || dctRef == 3) {
                this.FinallyFirst();
            } else if (dctRef == -4 || dctRef == 5) {
                this.FinallySecond();
            }

            this.adjc = null;
            this.adje = null;
            this.adix = -2;
        }

        private void FinallyFirst() {
            this.adix = -1;
            if (this.adje != null) {
                this.adje.Dispose();
            }
        }

        private void FinallySecond() {
            this.adix = -1;
            if (this.adje != null) {
                this.adje.Dispose();
            }
        }
        ElementItem System.Collections.Generic.IEnumerator<ElementItem>.Current {
            [global::System.Diagnostics.DebuggerHidden]
            get {
                return this.adiy;
            }
        }

        [global::System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset() {
            throw new global::System.NotSupportedException();
        }
        object System.Collections.IEnumerator.Current {
            [global::System.Diagnostics.DebuggerHidden]
            get {
                return this.adiy;
            }
        }

        /// <summary>
        /// The first call on the creating thread, while still at -2, reuses this object and moves
        /// it to state 0. Any other call gets a new instance, so repeated or cross-thread
        /// enumerations share no state. In both cases the start node is copied from adjb to adja.
        /// </summary>
        [global::System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<ElementItem> System.Collections.Generic.IEnumerable<ElementItem>.GetEnumerator() {
            FormulaResolver.AncestorEnumerator dctRef3;
            if (this.adix == -2 && this.adiz == global::System.Environment.CurrentManagedThreadId) {
                this.adix = 0;
                dctRef3 = this;
            } else {
                dctRef3 = new FormulaResolver.AncestorEnumerator(0);
            }

            dctRef3.adja = this.adjb;
            return dctRef3;
        }

        [global::System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return ((System.Collections.Generic.IEnumerable<ElementItem>) this).GetEnumerator();
        }
    }
}

internal sealed partial class CustomPropertiesLoader : ElementParser {
    public CustomPropertiesLoader(PresentationWriter ownerPackageFormat, NodeItem resourcePool) : base(resourcePool) {
        
        adpp = ownerPackageFormat;
    }
    [SpecialName]
    public override object GetCustomProperties(){
		
		return adpp.GetDocument().DocumentProperties.Custom;
					}
				
[SpecialName]
protected override ResourceLoader __ne031907c2ee4b1bbba445dc8(){
		
		return adpp;
					}
				
	/// <summary>
	/// Entries with an empty name, or a name already present, are skipped. An existing property
	/// therefore keeps its value, and the first of duplicate names wins.
	/// </summary>
	protected override void ApplyResult(CustomPropertyList propertySet) {
        
        object propertyValue;
        string propertyName;

        GemBox.Presentation.CustomDocumentPropertiesDictionary properties = adpp.GetDocument().DocumentProperties.Custom;

        foreach (TokenInfo metaProperty in propertySet)
        {
            propertyName = metaProperty.GetText();

            if (! string.IsNullOrEmpty(propertyName) && ! properties.ContainsKey(propertyName)) {
                propertyValue = metaProperty.GetValue();

                IContentProvider propertyValueVariant;
                propertyValueVariant = propertyValue as IContentProvider;

                // Values that report their own kind are converted with the invariant culture.
                // Empty becomes null, the integer kinds become int or uint, both string kinds
                // become string, FileTime becomes DateTime and Currency becomes decimal. Any other
                // kind leaves the value unchanged.
                if (propertyValueVariant != null) {
                    switch (propertyValueVariant.GetContent()) {
                    case ContentStream.Empty:
                        propertyValue = null;
                        break;
                    case ContentStream.Integer:
                        propertyValue = ((IConvertible) propertyValue).ToInt32(CultureInfo.InvariantCulture);
                        break;
                    case ContentStream.UnsignedInteger:
                        propertyValue = ((IConvertible) propertyValue).ToUInt32(CultureInfo.InvariantCulture);
                        break;
                    case ContentStream.BasicString:
                    case ContentStream.LPWSTR:
                        propertyValue = ((IConvertible) propertyValue).ToString(CultureInfo.InvariantCulture);
                        break;
                    case ContentStream.FileTime:
                        propertyValue = ((IConvertible) propertyValue).ToDateTime(CultureInfo.InvariantCulture);
                        break;
                    case ContentStream.Currency:
                        propertyValue = ((IConvertible) propertyValue).ToDecimal(CultureInfo.InvariantCulture);
                        break;
                    }
                }

                // GetTypeCode yields Empty (0) for null and Object (1) for non-primitive types, so
                // only values whose type code is above Object are added. For example, an Empty
                // kind turned into null is dropped, while an Integer kind converted to int (code
                // 9) is added.
                System.TypeCode dctRef = Type.GetTypeCode(propertyValue?.GetType());
                if ((uint) dctRef > 1U) {
                    properties.Add(propertyName, propertyValue);
                }
            }
        }

        return;
    }
}

internal sealed partial class CachedScope<T0> : CacheBase where T0 : unmanaged, IPixel<T0> {
    /// <summary>
    /// With is3d the given canvas becomes the working canvas at once. Otherwise aefr stays null
    /// until the accessor below creates it.
    /// </summary>
    public CachedScope(RenderContext2 chartModel, Canvas3<T0> document, bool is3d) {
        aeft = new ConcurrentDictionary<object, object>();
        aefs = chartModel;
        aefp = is3d;
        aefq = document;
        if (aefp) {
            aefr = document;
        }
    }

    [SpecialName]
    public RenderContext2 GetSource() {
        return aefs;
    }

    [SpecialName]
    public IDictionary<object, object> GetCache() {
        return aeft;
    }
    internal Canvas3<T0> CachedEngine {
        get {
            return aefr;
        }

        set {
            aefr = value;
        }
    }

    /// <summary>
    /// In the non-3D case the working canvas is created from the document canvas through bwfu() on
    /// the first call and then reused. In the 3D case aefr is returned as it stands, including any
    /// value assigned through CachedEngine.
    /// </summary>
    public Canvas3<T0> __nfbb3cfce424268352e5cfeff() {
        
        if (! aefp && aefr == null) {
            aefr = aefq.bwfu();
        }
        
        return aefr;
    }

    public BoxSize GetSize() {
        return ResolveCalculator().ariq();
    }

    public CacheBase CreateViewFor(ExpressionArg shape) {
        return __n2c1966897f8ba97701981968(shape, ResolveCalculator());
    }

    /// <summary>
    /// Prefers the working canvas and falls back to the document canvas, so GetSize and
    /// CreateViewFor follow whichever canvas currently exists.
    /// </summary>
    internal BoxRect ResolveCalculator() {
        Canvas3<T0> aCanvasRenderer = aefr;
        return aCanvasRenderer == null ? GeometryExtensions.ToBoxRect(aefq) : GeometryExtensions.ToBoxRect(aCanvasRenderer);
    }
}
    
internal sealed partial class CustomPropertiesExporter : PropertySetWriter {
    public CustomPropertiesExporter(PresentationExporter ownerPresentation)
    : base(CreatePropertiesPart(ownerPresentation.awkt())) {
        
        aeja = ownerPresentation;
    }

    /// <summary>
    /// Creates the part through anfb using values from TextStyles.aggl and registers it in the
    /// package entries under blou() before the base writer receives it.
    /// </summary>
    private static NodeItem CreatePropertiesPart(SourceNode ownerDocument){
		
		NodeItem dataPackagePart = ownerDocument.GetChildren().anfb(TextStyles.aggl.blpc(), TextStyles.aggl.blow(), true, true, false);
		ownerDocument.GetEntries().arzj(TextStyles.aggl.blou(), dataPackagePart);
		return dataPackagePart;
	}

[SpecialName]
public override object GetCustomPropertyDictionary(){
		
		return aeja.GetDocument().DocumentProperties.Custom;
					}

[SpecialName]
protected override PartWriter GetDocumentSource(){
		
		return aeja;
					}

	/// <summary>
	/// Builds a new list on each call, with one entry per custom property in the dictionary's
	/// enumeration order, all under the same format id parsed from the string table. Identifiers
	/// start at 2 and rise by one, so three properties get 2, 3 and 4.
	/// </summary>
	protected override CustomPropertyList GetEntries() {
        
        CustomPropertyList propertySet = new CustomPropertyList();
        
        GemBox.Presentation.CustomDocumentPropertiesDictionary properties = aeja.GetDocument().DocumentProperties.Custom;
        iid customFormatId = (iid) new System.Guid(StringTable.bvwc(-1060680825));
        int propertyId = 2;

        foreach (KeyValuePair<string, object> customProperty in properties) {
            propertySet.urd(new TokenInfo(propertyId++, customFormatId, customProperty.Key, customProperty.Value));
        }
        
        return propertySet;
    }
}
