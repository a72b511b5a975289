/*
 * Wraps the dictionary of a PDF image stream and exposes its entries as typed properties: pixel
 * size, color space, bit depth, masks, decode ranges and matte. An image is built empty by Create,
 * then filled by PdfImageLoader from a seekable stream; the explicit IPdfImage members write the
 * same entries and open an encoded write stream with a filter attached. Saving goes through
 * ToStream to PdfImageSaver, which may briefly replace the display size with a SizeResetter. The
 * private size field is the only state kept outside the dictionary. When it is null, Size falls
 * back to the pixel Width and Height.
 */
using System.Linq;
using System.Diagnostics;
using System;
using System.IO;
using GemBox.Drawing;
using GemBox.Drawing.Imaging.Options;
using GemBox.Drawing.Imaging.Pdf;
using GemBox.Imaging;
using GemBox.IO;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Structure;

namespace GemBox.Pdf.Content;

internal sealed class PdfImage : PdfExternalObject, IPdfImage
{
    /// <summary>
    /// Each descriptor pairs an entry key with its allowed value types, the lowest PDF version for
    /// it and an optional flag. The dictionary indexers below read and write entries through these
    /// descriptors.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo WidthEntryInfo = new PdfDictionaryEntryInfo("Width", PdfValueTypes.Number, 214, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo HeightEntryInfo = new PdfDictionaryEntryInfo("Height", PdfValueTypes.Number, 214, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo ColorSpaceEntryInfo = new PdfDictionaryEntryInfo("ColorSpace", PdfValueTypes.Name | PdfValueTypes.Array, 214, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo BitsPerComponentEntryInfo = new PdfDictionaryEntryInfo("BitsPerComponent", PdfValueTypes.Number, 215, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo IntentEntryInfo = new PdfDictionaryEntryInfo("Intent", PdfValueTypes.Name, 215, PdfVersion.PDF_1_1, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo ImageMaskEntryInfo = new PdfDictionaryEntryInfo("ImageMask", PdfValueTypes.Boolean, 215, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo MaskEntryInfo = new PdfDictionaryEntryInfo("Mask", PdfValueTypes.Array | PdfValueTypes.Stream, 215, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo DecodeEntryInfo = new PdfDictionaryEntryInfo("Decode", PdfValueTypes.Array, 215, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo InterpolateEntryInfo = new PdfDictionaryEntryInfo("Interpolate", PdfValueTypes.Boolean, 215, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo SMaskEntryInfo = new PdfDictionaryEntryInfo("SMask", PdfValueTypes.Stream, 216, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo SMaskInDataEntryInfo = new PdfDictionaryEntryInfo("SMaskInData", PdfValueTypes.Number, 216, PdfVersion.PDF_1_5, PdfValueOptions.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfDictionaryEntryInfo MatteEntryInfo = new PdfDictionaryEntryInfo("Matte", PdfValueTypes.Array, 357, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

    /// <summary>
    /// Display size in points that overrides the pixel size. Null means Size reports Width ×
    /// Height, and TryGetDpi returns false.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfSize? size;

    public static PdfImage Load(string path)
    {
        return Load(path, null);
    }

    /// <summary>
    /// The using disposes the opened file stream once FromStream returns, so all reading must
    /// finish inside that call.
    /// </summary>
    public static PdfImage Load(string path, ImageLoadOptions? options)
    {
        using var stream = StreamHelper.Open(path, false, false, out var _);

        return FromStream(stream, options);
    }

    public static PdfImage Load(Stream stream)
    {
        return Load(stream, null);
    }

    public static PdfImage Load(Stream stream, ImageLoadOptions? options)
    {
        return FromStream(stream, options);
    }

    /// <summary>
    /// Initialize runs after the wrapper is built so the new stream gets its Subtype entry before
    /// any other entry is set.
    /// </summary>
    internal static PdfImage Create()
    {
        var image = new PdfImage(PdfStream.Create().Dictionary);
        image.Initialize();
        return image;
    }

