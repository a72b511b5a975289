/*
 * Base class for format-specific image readers over a stream. Subclasses answer per-frame
 * questions about size, resolution, pixel format, palette, profile, metadata and decoding.
 * FrameCollection creates one Frame per index on first access, and each Frame calls back into its
 * reader and caches the answers. Static helpers detect the format by matching the leading bytes
 * against a table of signatures, derive DPI values from resolution fields, and read or rewrite the
 * EXIF orientation tag. Dispose empties the frame collection, after which it reports no frames.
 */
using GemBox.Collections;
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

internal abstract class ImageReader : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stream stream;

    /// <summary>
    /// Subclasses implement these per frame index. Frame calls them only when a value is first
    /// needed.
    /// </summary>
    protected abstract int GetFrameCount();
    protected abstract void GetSize(int index, out int width, out int height);
    protected abstract void GetResolution(int index, out double dpiX, out double dpiY);
    protected abstract PixelFormat2 GetPixelFormat(int index);
    protected abstract PaletteEntry[] GetPalette(int index);
    protected abstract byte[] GetProfile(int index);
    internal abstract ResolutionSettings GetSettings();
    internal abstract FrameMetadata GetFrameMetadata(int index);
    protected abstract void DecodeFrame(int index, Action<ArraySegment<byte>> output, PixelFormat2 pixelFormat, PixelConverter converter, BlockLayout layout, ArrayPool<byte> pool);
    internal abstract ImageReader CreateSubImage(int index, PixelFormat2 pixelFormat);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ImageFormat2 format;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FrameCollection frames;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Boolean active = true;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Boolean cached;

    /// <summary>
    /// The frame collection is bound to this reader here, but GetFrameCount is not called until the
    /// collection is first used.
    /// </summary>
    private protected ImageReader(Stream stream, ImageFormat2 format)
    {
        this.stream = stream;
        this.format = format;
        SetFrames(new FrameCollection(this));
    }

    /// <summary>
    /// Maps each known leading-byte signature to a format, and several signatures can map to the
    /// same format. Keys are compared with the stream bytes mapped one to one onto characters.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<String, ImageFormat2> signatures = new Dictionary<String, ImageFormat2> {
        { StringResources.GetString(1104349995), ImageFormat2.Bmp },
        { StringResources.GetString(1104350034), ImageFormat2.Bmp },
        { StringResources.GetString(1104350021), ImageFormat2.Bmp }, 
        { StringResources.GetString(1104350028), ImageFormat2.Bmp },
        { StringResources.GetString(1104350071), ImageFormat2.Bmp },
        { StringResources.GetString(1104350078), ImageFormat2.Bmp },
        { StringResources.GetString(1104350049), ImageFormat2.Gif },
        { StringResources.GetString(1104349332), ImageFormat2.Gif },
        { StringResources.GetString(1104349339), ImageFormat2.Icon },
        { StringResources.GetString(1104349324), ImageFormat2.Jpeg },
        { StringResources.GetString(1104349366), ImageFormat2.Png },
        { StringResources.GetString(1104349351), ImageFormat2.Tiff },
        { StringResources.GetString(1104349352), ImageFormat2.Tiff },
        { StringResources.GetString(1104349405), ImageFormat2.Wmp },
        { StringResources.GetString(1104349382), ImageFormat2.Jpeg2000 },
        { StringResources.GetString(1104349427), ImageFormat2.Jpeg2000 },
        { StringResources.GetString(1104349412), ImageFormat2.Wmf },
        { StringResources.GetString(1104349419), ImageFormat2.Wmf },
        { StringResources.GetString(1104349214), ImageFormat2.Wmf },
        { StringResources.GetString(1104349197), ImageFormat2.Wmf },
        { StringResources.GetString(1104349232), ImageFormat2.Wmf },
        { StringResources.GetString(1104349221), ImageFormat2.Emf },
        { StringResources.GetString(1104349230), ImageFormat2.Svg },
        { StringResources.GetString(1104349266), ImageFormat2.Svg },
        { StringResources.GetString(1104349251), ImageFormat2.Svg },
        { StringResources.GetString(1104349297), ImageFormat2.Svg },
        { StringResources.GetString(1104349287), ImageFormat2.Svg },
        { StringResources.GetString(1104349591), ImageFormat2.Svg },
        { StringResources.GetString(1104349575), ImageFormat2.Svg },
        { StringResources.GetString(1104349578), ImageFormat2.Svg },
        { StringResources.GetString(1104349626), ImageFormat2.Svg },
        { StringResources.GetString(1104349611), ImageFormat2.Svg },
        { StringResources.GetString(1104349656), ImageFormat2.Svg },
        { StringResources.GetString(1104349643), ImageFormat2.Svg },
    };

    /// <summary>
    /// The number of leading bytes DetectFormat reads, so the longest signature always fits.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Int32 maxSignatureLength = signatures.Keys.Max(key => key.Length);

    /// <summary>
    /// Builds one alternation from every escaped key, longest first. Because a regex alternation
    /// takes the first alternative that matches, a longer signature wins over a shorter one that
    /// shares its prefix.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Regex signaturePattern = RegexFactory.CreateRegex(StringResources.GetString(1104349690) + String.Join(StringResources.GetString(1104349666), Array.ConvertAll(signatures.Keys.OrderByDescending(key => key.Length).ToArray(), key => StringResources.GetString(1104285370) + Regex.Escape(key) + StringResources.GetString(1104334907))), RegexOptions.None);

    /// <summary>
    /// A separate pattern for SVG text that the signature table does not cover. It is tried only
    /// when no table signature matches.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Regex svgPattern = RegexFactory.CreateRegex(StringResources.GetString(1104349674), RegexOptions.None);
    
    public static ImageFormat2 DetectFormat(Stream stream, out String signature)
    {
        var buffer = new Byte[maxSignatureLength];
        var position = stream.Position;
        // Detection always reads from the start of the stream, whatever the current position is.
        // The caller's position is restored immediately afterwards, so the stream must be
        // seekable.
        stream.Position = 0;
        StreamExtensions2.ReadFully(stream, buffer);
        stream.Position = position;
        // Each byte becomes the char with the same numeric value, which lets arbitrary binary
        // signatures be compared as text.
        var text = new String(Array.ConvertAll(buffer, value => (Char)value));

        var match = signaturePattern.Match(text);
        ImageFormat2 detected;
        // A successful match is not enough on its own: the matched text must also be a key in the
        // table before its format is returned.
        if (match.Success && signatures.TryGetValue(match.Value, out detected)) {
            signature = match.Value;
            return detected;
        }

        match = svgPattern.Match(text);
        if (match.Success) {
            signature = match.Value;
            return ImageFormat2.Svg;
        }

        // If neither pattern matches, signature receives the failed SVG match's value and the
        // result is Unknown.
        signature = match.Value;
        return ImageFormat2.Unknown;
    }
    
    public Stream GetStream()
    {
        return stream;
    }

    public ImageFormat2 GetFormat()
    {
        return format;
    }

    public FrameCollection GetFrames()
    {
        return frames;
    }

    private void SetFrames(FrameCollection value)
    {
        frames = value;
    }

    internal virtual Boolean ApplyOption(Boolean value)
    {
        return false;
    }
    
    internal Boolean IsActive()
    {
        return active;
    }

    internal void SetActive(Boolean value)
    {
        active = value;
    }

    internal Boolean IsCached()
    {
        return cached;
    }

    internal void SetCached(Boolean value)
    {
        cached = value;
    }

    public virtual void Dispose()
    {
        GetFrames().Reset();
    }
    
    /// <summary>
    /// A negative scale means the resolution is unknown, so both outputs become NaN. A zero scale
    /// means the two values only give an aspect ratio, which is mapped onto 96 DPI. A positive
    /// scale multiplies the values; for example, 3780 with scale 0.0254 gives 96.012.
    /// </summary>
    protected static void ComputeResolution(Double horizontal, Double vertical, Double scale, out Double dpiX, out Double dpiY)
    {
        if (scale < 0) {
            dpiX = Double.NaN;
            dpiY = Double.NaN;
        }
        else if (scale == 0) {
            if (horizontal > 0 && vertical > 0) {
                if (horizontal == vertical) {
                    dpiX = 96;
                    dpiY = 96;
                }
                else {
                    // The axis whose ratio is further from 1 stays at 96, and the other axis is
                    // scaled down. For example, horizontal 2 and vertical 1 give ratios 2 and 0.5;
                    // the difference is 1 - 0.5 = 0.5, which is greater than 0, so the result is
                    // dpiX 96 and dpiY 48.
                    dpiX = horizontal / vertical;
                    dpiY = vertical / horizontal;
                    var difference = Math.Abs(1 - dpiX) - Math.Abs(1 - dpiY);
                    if (difference < 0) {
                        dpiX = dpiX * 96;
                        dpiY = 96;
                    }
                    else if (difference > 0) {
                        dpiX = 96;
                        dpiY = dpiY * 96;
                    }
                    else {
                        dpiX = 96;
                        dpiY = 96;
                    }
                }
            }
            else {
                dpiX = Double.NaN;
                dpiY = Double.NaN;
            }
        }
        else if (horizontal > 0 && vertical > 0) {
            dpiX = horizontal * scale;
            dpiY = vertical * scale;
        }
        else if (horizontal > 0) {
            dpiX = horizontal * scale;
            dpiY = horizontal * scale;
        }
        else if (vertical > 0) {
            dpiX = vertical * scale;
            dpiY = vertical * scale;
        }
        else {
            dpiX = Double.NaN;
            dpiY = Double.NaN;
        }
    }

    internal static Orientation ReadOrientation(ImageFormat2 format, Stream stream)
    {
        var found = false;
        ushort value = 0;
        // The scope returned by StreamHelper.amdp(stream, 0L) is disposed once the tag has been
        // read.
        using (StreamHelper.amdp(stream, 0L)) {

            Int64 ifdOffset;
            Int32 entryIndex;
            bool isBigEndian;
            
            // Only JPEG, TIFF and PNG are searched. For any other format found stays false.
            switch (format) {
                case ImageFormat2.Jpeg:
                    using (var jpegDecoder = new JpegDecoder(stream)) {
                        found = jpegDecoder.TryReadOrientationTag(out value, out ifdOffset, out entryIndex, out isBigEndian);
                    }

                    break;
                
                case ImageFormat2.Tiff:
                    found = new TiffPageReader(stream).TryReadOrientation(out value, out ifdOffset, out entryIndex, out isBigEndian);

                    break;
                
                case ImageFormat2.Png:
                    using (var pngDecoder = new PngDecoder(stream)) {
                        found = pngDecoder.TryReadExif(out value, out ifdOffset, out entryIndex, out isBigEndian);
                    }
                    
                    break;
            }
        }

        // EXIF orientation values start at 1 and the enum starts at 0. For example, tag value 6
        // becomes (Orientation)5, and a missing tag gives (Orientation)0.
        return (Orientation)(found ? value - 1 : 0);
    }

    /// <summary>
    /// Returns null when nothing has to change, false when the tag cannot be written, and true when
    /// the new value has been written. Only JPEG input that already has an orientation tag can be
    /// rewritten.
    /// </summary>
    internal static Boolean? TryNormalizeOrientation(Stream stream, out Stream result, Orientation orientation, Boolean inPlace)
    {
        var scope = StreamHelper.amdp(stream, 0L);
        try {
            result = null;
            // This is the reverse of the mapping in ReadOrientation; for example, (Orientation)5
            // becomes tag value 6.
            var value = (ushort)((Int32)orientation + 1);
            ushort current;
            Int64 ifdOffset;

            if (DetectFormat(stream, out var signature) != ImageFormat2.Jpeg || !new JpegDecoder(stream).TryReadOrientationTag(out current, out ifdOffset, out var entryIndex, out var isBigEndian)) {
                // With no tag to rewrite, asking for the default orientation counts as already
                // satisfied and returns null; any other orientation returns false.
                return orientation != default ? false : (Boolean?)null;
            }

            if (value == current) {
                return null;
            }

            if (ifdOffset > 0) {
                var tag = new ExifReader(ExifTag.Orientation, (Int32)value, ExifType.Short);
                // Either overwrites the caller's stream or works on the stream that
                // StreamHelper.amdl returns, which is rewound to the start after the write.
                result = inPlace ? stream : StreamHelper.amdl(stream, true);
                // An IFD starts with a 2-byte entry count followed by 12-byte entries, so this is
                // the start of the orientation entry. For example, ifdOffset 100 and entryIndex 3
                // give position 138.
                result.Position = ifdOffset + 2 + 12 * entryIndex;

                // The entry is written in the byte order of its IFD: rqj for big-endian, rql
                // otherwise.
                if (isBigEndian) {
                    tag.rqj(result);
                } else {
                    tag.rql(result);
                }
                
                if (!inPlace) {
                    result.Position = 0;
                }
            } else {
                return false;
            }

            return true;
        }
        finally {
            scope.Dispose();
        }
    }

    /// <summary>
    /// A read-only list of the reader's frames. Every method that would change the list throws
    /// NotSupportedException.
    /// </summary>
    [DebuggerTypeProxy(typeof(CollectionDebugView))]
    [DefaultMember("Item")]
    public sealed class FrameCollection : IList<RasterImage>
    {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ImageReader reader;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RasterImage[] frames;

        internal FrameCollection(ImageReader reader)
        {
            this.reader = reader;
        }
        
        private RasterImage[] GetFrameArray()
        {
            if (frames == null) {
                // The array is sized by GetFrameCount on first use, and its slots stay null until
                // a frame is requested.
                frames = new RasterImage[reader.GetFrameCount()];
            }

            return frames;
        }

        public Int32 Count
        {
            get { return GetFrameArray().Length; }
        }
        
        public RasterImage GetFrame(Int32 index)
        {
            // The slot is taken by reference, so the new Frame is stored in the array, and later
            // calls for the same index return that same instance.
            ref var frame = ref GetFrameArray()[index];
            if (frame == null) {
                frame = new Frame(reader, index);
            }

            return frame;
        }

        public Boolean Contains(RasterImage item)
        {
            // Membership depends on which reader owns the frame, not on whether the frame has been
            // created in the array yet.
            return item is Frame frame && frame.reader == reader;
        }

        public Int32 IndexOf(RasterImage item)
        {
            return item is Frame frame && frame.reader == reader ? frame.index : -1;
        }
        
        public IEnumerator<RasterImage> GetEnumerator()
        {
            // Count is read again on every pass, so the loop sees an array that Reset has emptied.
            for (var i = 0; i < Count; i++) {
                yield return GetFrame(i);
            }
        }

        public void CopyTo(RasterImage[] array, Int32 arrayIndex)
        {
            for (var i = 0; i < Count; i++) {
                // There is no bounds check here; an array that is too small throws
                // IndexOutOfRangeException from the indexing.
                array[arrayIndex + i] = GetFrame(i);
            }
        }

        internal void Reset()
        {
            // After Reset, Count is 0 and GetFrame throws for every index.
            frames = Array.Empty<RasterImage>();
        }

        Boolean ICollection<RasterImage>.IsReadOnly
        {
            get { return true; }
        }

        RasterImage IList<RasterImage>.this[Int32 index]
        {
            get { return GetFrame(index); }
            set { throw new NotSupportedException(); }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection<RasterImage>.Add(RasterImage item)
        {
            throw new NotSupportedException();
        }

        void IList<RasterImage>.Insert(Int32 index, RasterImage item)
        {
            throw new NotSupportedException();
        }

        Boolean ICollection<RasterImage>.Remove(RasterImage item)
        {
            throw new NotSupportedException();
        }

        void IList<RasterImage>.RemoveAt(Int32 index)
        {
            throw new NotSupportedException();
        }

        void ICollection<RasterImage>.Clear()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A lazily filled view of one frame. Each value is fetched from the reader the first time it
    /// is requested and then cached.
    /// </summary>
    private sealed class Frame : RasterImage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Int32 index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ImageReader reader;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 height;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Double dpiX;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Double dpiY;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PixelFormat2 pixelFormat;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LazyValue<PaletteEntry[]> palette;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LazyValue<byte[]> pixelData;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LazyValue<FrameMetadata> metadata;

        internal Frame(ImageReader reader, Int32 index)
        {
            this.reader = reader;
            this.index = index;
        }
        
        public override ImageReader GetMetadata()
        {
            return reader;
        }

        public override Int32 Width()
        {
            // Zero means not yet loaded. One GetSize call fills both width and height, and a real
            // size of 0 is queried again on every call.
            if (width == 0) {
                GetMetadata().GetSize(index, out width, out height);
            }

            return width;
        }
        
        public override Int32 Height()
        {
            if (height == 0) {
                GetMetadata().GetSize(index, out width, out height);
            }

            return height;
        }
        
        public override Double DpiX()
        {
            // Zero means not yet loaded. NaN results from ComputeResolution are not zero, so they
            // stay cached.
            if (dpiX == 0) {
                GetMetadata().GetResolution(index, out dpiX, out dpiY);
            }

            return dpiX;
        }
        
        public override Double DpiY()
        {
            if (dpiY == 0) {
                GetMetadata().GetResolution(index, out dpiX, out dpiY);
            }

            return dpiY;
        }
        
        public override PixelFormat2 GetFormat()
        {
            // The default pixel format means not yet loaded, so a reader that reports the default
            // value is asked again on every call.
            if (pixelFormat == default) {
                pixelFormat = GetMetadata().GetPixelFormat(index);
            }

            return pixelFormat;
        }
        
        public override PaletteEntry[] GetPalette()
        {
            // When aenb reports that the value has not been loaded, the reader's palette is
            // fetched, converted to LazyValue and stored, and aenc returns the stored value.
            if (!palette.aenb()) {
                return (palette = (LazyValue<PaletteEntry[]>)GetMetadata().GetPalette(index)).aenc();
            }
            
            return palette.aenc();
        }
        
        public override byte[] GetPixelData()
        {
            if (!pixelData.aenb()) {
                // Filled from the reader's GetProfile for this frame, and cached in the same way
                // as the palette.
                return (pixelData = (LazyValue<byte[]>)GetMetadata().GetProfile(index)).aenc();
            }

            return pixelData.aenc();
        }

        public override FrameMetadata Source
        {
            get {
                if (!metadata.aenb()) {
                    return (metadata = new LazyValue<FrameMetadata>(GetMetadata().GetFrameMetadata(index))).aenc();
                }
                
                return metadata.aenc();
            }
        }

        public override void ReadPixels(Action<ArraySegment<byte>> output, PixelFormat2 pixelFormat = PixelFormat2.Default, PixelConverter converter = null, BlockLayout layout = default, ArrayPool<byte> pool = null)
        {
            // Nothing is cached here; every call decodes the frame again through the reader.
            reader.DecodeFrame(index, output, pixelFormat, converter, layout, pool);
        }
    }
}
