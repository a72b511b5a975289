/*
 * Gathers helper code for document pages, PDF functions and JBIG2 decoding. PageExtensions sizes
 * images against requested dimensions, resolution and a pixel-area limit, with TryGetScaleToFit
 * supplying the shrink factor to ComputeScaledSize and ComputePixelBounds. It also saves a
 * document to a stream, to a file, or to a directory of one file per page built from page-range
 * views. FunctionBase wraps a PDF function dictionary, builds its evaluator lazily, shares it
 * through a document-level cache, and hands out delegates that either reuse one output buffer or
 * allocate on every call. Jbig2Document reads a JBIG2 byte stream, optionally preceded by global
 * segments, into a list of segments that all decode through one shared reader, and returns the
 * bitmap of page 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

// Helper classes
internal static class PageExtensions {
    /// <summary>
    /// Accepts only the seven format codes listed below, and every other value from GetFormat gives
    /// false. These are the same codes that the second switch of ResolveColorIntent remaps.
    /// </summary>
    public static bool IsImageSource(this ImageSource image) {
        switch (image.GetFormat()) {
            case 0:
            case 6:
            case 14:
            case 15:
            case 16:
            case 20:
            case 21:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Falls back to 300 when DpiX is NaN, so callers always get a number. Any other value,
    /// including zero or a negative number, passes through unchanged.
    /// </summary>
    public static double HorizontalResolution(this ImageSource fr) {
        double num = fr.DpiX;
        return !double.IsNaN(num) ? num : 300;
    }

    /// <summary>
    /// Applies the same fallback as HorizontalResolution, to DpiY.
    /// </summary>
    public static double VerticalResolution(this ImageSource fr) {
        double num = fr.DpiY;
        return !double.IsNaN(num) ? num : 300;
    }

    /// <summary>
    /// The Dither flag is honoured only for format codes 7, 10 and 12. For every other format this
    /// reports false whatever the flag holds.
    /// </summary>
    public static bool UsesDithering(this ImageSource fr) {
        switch (fr.GetFormat()) {
            case 7:
            case 10:
            case 12:
                return fr.Dither;
            default:
                return false;
        }
    }

    /// <summary>
    /// Chooses a code in two stages. GetFirstIndex decides whether imgParams is returned as is,
    /// replaced by 7, or passed to the remapping switch below. Example: first index 4, last index
    /// 0, preferCcittDecode true and imgParams 20 give 17, while the same call with
    /// preferCcittDecode false returns 20 unchanged.
    /// </summary>
    public static int ResolveColorIntent(this IDimensions s, int imgParams, bool preferCcittDecode) {
        // First index 0 or 2 always reaches the remapping. Any index other than 0, 2 or 4 returns
        // imgParams untouched.
        switch (s.GetFirstIndex()) {
            case 0:
            case 2:
                break;
            case 4:
                // For first index 4, a last index of 2 or 3 overrides imgParams entirely and
                // returns 7 before any remapping.
                switch (s.GetLastIndex()) {
                    case 2:
                    case 3:
                        return 7;
                    default:
                        if (!preferCcittDecode)
                            return imgParams;
                        break;
                }
                break;
            default:
                return imgParams;
        }

        // Groups of input codes collapse to one output each: 0, 6 and 14 become 3, 15 and 20
        // become 17, and 16 and 21 become 19. Unlisted codes pass through.
        switch (imgParams) {
            case 0:
            case 6:
            case 14:
                return 3;
            case 15:
            case 20:
                return 17;
            case 16:
            case 21:
                return 19;
            default:
                return imgParams;
        }
    }

    /// <summary>
    /// Converts the requested w and h from physical units into dim units by multiplying by
    /// resolution and dividing by physW or physH. When only one is given the aspect ratio is kept,
    /// and the result is then shrunk to respect areaLimit. With neither given, dim is returned
    /// unchanged and the area limit is not applied.
    /// </summary>
    public static DoubleSize ComputeScaledSize(DoubleSize dim, double? w, double? h, double physW, double physH, double resolution, int areaLimit) {
        const int i_max = int.MaxValue;

        var fixed_w = w != null;
        var fixed_h = h != null;

        if (fixed_w && fixed_h) {
            // With both sides fixed, each is converted on its own, so the aspect ratio of dim may
            // change.
            dim = new DoubleSize(w.Value * resolution / physW, h.Value * resolution / physH);
        }
        else if (fixed_w) {
            // With only the width fixed, the height follows the original ratio. Example: dim 50 by
            // 25, w 100, resolution 72 and physW 72 give 100 by 50.
            var dim_w = w.Value * resolution / physW;
            dim = new DoubleSize(dim_w, dim.GetHeight() * dim_w / dim.GetWidth());
        }
        else if (fixed_h) {
            var dim_h = h.Value * resolution / physH;
            dim = new DoubleSize(dim.GetWidth() * dim_h / dim.GetHeight(), dim_h);
        }
        else {
            fixed_w = fixed_h = false;
        }

        // The area check works in physical units. It takes floor(w) or floor(h) where given and
        // converts the other side back as dim times phys over resolution. Width and height limits
        // are int.MaxValue, so only areaLimit can shrink the size. Example: 100 by 50 against
        // areaLimit 2000 gives a scale of sqrt(2000/5000), about 0.632.
        if ((fixed_w || fixed_h) && PageExtensions.TryGetScaleToFit(areaLimit, i_max, i_max, (int)Math.Floor(w ?? dim.GetWidth() * physW / resolution), (int)Math.Floor(h ?? dim.GetHeight() * physH / resolution), out var scale) == true) {
            // Both sides get the same factor, so the aspect ratio set above is kept.
            dim = new DoubleSize(dim.GetWidth() * scale, dim.GetHeight() * scale);
        }

        return dim;
    }

    /// <summary>
    /// Works like ComputeScaledSize but yields whole pixel counts plus the effective resolution in
    /// each direction. destW and destH come straight from w and h, proportionally from one of them,
    /// or from dim scaled by phys over resolution. The area limit then trims them so that destW
    /// times destH does not exceed areaLimit.
    /// </summary>
    public static void ComputePixelBounds(DoubleSize dim, double? w, double? h, double physW, double physH, double resolution, int areaLimit, out int destW, out int destH, out double res_w, out double res_h) {
        const int i_max = int.MaxValue;

        if (w != null && h != null) {
            destW = (int)Math.Floor(w.Value);
            destH = (int)Math.Floor(h.Value);
        }
        else if (w != null) {
            destW = (int)Math.Floor(w.Value);
            // The height follows dim's aspect ratio. Example: dim 200 by 100 and w 80.7 give destW
            // 80 and destH floor(40.35) = 40.
            destH = (int)Math.Floor(dim.GetHeight() * w.Value / dim.GetWidth());
        }
        else if (h != null) {
            destW = (int)Math.Floor(dim.GetWidth() * h.Value / dim.GetHeight());
            destH = (int)Math.Floor(h.Value);
        }
        else {
            // With neither side requested, the size is converted from dim using the physical
            // values over resolution. For example, dim width 300, physW 72 and resolution 300 give
            // 72.
            destW = (int)Math.Floor(dim.GetWidth() * physW / resolution);
            destH = (int)Math.Floor(dim.GetHeight() * physH / resolution);
        }

        // When a size was requested, the resolution is re-derived from the floored pixel count.
        // Otherwise physW and physH are reported unchanged as the resolutions.
        if ((w != null || h != null)) {
            res_w = destW * resolution / dim.GetWidth();
            res_h = destH * resolution / dim.GetHeight();
        }
        else {
            res_w = physW;
            res_h = physH;
        }

        // Applies only when areaLimit is positive and the current area exceeds it, in which case
        // TryGetScaleToFit returns a factor below 1.
        if (areaLimit > 0 && PageExtensions.TryGetScaleToFit(areaLimit, i_max, i_max, destW, destH, out var scale) == true) {
            // Example: 100 by 50 against areaLimit 2000 scales by about 0.632 to 63 by 31, an area
            // of 1953, so the loop below does not run.
            destW = (int)Math.Floor(destW * scale);
            destH = (int)Math.Floor(destH * scale);

            // Flooring normally lands at or under the limit, and the loop only catches products
            // still above it. When the height is smaller than the width, the height is decremented
            // first, and then the two take turns.
            var round_width = destH < destW; // round down to integers by alternating between width and height
            while (destW * destH > areaLimit) {
                if (round_width)
                    --destH;
                else
                    --destW;

                round_width = !round_width;
            }

            // The resolutions are recomputed from the trimmed pixel counts so they match what is
            // actually produced.
            res_w = destW * resolution / dim.GetWidth();
            res_h = destH * resolution / dim.GetHeight();
        }
    }

    /// <summary>
    /// Runs ComputePixelBounds at a fixed resolution of 72 and returns the larger of the two
    /// pixel-to-dim ratios. Example: dim 100 by 50 with bounds 63 by 31 gives max(0.63, 0.62) =
    /// 0.63.
    /// </summary>
    public static double ComputeFitScale(DoubleSize dim, double? w, double? h, double physW, double physH, int areaLimit, out double res_w, out double res_h) {
        PageExtensions.ComputePixelBounds(dim, w, h, physW, physH, 72.0, areaLimit, out var destW, out var destH, out res_w, out res_h);
        return Math.Max(destW / dim.GetWidth(), destH / dim.GetHeight());
    }

    /// <summary>
    /// x is the area limit, and y and z are the limits for a and b. result starts at 1 and each
    /// exceeded limit can only lower it. The method returns true only with a factor strictly below
    /// 1. Example: a 4000, b 3000 and x 6000000 give sqrt(0.5), about 0.707.
    /// </summary>
    public static bool TryGetScaleToFit(int x, int y, int z, double a, double b, out double result) {
        result = 1d;
        var c = a * b;

        // The square root spreads the reduction evenly over both sides, so the scaled area equals
        // x.
        if (c > x)
            result = Math.Sqrt(x / c);

        // c is reused here for the per-side ratio, and the smallest of the candidate factors wins.
        if (a > y) {
            if ((c = y / a) < result)
                result = c;
        }

        if (b > z) {
            if ((c = z / b) < result)
                result = c;
        }

        if (result < 1d)
            return true;

        // result is NaN whenever the method returns false, so it is only usable after a true
        // return.
        result = double.NaN;
        return false;
    }

    /// <summary>
    /// A non-null stream takes precedence, and filePath is used only when stream is null.
    /// </summary>
    public static void SaveToStreamOrPath(this IPackageWriter writer, IDocument pdr, Stream stream, string filePath) {
        if (stream != null)
            writer.Save(pdr, stream);
        else
            writer.Save(pdr, filePath);
    }

    /// <summary>
    /// Splits the document into one file per page only when there is no stream and the flag is set.
    /// In every other case the whole document goes to the stream or the path.
    /// </summary>
    public static void SaveToTargetOrDelete(this IPackageWriter writer, IDocument pdr, Stream stream, string filePath, bool firstPageNumberInFilePathZero) {
        if (stream == null && firstPageNumberInFilePathZero)
            writer.SaveAllPages(pdr, filePath);
        else
            writer.SaveToStreamOrPath(pdr, stream, filePath);
    }

    /// <summary>
    /// Here filePath names a directory. Any existing directory of that name is deleted with all its
    /// contents and then recreated, and each page is written to its own file inside it.
    /// </summary>
    public static void SaveAllPages(this IPackageWriter writer, IDocument pdr, string filePath) {
        if (Directory.Exists(filePath)) {
            Directory.Delete(filePath, true);
        }

        Directory.CreateDirectory(filePath);

        var i = 0;
        // GetVersion serves as the numbering base. On a page range it includes the range's first
        // page, so file numbers follow the pages' positions in the source.
        var n = pdr.GetVersion();
        var pageCount = pdr.PageCount;
        // The format string has one more zero than the digit count of base plus page count.
        // Example: base 0 and 12 pages give "12", which has two digits, so the format is "000".
        var pageNumber = new string('0', (n + pageCount).ToString().Length) + "0";

        // Numbering is one-based, so with base 0 and 12 pages the files run from 001 to 012.
        ++n;

        for (; i < pageCount; i++) {
            // Each page is saved as a one-page view. The file takes the extension of filePath
            // itself, so a directory called out.png receives 001.png, 002.png and so on.
            writer.Save(pdr.GetPages(i, 1), Path.Combine(filePath, (n + i).ToString(pageNumber) + Path.GetExtension(filePath)));
        }
    }

    /// <summary>
    /// File.Create overwrites any existing file, and the stream is disposed when Write returns or
    /// throws.
    /// </summary>
    public static void Save(this IPackageWriter writer, IDocument pdr, string filePath) {
        using (var stream = File.Create(filePath))
            writer.Write(pdr, filePath, stream);
    }

    /// <summary>
    /// The caller keeps ownership of stream: it is not disposed here, and Write receives no path.
    /// </summary>
    public static void Save(this IPackageWriter writer, IDocument pdr, Stream stream) {
        writer.Write(pdr, null, stream);
    }

    /// <summary>
    /// Throws InvalidCastException when the returned service is not a TContext.
    /// </summary>
    public static TContext GetContext<TContext>(this IDocument pdr) {
        return (TContext)pdr.GetService(typeof(TContext));
    }

    /// <summary>
    /// lastPage is inclusive. int.MaxValue means through the last page and is passed on as a count
    /// that GetPages clamps. Example: pages 2 to 4 become firstPage 2 with a count of 3.
    /// </summary>
    public static IDocument GetPageRange(this IDocument pdr, int firstPage, int lastPage) {
        return pdr.GetPages(firstPage, lastPage == int.MaxValue ? lastPage : lastPage - firstPage + 1);
    }

    /// <summary>
    /// Selects pages by zero-based index. The count is clamped to the pages remaining. An empty
    /// result, from pageCount 0 or from firstPage at or past the end, throws ArgumentException.
    /// Example: with 10 pages, firstPage 8 and pageCount 5 give 2 pages.
    /// </summary>
    public static IDocument GetPages(this IDocument pdr, int firstPage, int pageCount) {
        if (firstPage < 0) {
            throw new ArgumentOutOfRangeException("firstPage");
        }

        if (pageCount < 0) {
            throw new ArgumentOutOfRangeException("pageCount");
        }

        var count = pdr.PageCount;
        var count2 = Math.Min(count - firstPage, pageCount);

        if (count2 <= 0) {
            throw new ArgumentException();
        }

        // Asking for all pages returns the same instance instead of a wrapper.
        return firstPage == 0 && count2 == count ? pdr : new PageExtensions.PageRange(pdr, firstPage, count2);
    }

    /// <summary>
    /// Gives a read-through view of a contiguous span of pages. Page-indexed calls are shifted by
    /// firstPage and bounds-checked against pageCount, while catalog, info and services come from
    /// the wrapped document. Ranges can nest, with each adding its own offset.
    /// </summary>
    private sealed class PageRange : IDocument {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly IDocument document;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int firstPage;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int pageCount;

        internal PageRange(IDocument pdr, int firstPage, int pageCount) {
            this.document = pdr;
            this.firstPage = firstPage;
            this.pageCount = pageCount;
        }

        public DocumentCatalog GetCatalog() {
            return this.document.GetCatalog();
        }

        public int PageCount {
            get {
                return this.pageCount;
            }
        }

        public IDateParser GetInfo() {
            return this.document.GetInfo();
        }

        /// <summary>
        /// Adds firstPage to the wrapped value, so nested ranges accumulate their offsets.
        /// SaveAllPages relies on this for its file numbering.
        /// </summary>
        int IDocument.GetVersion() {
            return this.firstPage + this.document.GetVersion();
        }

        IDocument IDocument.Clone() {
            return this.document.Clone();
        }

        public DoubleSize GetPage(int index) {
            return this.document.GetPage(this.ToSourceIndex(index));
        }

        public ImageCropRegion GetObject(int index, object key) {
            return this.document.GetObject(this.ToSourceIndex(index), key);
        }

        public void SetObject(int index, object key, object value) {
            this.document.SetObject(this.ToSourceIndex(index), key, value);
        }

        public IValueReader GetReader(int index, IValueReader reader) {
            return this.document.GetReader(this.ToSourceIndex(index), reader);
        }

        public object GetService(Type serviceType) {
            return this.document.GetService(serviceType);
        }

        /// <summary>
        /// Rejects indexes outside the view before shifting them, so a view does not reach pages of
        /// the wrapped document outside its span. Example: firstPage 3 and pageCount 2 map 0 and 1
        /// to 3 and 4, and 2 throws.
        /// </summary>
        private int ToSourceIndex(int index) {
            if (index < 0 || index >= this.pageCount) {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            return this.firstPage + index;
        }
    }
}

internal abstract partial class FunctionBase : ContentSource, ICachedFunction {
    /// <summary>
    /// The evaluator is kept after the first ResolveEvaluator call only when a document cache
    /// exists. The cache can also read or replace it through ICachedFunction.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ISignatureSettings evaluator;

    /// <summary>
    /// Holds whatever is assigned through ICachedFunction.SetCache. Within this class only the
    /// ICachedFunction accessors touch it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FunctionCache cache;

    /// <summary>
    /// Marking this instance as the dictionary's owner links the dictionary back to the function
    /// that wraps it.
    /// </summary>
    private protected FunctionBase(PdfDictionary parameters) {
        this.dictionary = parameters;
        this.dictionary.Owner = this;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FunctionCache DocumentCache {
        get {
            // Walks from the dictionary to its root and then to that root's owner. With no root or
            // no owner the result is null, and evaluators are then not cached.
            var owner = ((Document2)(object)this.dictionary.Root?.Owner);
            return owner?.FunctionCache; // may be null
        }
    }

    /// <summary>
    /// SetBitsPerComponent writes this entry with the integer value of the given FunctionType.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryKey BitsPerComponentKey = new PdfDictionaryKey("BitsPerComponent", PdfObjectTypeMask.Number, 101, ExtentSize.PDF_1_0, ResolutionMode.Required);

    /// <summary>
    /// RequiredDecodeKey and DecodeKey share the entry name Decode and differ only in Required
    /// versus Optional resolution. SetDecode writes through the first and the Decode setter through
    /// the second.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryKey RequiredDecodeKey = new PdfDictionaryKey("Decode", PdfObjectTypeMask.Array, 101, ExtentSize.PDF_1_0, ResolutionMode.Required);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryKey DecodeKey = new PdfDictionaryKey("Decode", PdfObjectTypeMask.Array, 101, ExtentSize.PDF_1_0, ResolutionMode.Optional);

    public abstract FunctionType GetFunctionType();

    private protected abstract ISignatureSettings CreateEvaluator();

    internal abstract void Prepare();

    internal sealed override IContentSource2 Source {
        get { return this.dictionary; }
    }

    internal sealed override PdfDictionary GetDictionary() {
        return this.dictionary;
    }

    /// <summary>
    /// Accepts a dictionary directly or takes the dictionary of a stream. Null yields null, and any
    /// other object type passes null on to FromDictionary.
    /// </summary>
    internal static FunctionBase FromObject(PdfObject obj) {
        return obj != null ? FunctionBase.FromDictionary((
            obj.GetObjectType() == PdfObjectType.Dictionary ? (PdfDictionary)(object)obj :
            obj.GetObjectType() == PdfObjectType.Stream ? ((PdfStream)(object)obj).GetDictionary() :
            null)) : null;
    }

    private protected void SetBitsPerComponent(FunctionType bitsPerComponent) {
        this.dictionary.SetEntry(BitsPerComponentKey, PdfInteger.FromInt32((int)bitsPerComponent));
    }

    public void SetDecode(DecodeArray decode) {
        if (decode == null) {
            throw new ArgumentNullException(nameof(decode));
        }

        // The values are converted with ToPdfObject(false) before being stored. Unlike the Decode
        // setter, this method rejects null.
        this.dictionary.SetEntry(RequiredDecodeKey, decode.Values.ToPdfObject(false));
    }

    public DecodeArray Decode {
        set {
            // A null value passes null to SetEntry for the optional key instead of throwing.
            this.dictionary.SetEntry(DecodeKey, value != null ? value.Values.ToPdfObject(false) : null);
        }
    }

    /// <summary>
    /// The output count is the number of Decode entries. A missing Decode throws
    /// PdfMissingEntryException, which also makes both evaluator wrappers fail at construction.
    /// </summary>
    internal virtual int GetOutputCount() {
        return (this.GetDecode() ?? throw new PdfMissingEntryException("Decode", null, null, null)).Count;
    }

    /// <summary>
    /// Returns the stored evaluator when there is one. Otherwise a new one is created, and it is
    /// stored and registered only when DocumentCache is not null. Without a cache, every call
    /// creates a fresh evaluator.
    /// </summary>
    internal ISignatureSettings ResolveEvaluator() {
        if (this.evaluator != null) {
            return this.evaluator;
        }

        var result = this.CreateEvaluator();
        var resLnks = this.DocumentCache;

        if (resLnks != null) {
            // The evaluator is stored before Register runs, so it is already in place when the
            // cache receives this function.
            this.evaluator = result;
            resLnks.Register(this);
        }

        return result;
    }

    /// <summary>
    /// The delegate binds the evaluator instance resolved now, so a later replacement through
    /// SetEvaluator does not affect delegates already handed out.
    /// </summary>
    public Action<double[], double[]> CreateDelegate() {
        return this.ResolveEvaluator().Evaluate;
    }

    /// <summary>
    /// With allocBuffer false, each call returns a new array. With true, every call returns the
    /// same buffer, which the next call overwrites, so callers that keep results must copy them.
    /// </summary>
    public Func<double[], double[]> CreateDelegate(bool allocBuffer) {
        return allocBuffer == false ? new Func<double[], double[]>(new CountingEvaluator(this).Evaluate) : new CachedEvaluator(this).Evaluate;
    }

    ISignatureSettings ICachedFunction.GetEvaluator() {
        return this.evaluator;
    }

    void ICachedFunction.SetEvaluator(ISignatureSettings value) {
        this.evaluator = value;
    }

    FunctionCache ICachedFunction.GetCache() {
        return this.cache;
    }

    void ICachedFunction.SetCache(FunctionCache value) {
        this.cache = value;
    }

    /// <summary>
    /// Resolves the evaluator and sizes the buffer once, when it is created.
    /// </summary>
    private sealed class CachedEvaluator {
        private readonly ISignatureSettings evaluator;
        private readonly double[] buffer;

        public CachedEvaluator(FunctionBase cs) {
            this.evaluator = cs.ResolveEvaluator();
            this.buffer = new double[cs.GetOutputCount()];
        }

        /// <summary>
        /// The returned array is the shared buffer.
        /// </summary>
        public double[] Evaluate(double[] x) {
            this.evaluator.EvaluateInto(x, this.buffer);
            return this.buffer;
        }
    }

    private protected abstract partial class MultiInputFunction : FunctionBase.FunctionCore {
        /// <summary>
        /// Source spans are checked against the length of inputRanges, not against inputCount.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly int inputCount;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly DecodeRange[] inputRanges;

        /// <summary>
        /// Returns true when there is an error, with error set. False means both spans have the
        /// expected lengths.
        /// </summary>
        protected bool CheckArguments(Span<double> source, Span<double> destination, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Exception error) {
            if (source.Length != this.inputRanges.Length) {
                error = new ArgumentException("Invalid source length!", "source");
                return true;
            }

            return this.CheckDestination(destination, out error);
        }
    }

    private protected abstract partial class FunctionCore : ISignatureSettings {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly DecodeRange[] outputRanges;

        /// <summary>
        /// A null outputRanges turns off the destination check, so any destination length is
        /// accepted.
        /// </summary>
        protected bool CheckDestination(Span<double> destination, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Exception error) {
            if (this.outputRanges != null && destination.Length != this.outputRanges.Length) {
                error = new ArgumentException("Invalid destination length!", "destination");
                return true;
            }

            error = null;
            return false;
        }
    }

    private protected abstract class ThreeArgFunction : FunctionBase.FunctionCore {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly DecodeRange firstRange;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly DecodeRange secondRange;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly DecodeRange thirdRange;

        /// <summary>
        /// Reads the first three Decode ranges at construction, so the Decode entry must hold at
        /// least three.
        /// </summary>
        protected ThreeArgFunction(FunctionBase cs) : base(cs) {
            var decode = cs.GetDecode();
            this.firstRange = decode[0];
            this.secondRange = decode[1];
            this.thirdRange = decode[2];
        }

        /// <summary>
        /// Follows the same true-on-error convention as CheckDestination and requires exactly three
        /// inputs.
        /// </summary>
        protected bool CheckArguments(Span<double> source, Span<double> destination, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Exception error) {
            if (source.Length != 3) {
                error = new ArgumentException("Invalid source length!", "source");
                return true;
            }

            return this.CheckDestination(destination, out error);
        }
    }

    private protected abstract class TwoArgFunction : FunctionBase.FunctionCore {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly DecodeRange firstRange;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly DecodeRange secondRange;

        /// <summary>
        /// Takes the first two Decode ranges at construction.
        /// </summary>
        protected TwoArgFunction(FunctionBase cs) : base(cs) {
            var decode = cs.GetDecode();
            this.firstRange = decode[0];
            this.secondRange = decode[1];
        }

        protected bool CheckArguments(Span<double> source, Span<double> destination, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Exception error) {
            if (source.Length != 2) {
                error = new ArgumentException("Invalid source length!", "source");
                return true;
            }

            return this.CheckDestination(destination, out error);
        }
    }

    private protected abstract class OneArgFunction : FunctionBase.FunctionCore {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected readonly DecodeRange range;

        /// <summary>
        /// Only the first Decode range is used.
        /// </summary>
        protected OneArgFunction(FunctionBase cs) : base(cs) {
            this.range = cs.GetDecode()[0];
        }

        protected bool CheckArguments(Span<double> source, Span<double> destination, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Exception error) {
            if (source.Length != 1) {
                error = new ArgumentException("Invalid source length!", "source");
                return true;
            }

            return this.CheckDestination(destination, out error);
        }
    }

    private sealed class CountingEvaluator {
        private readonly ISignatureSettings evaluator;
        private readonly int count;

        /// <summary>
        /// The output length is fixed at creation from GetOutputCount.
        /// </summary>
        public CountingEvaluator(FunctionBase cs) {
            this.evaluator = cs.ResolveEvaluator();
            this.count = cs.GetOutputCount();
        }

        /// <summary>
        /// Allocates a new result array on every call, so results from earlier calls stay intact.
        /// </summary>
        public double[] Evaluate(double[] x) {
            double[] result = new double[this.count];
            this.evaluator.EvaluateInto(x, result);
            return result;
        }
    }
}

/// <summary>
/// Holds the decoder state for one JBIG2 stream. Decode fills the segment list, and segments call
/// back into the public read, seek and lookup methods, which all work on the current reader.
/// </summary>
internal sealed class Jbig2Document {
    public Jbig2Document() {
    }

    /// <summary>
    /// Because this is static and public, switching it on makes every instance write trace lines to
    /// the console.
    /// </summary>
    public static bool DebugEnabled = false;
    /// <summary>
    /// Replaced when global data is read and again for the page data. The three decoders are
    /// rebuilt after each replacement so they read from the same source.
    /// </summary>
    private Jbig2StreamReader reader;
    private ArithmeticDecoder arithmeticDecoder;
    private HuffmanDecoder huffmanDecoder;
    private MmrDecoder mmrDecoder;
    /// <summary>
    /// Holds segments in read order, global ones first. FindSegment and FindPageInformation search
    /// it linearly.
    /// </summary>
    private System.Collections.Generic.List<Jbig2Segment> segments = new System.Collections.Generic.List<Jbig2Segment>();
    private System.Collections.Generic.List<Jbig2Bitmap> customTables = new System.Collections.Generic.List<Jbig2Bitmap>();
    private bool isSequential = false;
    /// <summary>
    /// When true, segments are only collected while reading and are processed after the whole
    /// stream has been read. When false, each segment is processed as soon as its header is read.
    /// </summary>
    private bool hasUnknownPageHeight = false;
    /// <summary>
    /// Stays -1 until set: it becomes 1 for embedded data, or takes the value read from the file
    /// header in the sequential case.
    /// </summary>
    private int stripeHeight = -1;
    private byte[] globalData;
    /// <summary>
    /// Length of the current byte source. It bounds the referred-to segment count read from a
    /// header.
    /// </summary>
    private int dataLength;
    /// <summary>
    /// Data length from the latest segment header, used to skip segments of unlisted types.
    /// </summary>
    private int lastSegmentDataLength;

    /// <summary>
    /// Moves the shared reader by pos, so the skip applies to whatever the decoders are reading.
    /// </summary>
    public void SkipBytes(int pos) {
        this.reader.Skip(pos);
    }

    public void SetGlobalData(byte[] bytesForDecode) {
        this.globalData = bytesForDecode;
    }

    /// <summary>
    /// Expects either a complete JBIG2 file starting with the eight-byte header that ReadFileHeader
    /// checks, or bare embedded segments, optionally preceded by global segments set through
    /// SetGlobalData. Returns the data of the bitmap for page association 1.
    /// </summary>
    public byte[] Decode(byte[] originalBytes) {
        this.reader = new Jbig2StreamReader(originalBytes);
        this.dataLength = originalBytes.Length;

        this.Reset(); // original byte stream has not been read yet at this point
        var readPdfHeader = this.ReadFileHeader(); // reads the JBIG2 file header

        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("2 - readPdfHeader: " + readPdfHeader.ToString());

        // Input without the header takes the embedded path with fixed settings: processing is not
        // deferred and the stripe height is 1. Without global data, the reader moves back eight
        // bytes so that the first segment header is read from the start.
        if (readPdfHeader == false) {
            // That wasn't a typical JBIG2 File - assume the original byte stream
            // is in an embedded JBIG2 file format.
            this.isSequential = true;
            this.hasUnknownPageHeight = false;
            this.stripeHeight = 1;

            // Global segments are read first into the same list, so page segments can find them
            // with FindSegment. The reader is then recreated on originalBytes, which also undoes
            // the eight bytes consumed by the header check.
            if (this.globalData != null) {
                this.reader = new Jbig2StreamReader(this.globalData);
                this.dataLength = this.globalData.Length;
                this.huffmanDecoder = new HuffmanDecoder(this.reader);
                this.mmrDecoder = new MmrDecoder(this.reader);
                this.arithmeticDecoder = new ArithmeticDecoder(this.reader);

                this.ReadSegments();
                // The decoders built for the global data stay bound to that reader until they are
                // recreated below.
                this.reader = new Jbig2StreamReader(originalBytes);
                this.dataLength = originalBytes.Length;
            }
            else
                this.reader.Skip(-8);
        }
        else {
            // This is a typical JBIG2 File.

            if (Jbig2Document.DebugEnabled)
                Console.WriteLine("3 - the original bytes stream was a typical JBIG2 file format");

            // The flags byte follows the eight header bytes directly.
            this.ReadFileHeaderFlags();

            if (Jbig2Document.DebugEnabled) {
                Console.WriteLine("4 - this.aolf: " + this.hasUnknownPageHeight.ToString());
                Console.WriteLine("5 - this.aole: " + this.isSequential.ToString());
            }

            // Only in the sequential case does a four-byte stripe height follow the flags.
            if (this.isSequential) {
                this.stripeHeight = this.ReadStripeHeight();
                if (Jbig2Document.DebugEnabled)
                    Console.WriteLine("6 - this.aolg: " + this.stripeHeight.ToString());
            }
        }

        // The decoders are created after all header bytes are consumed, so they share the reader
        // positioned at the first segment.
        this.huffmanDecoder = new HuffmanDecoder(this.reader);
        this.mmrDecoder = new MmrDecoder(this.reader);
        this.arithmeticDecoder = new ArithmeticDecoder(this.reader);

        // Read all JBIG2 segments
        this.ReadSegments();

        // Only page association 1 is returned, even when the stream holds more pages.
        return this.FindPageInformation((int)1).GetPageBitmap().GetData(true);
    }

    public HuffmanDecoder GetHuffmanDecoder() {
        return this.huffmanDecoder;
    }

    public MmrDecoder GetMmrDecoder() {
        return this.mmrDecoder;
    }

    public ArithmeticDecoder GetArithmeticDecoder() {
        return this.arithmeticDecoder;
    }

    /// <summary>
    /// Clears the flags and lists so that a second Decode starts fresh. globalData is kept.
    /// </summary>
    private void Reset() {
        this.isSequential = false;
        this.hasUnknownPageHeight = false;
        this.stripeHeight = -1;
        this.segments.Clear();
        this.customTables.Clear();
    }

    /// <summary>
    /// Reads headers until the reader is finished or a type-51 segment appears. Known types become
    /// segment objects. Type 49 is passed over without building a segment or skipping data, and
    /// unlisted types skip their data only when processing is not deferred.
    /// </summary>
    private void ReadSegments() {
        bool endFileFlag = false;

        while (!this.reader.IsFinished() && !endFileFlag) {
            SegmentHeader header = new SegmentHeader();
            this.ReadSegmentHeader(header);

            Jbig2Segment segment = null;
            int num = header.GetSegmentType();
            int[] rtAtValue = header.GetReferredToSegments();
            int referedToSegmentCount = header.GetReferredToSegmentCount();

            // Determine the segment type
            switch (num) {
                // Cases of the same family differ only in the boolean passed to the constructor.
                // Types 6 and 7 both pass true, as do 22 and 23, 38 and 39, and 42 and 43.
                case 0: {
                    segment = new SymbolDictionarySegment(this);
                    segment.SetHeader(header);
                    break;
                }
                case 4: {
                    segment = new TextRegionSegment(this, false);
                    segment.SetHeader(header);
                    break;
                }
                case 6: {
                    segment = new TextRegionSegment(this, true);
                    segment.SetHeader(header);
                    break;
                }
                case 7: {
                    segment = new TextRegionSegment(this, true);
                    segment.SetHeader(header);
                    break;
                }
                case 16: {
                    segment = new PatternDictionarySegment(this);
                    segment.SetHeader(header);
                    break;
                }
                case 20: {
                    segment = new HalftoneRegionSegment(this, false);
                    segment.SetHeader(header);
                    break;
                }
                case 22: {
                    segment = new HalftoneRegionSegment(this, true);
                    segment.SetHeader(header);
                    break;
                }
                case 23: {
                    segment = new HalftoneRegionSegment(this, true);
                    segment.SetHeader(header);
                    break;
                }
                case 36: {
                    segment = new GenericRegionSegment(this, false);
                    segment.SetHeader(header);
                    break;
                }
                case 38: {
                    segment = new GenericRegionSegment(this, true);
                    segment.SetHeader(header);
                    break;
                }
                case 39: {
                    segment = new GenericRegionSegment(this, true);
                    segment.SetHeader(header);
                    break;
                }
                // Refinement segments also receive the referred-to numbers and count read with the
                // header.
                case 40: {
                    segment = new RefinementRegionSegment(this, false, rtAtValue, referedToSegmentCount);
                    segment.SetHeader(header);
                    break;
                }
                case 42: {
                    segment = new RefinementRegionSegment(this, true, rtAtValue, referedToSegmentCount);
                    segment.SetHeader(header);
                    break;
                }
                case 43: {
                    segment = new RefinementRegionSegment(this, true, rtAtValue, referedToSegmentCount);
                    segment.SetHeader(header);
                    break;
                }
                case 48: {
                    segment = new PageInformationSegment(this);
                    segment.SetHeader(header);
                    break;
                }
                case 50: {
                    segment = new EndOfStripeSegment(this);
                    segment.SetHeader(header);
                    break;
                }
                // Stops the loop without storing a segment. This header was read without a data
                // length field.
                case 51: {
                    endFileFlag = true;
                    continue;
                }
                case 49: {
                    continue;
                }
                case 62: {
                    segment = new ExtensionSegment(this);
                    segment.SetHeader(header);
                    break;
                }
                default: {
                    // Unlisted types build no segment; in sequential layout their data is skipped.
                    if (!this.hasUnknownPageHeight)
                        this.reader.Skip(this.lastSegmentDataLength);
                    continue;
                }
            }

            // Processing here lets later segments find earlier segments that are already
            // processed. In the deferred case, the loop after the while processes them in list
            // order.
            if (!this.hasUnknownPageHeight)
                segment.Process();

            this.segments.Add(segment);
        }

        if (this.hasUnknownPageHeight) {
            foreach (var item in this.segments)
                item.Process();
        }
    }

    /// <summary>
    /// Returns the first segment of type 48 with the given page association, or null.
    /// </summary>
    public PageInformationSegment FindPageInformation(int pageNumber) {
        foreach (Jbig2Segment segmentHeaderProcessor in this.segments) {
            SegmentHeader segmentHeader = segmentHeaderProcessor.GetHeader();
            if ((segmentHeader.GetSegmentType() == 48) && (pageNumber == segmentHeader.GetPageAssociation()))
                return (PageInformationSegment)(object)segmentHeaderProcessor;
        }
        return null;
    }

    /// <summary>
    /// Searches linearly, so with duplicate numbers the earliest added segment wins, and a global
    /// segment shadows a page segment with the same number.
    /// </summary>
    public Jbig2Segment FindSegment(int segmentNumber) {
        foreach (Jbig2Segment segmentHeaderProcessor in this.segments) {
            if (segmentNumber == segmentHeaderProcessor.GetHeader().GetSegmentNumber())
                return segmentHeaderProcessor;
        }
        return null;
    }

    /// <summary>
    /// The field order is fixed: number, flags, referred-to count, referred-to numbers, page
    /// association and data length. The later steps query the header filled in by the earlier ones.
    /// Type 51 has no data length field.
    /// </summary>
    private void ReadSegmentHeader(SegmentHeader segmentHeader) {
        this.ReadSegmentNumber(segmentHeader);
        this.ReadSegmentFlags(segmentHeader);
        this.ReadReferredToSegmentCount(segmentHeader);
        this.ReadReferredToSegments(segmentHeader);
        this.ReadPageAssociation(segmentHeader);

        if (segmentHeader.GetSegmentType() != 51)
            this.ReadSegmentDataLength(segmentHeader);
    }

    private void ReadPageAssociation(SegmentHeader segmentHeader) {
        int referedToSegmentDataLength;

        // The page association takes four big-endian bytes when the header reports a large
        // association, and one byte otherwise.
        if (segmentHeader.HasLargePageAssociation()) {
            short[] numArray = new short[4];
            this.reader.Read(numArray);
            referedToSegmentDataLength = BigEndian.ToInt32(numArray);
        }
        else
            referedToSegmentDataLength = this.reader.Read();

        segmentHeader.SetPageAssociation(referedToSegmentDataLength);

        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("Segment Header: Refered-to Segment Data Length: " + referedToSegmentDataLength.ToString());
    }

    /// <summary>
    /// The segment number is always four bytes, big-endian.
    /// </summary>
    private void ReadSegmentNumber(SegmentHeader segmentHeader) {
        short[] numArray = new short[4];
        this.reader.Read(numArray);
        int segmentNumber = BigEndian.ToInt32(numArray);

        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("Segment Header: Segment Number: " + segmentNumber.ToString());

        segmentHeader.SetSegmentNumber(segmentNumber);
    }

    private void ReadSegmentFlags(SegmentHeader segmentHeader) {
        short segmentHeaderFlags = this.reader.Read();
        segmentHeader.SetFlags(segmentHeaderFlags);
    }

    private void ReadReferredToSegmentCount(SegmentHeader segmentHeader) {
        short referToSegmentNumberByte1 = this.reader.Read();
        short[] referedToSegmentNumbers;
        // The top three bits of the first byte give a short count, and the low five bits are kept
        // as the first retention entry.
        int referedToSegmentCount = (referToSegmentNumberByte1 & 224) >> 5;
        referedToSegmentNumbers = null;

        // Counts up to 4 use just this one byte.
        if (referedToSegmentCount <= 4) {
            referedToSegmentNumbers = new short[1];
            referedToSegmentNumbers[0] = (short)(referToSegmentNumberByte1 & 31);
        }
        else if (referedToSegmentCount == 7) {
            // Count 7 marks the long form, where the low five bits of the first byte plus three
            // further bytes form a 32-bit count.
            short[] retainbits = new short[4];
            retainbits[0] = (short)(referToSegmentNumberByte1 & 31);
            for (int i = 1; i < 4; i++)
                retainbits[i] = this.reader.Read();

            referedToSegmentCount = BigEndian.ToInt32(retainbits);

            // each referred-to segment takes at least one byte of the stream
            if (referedToSegmentCount < 0 || referedToSegmentCount > this.dataLength)
                throw new InvalidDataException("Invalid referred-to segment count: " + referedToSegmentCount.ToString());

            // Allocates one retention entry per eight of count plus one, rounded up. Example:
            // count 10 gives ceil(4 + 11/8) - 4 = 2 bytes.
            referedToSegmentNumbers = new short[(int)Math.Ceiling(4d + (referedToSegmentCount + 1) / 8d) - 4];
            this.reader.Read(referedToSegmentNumbers);
        }

        segmentHeader.SetReferredToSegmentCount(referedToSegmentCount);

        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("Segment Header: Refered-to Segment Count: " + referedToSegmentCount.ToString());
        segmentHeader.SetRetentionFlags(referedToSegmentNumbers);

        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("Segment Header: Refered-to Segment Numbers:");

        if (Jbig2Document.DebugEnabled) {
            for (int i = 0; i < referedToSegmentNumbers.Length; i++) {
                Console.WriteLine(referedToSegmentNumbers[i].ToString() + " ");
            }
            Console.WriteLine(string.Empty);
        }
    }

    /// <summary>
    /// The width of each referred-to number depends on this segment's own number: one byte up to
    /// 256, two bytes up to 65536, and four bytes beyond. Example: segment 300 with two references
    /// reads four bytes.
    /// </summary>
    private void ReadReferredToSegments(SegmentHeader segmentHeader) {
        int[] numArray;
        int length = segmentHeader.GetReferredToSegmentCount();
        numArray = new int[length];
        int segmentNumber = segmentHeader.GetSegmentNumber();

        if (segmentNumber <= 256) {
            for (int i = 0; i < length; i++)
                numArray[i] = this.reader.Read();
        }
        else if (segmentNumber <= 65536) {
            short[] numArray2 = new short[2];
            for (int i = 0; i < length; i++) {
                this.reader.Read(numArray2);
                numArray[i] = BigEndian.ToInt16(numArray2);
            }
        }
        else {
            short[] numArray3 = new short[4];
            for (int i = 0; i < length; i++) {
                this.reader.Read(numArray3);
                numArray[i] = BigEndian.ToInt32(numArray3);
            }
        }

        segmentHeader.SetReferredToSegments(numArray);

        if (Jbig2Document.DebugEnabled) {
            Console.WriteLine("Segment Header: Refered-to Segment Retain Bits Indexes:");
            for (int i = 0; i < numArray.Length; i++)
                Console.WriteLine(numArray[i].ToString() + " ");
            Console.WriteLine(string.Empty);
        }
    }

    /// <summary>
    /// The stripe height is four bytes, big-endian.
    /// </summary>
    private int ReadStripeHeight() {
        short[] numArray = new short[4];
        this.reader.Read(numArray);
        return BigEndian.ToInt32(numArray);
    }

    /// <summary>
    /// The length is stored on the header and also in lastSegmentDataLength, which the default case
    /// of ReadSegments uses to skip unlisted segment types.
    /// </summary>
    private void ReadSegmentDataLength(SegmentHeader segmentHeader) {
        short[] numArray = new short[4];
        this.reader.Read(numArray);
        int num = BigEndian.ToInt32(numArray);
        segmentHeader.SetDataLength(num);
        this.lastSegmentDataLength = num;

        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("Segment Header: Segment Header Length: " + num.ToString());
    }

    /// <summary>
    /// Bits 2 to 7 are only reported on the console. Bits 0 and 1 set the two flags, each of which
    /// is true when its bit is clear.
    /// </summary>
    private void ReadFileHeaderFlags() {
        short num = this.reader.Read();

        if ((num & 252) != 0)
            Console.WriteLine("2 - Embedded JBIG2Bitmap File Header XX: = " + num.ToString());

        var eof_file_seq = num & 1;
        this.hasUnknownPageHeight = eof_file_seq == 0; // falsified if 1 (truthful if 0)

        var nonSegAdapt_seq = num & 2;
        this.isSequential = nonSegAdapt_seq == 0; // falsified if 1 (truthful if 0)
    }

    private bool ReadFileHeader() {
        short[] numArray = new short[] { 151, 74, 66, 50, 13, 10, 26, 10 }; // NEVER change these values!
        short[] numArray2 = new short[8]; // ^ equivalent to: [0x97, 'J', 'B', '2', 0x0D, 0x0A, 0x1A, 0x0A] ; JBIG2 file header

        // Consumes eight bytes whether or not they match, so Decode has to restore the position on
        // a mismatch.
        this.reader.Read(numArray2); // reads the next 8 bytes for comparison against the JBIG2 file header

        return numArray.SequenceEqual(numArray2);
    }

    /// <summary>
    /// A position change here affects all three decoders, since they share the reader.
    /// </summary>
    public int SeekTo(long offset) {
        return this.reader.Seek(offset);
    }

    public int ReadInt32() {
        return this.reader.ReadInt32();
    }

    public void Read(short[] output) {
        this.reader.Read(output);
    }

    public void AlignToByte() {
        this.reader.AlignToByte();
    }

    public short Read() {
        return (short)this.reader.Read();
    }

    /// <summary>
    /// FindCustomTable later looks tables up by GetBitmapNumber.
    /// </summary>
    public void AddCustomTable(Jbig2Bitmap table) {
        this.customTables.Add(table);
    }

    /// <summary>
    /// Searches linearly and returns the first match, or null.
    /// </summary>
    public Jbig2Bitmap FindCustomTable(int objectNumber) {
        foreach (Jbig2Bitmap table in this.customTables) {
            if (table.GetBitmapNumber() == objectNumber)
                return table;
        }
        
        return null;
    }

    /// <summary>
    /// Returns the bitmap of page association 1.
    /// </summary>
    public Jbig2Bitmap GetFirstPageBitmap(int pageNumber) {
        return this.FindPageInformation(1).GetPageBitmap();
    }

    public bool IsSequential() {
        return this.isSequential;
    }

    public int GetStripeHeight() {
        return this.stripeHeight;
    }

    public bool HasUnknownPageHeight() {
        return this.hasUnknownPageHeight;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so changes made by callers affect later lookups.
    /// </summary>
    public System.Collections.Generic.List<Jbig2Segment> GetSegments() {
        return this.segments;
    }
}