    /// <summary>
    /// Registers a factory that wraps a dictionary in a PdfImage. Attached-object lookups such as
    /// GetOrCreateAttachedObject in ExplicitMask and SoftMask rely on this.
    /// </summary>
    static PdfImage()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfImage(dictionary)));
    }

    private PdfImage(PdfDictionary dictionary) : base(dictionary) { }

    internal override void Initialize()
    {
        base.Initialize();

        Subtype = PdfObjectType.Image;
    }

    internal override string ResourceNamePrefix
    {
        get => "Im";
    }

    internal override PdfObjectType Subtype
    {
        get => this.GetSubtypeValue(true, false, PdfObjectType.Image);
        set => this.SetSubtypeValue(value, true, false, PdfObjectType.Image);
    }

    /// <summary>
    /// A zero width or height clears the override instead of storing it. For example, setting (0,
    /// 100) makes the getter return (Width, Height) again.
    /// </summary>
    public PdfSize Size
    {
        get => this.size ?? new PdfSize(Width, Height);
        set => this.size = value.Width == 0 || value.Height == 0 ? null : value;
    }

    /// <summary>
    /// The resetter captures the old override before the new one is assigned. Disposing it, for
    /// example with a using block, restores the old value.
    /// </summary>
    internal SizeResetter SetSize(PdfSize size)
    {
        var result = new SizeResetter(this);
        Size = size;
        return result;
    }

    /// <summary>
    /// DPI is pixels per 72 points. For example, Width 300 with an override width of 72 gives dpiX
    /// = 300 × 72 / 72 = 300. Without an override both outputs are NaN.
    /// </summary>
    internal bool TryGetDpi(out double dpiX, out double dpiY)
    {
        if (this.size is { } size)
        {
            dpiX = Width * 72 / size.Width;
            dpiY = Height * 72 / size.Height;
            return true;
        }

        dpiX = double.NaN;
        dpiY = double.NaN;
        return false;
    }

    public int Width
    {
        // Expects Width to be present as an integer; otherwise the cast or the Value access
        // throws.
        get => ((PdfInteger)this.dictionary[WidthEntryInfo]!).Value;
        internal set => this.dictionary[WidthEntryInfo] = PdfInteger.Create(value);
    }

    public int Height
    {
        get => ((PdfInteger)this.dictionary[HeightEntryInfo]!).Value;
        internal set => this.dictionary[HeightEntryInfo] = PdfInteger.Create(value);
    }

    public PdfColorSpace? ColorSpace
    {
        // Yields null when the entry is absent, and the setter stores null when given null.
        get => this.dictionary[ColorSpaceEntryInfo] is { } value ? PdfColorSpaces.FromNameOrArray(value) : null;
        internal set => this.dictionary[ColorSpaceEntryInfo] = value?.NameOrArray.AsSettable();
    }

    public int? BitsPerComponent
    {
        get => ((PdfInteger?)this.dictionary[BitsPerComponentEntryInfo])?.Value;
        internal set
        {
            // Only null and the depths 1, 2, 4, 8 and 16 pass; a value such as 3 or 12 throws
            // before the dictionary is touched.
            if (value is not (null or 1 or 2 or 4 or 8 or 16))
            {
                throw new ArgumentOutOfRangeException("value");
            }

            this.dictionary[BitsPerComponentEntryInfo] = PdfInteger.Create(value);
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfColorRenderingIntent? Intent
    {
        get => (PdfName?)this.dictionary[IntentEntryInfo] is { } value ? new PdfColorRenderingIntent(value) : null;
        set => this.dictionary[IntentEntryInfo] = value?.Value;
    }

    public bool ImageMask
    {
        // An absent entry reads as false, so false and a missing entry look the same to callers.
        get => ((PdfBoolean?)this.dictionary[ImageMaskEntryInfo])?.Value ?? false;
        internal set => this.dictionary[ImageMaskEntryInfo] = PdfBoolean.CreateTrueOrNull(value);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfBasicObject? MaskEntry
    {
        get => this.dictionary[MaskEntryInfo];
        private set => this.dictionary[MaskEntryInfo] = value;
    }

    /// <summary>
    /// The Mask entry holds either a stream (an explicit mask image) or an array (a color key).
    /// This property yields an image only for the stream form, and its setter stores the mask's
    /// parent stream.
    /// </summary>
    public PdfImage? ExplicitMask
    {
        get => (MaskEntry as PdfStream)?.Dictionary.GetOrCreateAttachedObject<PdfImage>();
        internal set => MaskEntry = value?.Dictionary.ParentStream;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Int32Interval[]? ColorKeyMask
    {
        // Reuses a collection already attached to the array, or wraps it in a new one. Values are
        // taken in min/max pairs, so [10 10 20 20 30 30] gives three intervals, and a trailing odd
        // value is ignored.
        get
        {
            if (MaskEntry is not PdfArray value)
            {
                return null;
            }

            var maskObject = (value.AttachedObject as PdfIntegerCollection) ?? new PdfIntegerCollection(value, null);
            var result = new Int32Interval[maskObject.Count / 2];

            for (int i = 0, j = 0; i < result.Length; i++, j += 2)
            {
                result[i] = new Int32Interval(maskObject[j], maskObject[j + 1], true);
            }

            return result;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfStream? SMaskEntry
    {
        get => (PdfStream?)this.dictionary[SMaskEntryInfo];
        private set => this.dictionary[SMaskEntryInfo] = value;
    }

    public PdfImage? SoftMask
    {
        get => SMaskEntry?.Dictionary.GetOrCreateAttachedObject<PdfImage>();
        internal set => SMaskEntry = value?.Dictionary.ParentStream;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int SoftMaskInData
    {
        // An absent entry reads as 0, and writing 0 stores null instead of an integer.
        get => this.dictionary.GetValue<PdfInteger>(SMaskInDataEntryInfo)?.Value ?? 0;
        set => this.dictionary[SMaskInDataEntryInfo] = value != 0 ? PdfInteger.Create(value) : null;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfArray? DecodeEntry
    {
        get => (PdfArray?)this.dictionary[DecodeEntryInfo];
        set => this.dictionary[DecodeEntryInfo] = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal DoubleInterval[]? Decode
    {
        get
        {
            // The flat array holds one min/max pair per color component. For example, [1 0 1 0 1
            // 0] gives three intervals (1,0).
            if (DecodeEntry is not { } value)
            {
                return null;
            }

            var decodeObject = (value.AttachedObject as PdfNumberCollection) ?? new PdfNumberCollection(value, null);
            var result = new DoubleInterval[decodeObject.Count / 2];

            for (int i = 0, j = 0; i < decodeObject.Count; i += 2, j++)
            {
                result[j] = new DoubleInterval(decodeObject[i], decodeObject[i + 1], false);
            }

            return result;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfArray? MatteEntry
    {
        get => (PdfArray?)this.dictionary[MatteEntryInfo];
        set => this.dictionary[MatteEntryInfo] = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double[]? Matte
    {
        // Copies the matte components into a new array, so changes to the result do not reach the
        // dictionary.
        get
        {
            if (MatteEntry is not { } value)
            {
                return null;
            }

            var matteObject = (value.AttachedObject as PdfNumberCollection) ?? new PdfNumberCollection(value, null);

            var result = new double[matteObject.Count];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = matteObject[i];
            }

            return result;
        }
    }

    /// <summary>
    /// The input is wrapped to be seekable, and null options become ImageLoadOptions.Default.
    /// </summary>
    private static PdfImage FromStream(Stream stream, ImageLoadOptions? options)
    {
        var image = Create();

        PdfImageLoader.Load(image, stream.AsSeekable(), options ?? ImageLoadOptions.Default, PdfBitmapProcessor.Default);

        return image;
    }

    /// <summary>
    /// The transform is split into a rotate/flip and a width/height. A rotating or flipping
    /// transform is only honored when options.RotateFlip is true; otherwise the image is saved
    /// unrotated and the transform's size is not used. For example, a 90° rotation without that
    /// option saves the image unrotated at its own size.
    /// </summary>
    internal void ToStream(Stream stream, ImageSaveOptions? options, PdfContentFormatData? contentFormatData, PdfMatrix transform)
    {
        var supportsRotateFlip = transform.TryGetRotateFlip(out var rotateFlip, out var width, out var height);
        if (supportsRotateFlip)
        {
            if (options?.RotateFlip != true && rotateFlip != RotateFlipType.RotateNoneFlipNone)
            {
                supportsRotateFlip = false;
            }
        }

        if (!supportsRotateFlip)
        {
            rotateFlip = RotateFlipType.RotateNoneFlipNone;
        }

        // The size taken from the transform applies only for this save and only when no explicit
        // size is set. Disposing the resetter puts the null override back.
        if (this.size is null && supportsRotateFlip)
        {
            using (SetSize(new PdfSize(width, height)))
            {
                PdfImageSaver.Save(this, stream, options, contentFormatData, rotateFlip, PdfBitmapProcessor.Default);
            }
        }
        else
        {
            PdfImageSaver.Save(this, stream, options, contentFormatData, rotateFlip, PdfBitmapProcessor.Default);
        }
    }

    /// <summary>
    /// Rejects the stream if its dictionary has an indirect descendant that is not exactly the
    /// ColorSpace value. It then requires every filter to be DCTDecode or to lie strictly between
    /// None and JBIG2Decode in the enum order. A stream with no filters passes, because All is true
    /// on an empty sequence.
    /// </summary>
    internal static bool CanBeInlined(PdfStream imageStream)
    {
        if (imageStream.Dictionary.GetFirstOrDefaultIndirectDescendant() is { } colorSpace
            && (!imageStream.Dictionary.TryGetValue(ColorSpaceEntryInfo.Key, out var colorSpaceValue) || colorSpace != colorSpaceValue))
        {
            return false;
        }

        return imageStream.Filters.Select(filter => filter.FilterType)
            .All(filterType => filterType is > PdfFilterType.None and < PdfFilterType.JBIG2Decode or PdfFilterType.DCTDecode);
    }

    internal override bool IsReadOnly => this.dictionary.ParentStream.IsReadOnly;

    internal override void SetReadOnly() => this.dictionary.ParentStream.SetDeepReadOnly();

    /// <summary>
    /// The stream is cloned deeply. If the original was an indirect value, the copy gets its own
    /// indirect object, which is registered with the owning document when there is one. The copy
    /// keeps the size override.
    /// </summary>
    public PdfImage Clone()
    {
        var oldStream = this.dictionary.ParentStream;
        var newStream = oldStream.Clone(true);

        if (oldStream.IsValueOfIndirect)
        {
            var indirectObject = PdfIndirectObject.Create(newStream);

            if (this is { Document: { } document })
            {
                document!.Dictionary.VerifyOrSetTopmostIndirectDescendantsParent(indirectObject);
            }
        }

        return new PdfImage(newStream.Dictionary)
        {
            size = this.size
        };
    }

    private protected override PdfSize ContentObjectSize => Size;

    /// <summary>
    /// Image content fills the unit square, so scaling by Size maps it to the display size in
    /// points.
    /// </summary>
    private protected override void ContentObjectAdjustTransform(ref PdfMatrix transform)
    {
        var size = Size;
        transform.Scale(size.Width, size.Height);
    }

    private protected override void ContentObjectDraw(PdfContentGroup content, ref PdfMatrix transform)
    {
        content.DrawImage(this, transform);
    }

    void IPdfImage.SetPixelSize(int width, int height)
    {
        Width = width;
        Height = height;
    }

    void IPdfImage.SetColorSpace(ColorSpaceType colorSpaceType, Color[]? palette, byte[]? colorProfile, bool isColorProfileZlibCompressed)
    {
        ColorSpace = PdfColorSpace.Create(colorSpaceType, palette, colorProfile, isColorProfileZlibCompressed);
    }

    void IPdfImage.SetBitsPerComponent(int value)
    {
        BitsPerComponent = value;
    }

    void IPdfImage.SetIntent(ColorRenderingIntent value)
    {
        Intent = PdfColorRenderingIntent.Create(value);
    }

    /// <summary>
    /// Each component value is added as both min and max, so the key matches one exact color. For
    /// example, [255, 0, 0] becomes [255 255 0 0 0 0].
    /// </summary>
    void IPdfImage.SetMaskColor(int[] value)
    {
        var mask = PdfArray.Create(value.Length * 2);
        for (int i = 0; i < value.Length; i++)
        {
            var number = PdfInteger.Create(value[i]);
            mask.Add(number);
            mask.Add(number);
        }

        MaskEntry = mask;
    }

    /// <summary>
    /// Creates a stencil mask with the same pixel dimensions, links it through the Mask entry and
    /// returns it for the caller to fill.
    /// </summary>
    IPdfImage IPdfImage.SetMask()
    {
        var mask = Create();

        mask.Width = Width;
        mask.Height = Height;
        mask.ImageMask = true;

        ExplicitMask = mask;

        return mask;
    }

    /// <summary>
    /// The soft mask matches the pixel dimensions, uses DeviceGray and takes the requested depth.
    /// That depth must pass the BitsPerComponent check, or this throws.
    /// </summary>
    IPdfImage IPdfImage.SetSoftMask(int bitsPerComponent)
    {
        var mask = Create();

        mask.Width = Width;
        mask.Height = Height;
        mask.ColorSpace = PdfColorSpace.DeviceGray;
        mask.BitsPerComponent = bitsPerComponent;

        SoftMask = mask;

        return mask;
    }

    /// <summary>
    /// Writes a matte of three zero components.
    /// </summary>
    void IPdfImage.SetMatte()
    {
        var matte = PdfArray.Create(3);
        matte.Add(PdfInteger.Zero);
        matte.Add(PdfInteger.Zero);
        matte.Add(PdfInteger.Zero);

        MatteEntry = matte;
    }

    /// <summary>
    /// Flattens the intervals to min, max pairs, the same layout the Decode getter reads back.
    /// </summary>
    void IPdfImage.SetDecode(DoubleInterval[] value)
    {
        var decode = PdfArray.Create(value.Length * 2);
        for (int i = 0; i < value.Length; i++)
        {
            var interval = value[i];
            decode.Add(PdfNumber.Create(interval.Min));
            decode.Add(PdfNumber.Create(interval.Max));
        }

        DecodeEntry = decode;
    }

    void IPdfImage.SetSize(double width, double height)
    {
        Size = new PdfSize(width, height);
    }

    void IPdfImage.SetMetadata(byte[] value)
    {
        Metadata.SetValue(value);
    }

    /// <summary>
    /// Predictor parameters are set only when predictor is above 1. The stream is opened in the
    /// Encoded state, so the caller writes data that is already compressed.
    /// </summary>
    Stream IPdfImage.OpenWriteFlateDecode(int predictor, int columns, int colors, int bitsPerComponent)
    {
        var stream = Dictionary.ParentStream;

        var filter = (PdfFlateDecodeFilter)stream.Filters.AddFilter(PdfFilterType.FlateDecode);
        if (predictor > 1)
        {
            filter.Predictor = predictor;
            filter.Columns = columns;
            filter.Colors = colors;
            filter.BitsPerComponent = bitsPerComponent;
        }

        return stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default);
    }

    /// <summary>
    /// ColorTransform is written only when a value is supplied.
    /// </summary>
    Stream IPdfImage.OpenWriteDCTDecode(bool? colorTransform)
    {
        var stream = Dictionary.ParentStream;

        var filter = (PdfDCTDecodeFilter)stream.Filters.AddFilter(PdfFilterType.DCTDecode);
        if (colorTransform is { } value)
        {
            filter.ColorTransform = value;
        }

        return stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default);
    }

    Stream IPdfImage.OpenWriteJPXDecode()
    {
        var stream = Dictionary.ParentStream;

        stream.Filters.AddFilter(PdfFilterType.JPXDecode);

        return stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Encoded, PdfStreamDataOptions.Default);
    }

    /// <summary>
    /// Clearing the stream removes all entries, so Initialize must run afterwards to restore the
    /// Subtype.
    /// </summary>
    void IPdfImage.Reset()
    {
        this.dictionary.ParentStream.Clear();
        Initialize();
    }

    /// <summary>
    /// Restores the size override captured at construction when it is disposed.
    /// </summary>
    internal readonly struct SizeResetter : IDisposable
    {
        private readonly PdfImage image;
        private readonly PdfSize? previousSize;

        internal SizeResetter(PdfImage image)
        {
            this.image = image;
            this.previousSize = image.size;
        }

        public void Dispose()
        {
            this.image.size = this.previousSize;
        }
    }
}
