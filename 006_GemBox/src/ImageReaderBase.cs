/*
 * Detects an image's format from the bytes at the start of a stream, reads the orientation value
 * of JPEG, TIFF and PNG input and rewrites it in JPEG, and gives format-specific readers a base
 * that exposes an image as a lazily built list of pages. DetectFormat matches a header string
 * against a table of signatures and falls back to a separate SVG pattern. Each reader holds its
 * stream and a PageCollection, which sizes itself from GetPageCount on first use and creates one
 * PageFrame per index on demand. A PageFrame asks its owner's abstract members for size,
 * resolution, options, tags, data and metadata and caches the answers, while decoding is passed
 * straight to the owner.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal abstract class ImageReaderBase : IDisposable
{
    #region static

    /// <summary>
    /// Maps each signature string found at the start of a file to its format, and several entries
    /// can map to one format. The static fields below are initialized in textual order and both
    /// read this map, so it must stay declared first.
    /// </summary>
    private static readonly Dictionary<string, ImageFormat2> HeaderTextToFramePixelFormatTypeMap = new Dictionary<string, ImageFormat2>()
    {
        { ResourceStrings.GetString(-1864924516), ImageFormat2.Bmp }, { ResourceStrings.GetString(-1864924541), ImageFormat2.Bmp }, { ResourceStrings.GetString(-1864924534), ImageFormat2.Bmp },
        { ResourceStrings.GetString(-1864924431), ImageFormat2.Bmp }, { ResourceStrings.GetString(-1864924424), ImageFormat2.Bmp }, { ResourceStrings.GetString(-1865011092), ImageFormat2.Bmp },
        { ResourceStrings.GetString(-1864924433), ImageFormat2.Gif }, { ResourceStrings.GetString(-1864924462), ImageFormat2.Gif }, { ResourceStrings.GetString(-1864924475), ImageFormat2.Icon },
        { ResourceStrings.GetString(-1864924470), ImageFormat2.Jpeg }, { ResourceStrings.GetString(-1864924880), ImageFormat2.Png }, { ResourceStrings.GetString(-1864924895), ImageFormat2.Tiff },
        { ResourceStrings.GetString(-1864924906), ImageFormat2.Tiff }, { ResourceStrings.GetString(-1864924901), ImageFormat2.Wmp }, { ResourceStrings.GetString(-1864924928), ImageFormat2.Jpeg2000 },
        { ResourceStrings.GetString(-1864924803), ImageFormat2.Jpeg2000 }, { ResourceStrings.GetString(-1864924830), ImageFormat2.Wmf }, { ResourceStrings.GetString(-1864924843), ImageFormat2.Wmf },
        { ResourceStrings.GetString(-1864924840), ImageFormat2.Wmf }, { ResourceStrings.GetString(-1864924853), ImageFormat2.Wmf }, { ResourceStrings.GetString(-1864924738), ImageFormat2.Wmf },
        { ResourceStrings.GetString(-1864924765), ImageFormat2.Emf }, { ResourceStrings.GetString(-1864924760), ImageFormat2.Svg }, { ResourceStrings.GetString(-1864924772), ImageFormat2.Svg },
        { ResourceStrings.GetString(-1864924787), ImageFormat2.Svg }, { ResourceStrings.GetString(-1864924673), ImageFormat2.Svg }, { ResourceStrings.GetString(-1864924703), ImageFormat2.Svg },
        { ResourceStrings.GetString(-1864924719), ImageFormat2.Svg }, { ResourceStrings.GetString(-1864924735), ImageFormat2.Svg }, { ResourceStrings.GetString(-1864925132), ImageFormat2.Svg },
        { ResourceStrings.GetString(-1864925148), ImageFormat2.Svg }, { ResourceStrings.GetString(-1864925163), ImageFormat2.Svg }, { ResourceStrings.GetString(-1864925178), ImageFormat2.Svg },
        { ResourceStrings.GetString(-1864925067), ImageFormat2.Svg }
    };

    /// <summary>
    /// Longest key length. DetectFormat reads exactly this many header bytes, so adding a longer
    /// key widens every header read.
    /// </summary>
    private static readonly int MaxImageSignatureTextLength = HeaderTextToFramePixelFormatTypeMap.Keys.Max(ht => ht.Length);
    /// <summary>
    /// One pattern built from all keys, ordered longest first, each escaped so its characters match
    /// literally, wrapped in the same prefix and suffix strings and joined with a separator string.
    /// </summary>
    private static readonly Regex ImageFieldCodeRegex = RegexFactory.Build(ResourceStrings.GetString(-1865222897) + System.String.Join(ResourceStrings.GetString(-1865225875), System.Array.ConvertAll(HeaderTextToFramePixelFormatTypeMap.Keys.OrderByDescending(ht => ht.Length).ToArray(), ht => ResourceStrings.GetString(-1865221118) + System.Text.RegularExpressions.Regex.Escape(ht) + ResourceStrings.GetString(-1865221033))), RegexOptions.None);
    /// <summary>
    /// Checked only when no table signature matched, and a hit here yields Svg without a dictionary
    /// lookup.
    /// </summary>
    private static readonly Regex SvgImageFieldCodeRegex = RegexFactory.Build(ResourceStrings.GetString(-1864925084), RegexOptions.None);

    /// <summary>
    /// Needs a seekable stream: it inspects the header from offset 0 whatever the current position,
    /// and puts the position back afterwards. imageSignatureText receives the matched text in both
    /// success cases.
    /// </summary>
    public static ImageFormat2 DetectFormat(Stream stream, out string imageSignatureText)
    {
        var signatureBytes = new byte[MaxImageSignatureTextLength];
        var position = stream.Position;

        // Rewinding lets a caller who is mid-stream still have the header checked, and restoring
        // the position below leaves the caller's read state unchanged.
        stream.Position = 0;
        BigEndianReader2.ReadBlock(stream, signatureBytes);
        stream.Position = position;

        // Each byte becomes the char with the same code (0 to 255), so binary signatures can be
        // matched by a string regex.
        var signatureText = new string(System.Array.ConvertAll(signatureBytes, b => (char)b));
        var imageSignatureMatch = ImageReaderBase.ImageFieldCodeRegex.Match(signatureText);

        // A regex hit alone is not enough: the matched text must also be an exact key of the map
        // to pick the format.
        if (imageSignatureMatch.Success &&
            ImageReaderBase.HeaderTextToFramePixelFormatTypeMap.TryGetValue(imageSignatureMatch.Value, out ImageFormat2 pixelFormatType))
        {
            imageSignatureText = imageSignatureMatch.Value;
            return pixelFormatType;
        }

        var svgImageSignatureMatch = ImageReaderBase.SvgImageFieldCodeRegex.Match(signatureText);

        if (svgImageSignatureMatch.Success)
        {
            imageSignatureText = svgImageSignatureMatch.Value;
            return ImageFormat2.Svg;
        }

        imageSignatureText = svgImageSignatureMatch.Value;
        return ImageFormat2.Unknown;
    }

    /// <summary>
    /// Reads the orientation value from the header with a format-specific reader, starting at
    /// offset 0 inside a SeekScoped block. Formats other than Jpeg, Tiff and Png, or a failed read,
    /// give Orientation3.Default.
    /// </summary>
    internal static Orientation3 ReadOrientation(ImageFormat2 pixelFormat, Stream stream)
    {
        bool status;
        ushort imageType;
        long imageFrameLength;
        int tagsCount;
        bool isExifLittleEndian;

        using (StreamExtensions3.SeekScoped(stream, 0))
        {
            switch (pixelFormat)
            {
                case ImageFormat2.Jpeg:
                    using (var reader = new CodestreamReader(stream))
                    {
                        status = reader.ReadImageInformation(out imageType, out imageFrameLength, out tagsCount, out isExifLittleEndian);
                    }
                    break;
                case ImageFormat2.Tiff:
                    status = new TiffReader(stream).ReadImageInformation(out imageType, out imageFrameLength, out tagsCount, out isExifLittleEndian);
                    break;
                case ImageFormat2.Png:
                    using (var reader = new PngReader(stream))
                    {
                        status = reader.ReadImageInformation(out imageType, out imageFrameLength, out tagsCount, out isExifLittleEndian);
                    }
                    break;
                default:
                    status = false;
                    imageType = 0;
                    break;
            }

            // The stored value is 1-based and Orientation3 is 0-based, so a stored 6 becomes
            // (Orientation3)5; TryNormalizeOrientation applies the inverse +1.
            return status ? (Orientation3)(imageType - 1) : Orientation3.Default;
        }
    }

    /// <summary>
    /// Writes desiredOrientation into a JPEG's orientation entry. It returns null when nothing
    /// needs writing (the value already matches, or the input is not a readable JPEG and Default
    /// was asked for), true after writing, and false when the change cannot be written. With
    /// isInPlace the given stream is modified; otherwise newStream is a memory copy that carries
    /// the change.
    /// </summary>
    internal static bool? TryNormalizeOrientation(Stream stream, out Stream newStream, Orientation3 desiredOrientation, bool isInPlace)
    {
        using (StreamExtensions3.SeekScoped(stream, 0))
        {
            newStream = null;
            // Inverse of the -1 in ReadOrientation: Orientation3 value 5 is stored as 6.
            ushort imageType = (ushort)(desiredOrientation + 1);
            ushort currentImageType;
            long imageFrameLength;
            int tagsCount;
            bool isExifLittleEndian;

            // Only JPEG is rewritten, and the format check runs first so the header reader is
            // never run on other data.
            if (DetectFormat(stream, out _) != ImageFormat2.Jpeg || !new CodestreamReader(stream).ReadImageInformation(out currentImageType, out imageFrameLength, out tagsCount, out isExifLittleEndian))
            {
                return desiredOrientation == Orientation3.Default ? (bool?)null : false;
            }

            if (currentImageType != imageType)
            {
                // With no positive frame length there is no offset to write at, so false is
                // returned.
                if (imageFrameLength > 0)
                {
                    // The new entry is a Short-typed Orientation tag holding the 1-based value.
                    var imagePropertyItem = new IfdEntry(Tag.Orientation, imageType, FieldType2.Short);

                    newStream = isInPlace ? stream : StreamExtensions3.ToMemoryStream(stream, true);
                    // Write offset is the frame length, plus 2, plus 12 bytes per counted tag (12
                    // bytes is one IFD entry in the TIFF layout that Exif uses). For
                    // imageFrameLength 30 and tagsCount 4 that is 30 + 2 + 48 = 80.
                    newStream.Position = imageFrameLength + 2L + 12 * tagsCount;

                    // The entry must follow the byte order the Exif block declares, or a reader
                    // would decode a different tag and value.
                    if (isExifLittleEndian)
                    {
                        imagePropertyItem.WriteLittleEndian(newStream);
                    }
                    else
                    {
                        imagePropertyItem.WriteBigEndian(newStream);
                    }

                    // A fresh copy is rewound so the caller can read it from the start; the
                    // in-place stream is not rewound here.
                    if (!isInPlace)
                    {
                        newStream.Position = 0;
                    }

                    return true;
                }

                return false;
            }

            return null;
        }
    }

    /// <summary>
    /// Turns raw horizontal and vertical values into resolutions. A scale below 0 gives NaN for
    /// both. A scale of 0 uses the two values only as a ratio: the larger side is pinned to 96 and
    /// the other becomes 96 times the ratio, so 2 and 1 give X = 96 and Y = 48. A positive scale
    /// multiplies each value and copies the single positive value to both axes when the other is
    /// not positive, so 72, 0 and scale 1 give 72 and 72; with no positive value the result is NaN.
    /// </summary>
    protected static void GetResolution(double horizontal, double vertical, double scale, out double resolutionX, out double resolutionY)
    {
        if (scale < 0)
        {
            resolutionX = double.NaN;
            resolutionY = double.NaN;
            return;
        }

        if (scale == 0)
        {
            if (horizontal > 0 && vertical > 0)
            {
                if (horizontal == vertical)
                {
                    resolutionX = 96;
                    resolutionY = 96;
                    return;
                }

                resolutionX = horizontal / vertical;
                resolutionY = vertical / horizontal;
                // Compares how far each ratio lies from 1 to decide which axis keeps 96. For 1 and
                // 2: X = 0.5, Y = 2, difference = 0.5 - 1 = -0.5, so X becomes 48 and Y 96.
                var difference = Math.Abs(1 - resolutionX) - Math.Abs(1 - resolutionY);

                if (difference < 0)
                {
                    resolutionX *= 96;
                    resolutionY = 96;
                }
                else if (difference > 0)
                {
                    resolutionX = 96;
                    resolutionY *= 96;
                }
                else
                {
                    resolutionX = 96;
                    resolutionY = 96;
                }

                return;
            }

            resolutionX = double.NaN;
            resolutionY = double.NaN;
            return;
        }

        if (horizontal > 0 && vertical > 0)
        {
            resolutionX = horizontal * scale;
            resolutionY = vertical * scale;
        }
        else if (horizontal > 0)
        {
            resolutionX = horizontal * scale;
            resolutionY = horizontal * scale;
        }
        else if (vertical > 0)
        {
            resolutionX = vertical * scale;
            resolutionY = vertical * scale;
        }
        else
        {
            resolutionX = double.NaN;
            resolutionY = double.NaN;
        }
    }

    #endregion

    #region state

    /// <summary>
    /// Source stream handed in by the derived reader; GetStream returns it as is.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Stream stream;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ImageFormat2 format;
    /// <summary>
    /// Created once in the constructor; Dispose empties it rather than replacing it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PageCollection pages;
    /// <summary>
    /// Read and written only through GetIsLoaded and SetIsLoaded; nothing in this class sets it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isLoaded;
    /// <summary>
    /// Starts true and changes only through SetIsEnabled.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isEnabled = true;

    #endregion

    #region construction

    /// <summary>
    /// The page collection is made here but calls GetPageCount only on first use, so derived
    /// constructors can finish setting up before the count is needed.
    /// </summary>
    private protected ImageReaderBase(Stream stream, ImageFormat2 format)
    {
        this.stream = stream;
        this.format = format;
        this.SetPages(new PageCollection(this));
    }

    #endregion

    #region methods

    /// <summary>
    /// The abstract members below supply the format-specific answers that PageFrame and
    /// PageCollection ask for. When reached through GetPage, pageIndex lies in 0 to GetPageCount()
    /// - 1, because an out-of-range index throws on the array first.
    /// </summary>
    protected abstract int GetPageCount();

    protected abstract void GetPageSize(int pageIndex, out int width, out int height);

    protected abstract void GetResolution(int pageIndex, out double resolutionX, out double resolutionY);

    protected abstract DecodeOptions GetPageOptions(int pageIndex);

    protected abstract ColorValue2[] GetPageTags(int pageIndex);

    protected abstract byte[] GetPageData(int pageIndex);

    internal abstract ImageMetadata GetMetadata();

    internal abstract FrameMetadata GetMetadata(int pageIndex);

    protected abstract void DecodePage(int pageIndex, Action<ArraySegment<byte>> output, DecodeOptions options, DecodeHints hints, ConversionOptions conversion, ArrayPool<byte> pool);

    internal abstract ImageReaderBase CreateSubImage(int pageIndex, DecodeOptions options);

    public Stream GetStream()
    {
        return this.stream;
    }

    public ImageFormat2 GetFormat()
    {
        return this.format;
    }

    public PageCollection GetPages()
    {
        return this.pages;
    }

    private void SetPages(PageCollection value)
    {
        this.pages = value;
    }

    /// <summary>
    /// The base reader reports no compression support for either argument; derived readers may
    /// override this.
    /// </summary>
    internal virtual bool IsCompressionSupported(bool value)
    {
        return false;
    }

    internal bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    internal void SetIsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    internal bool GetIsLoaded()
    {
        return this.isLoaded;
    }

    internal void SetIsLoaded(bool value)
    {
        this.isLoaded = value;
    }

    /// <summary>
    /// Replaces the page array with an empty one, so Count becomes 0 and GetPage throws afterwards,
    /// while frames already handed out keep their owner reference. The stream is not closed here.
    /// </summary>
    public virtual void Dispose()
    {
        this.GetPages().ResetItems();
    }

    #endregion

    #region nested types

    /// <summary>
    /// A page view that fetches each property from its owner on first request and keeps it. Width
    /// and height, and the two resolutions, are fetched in pairs, so the first getter of either
    /// pair fills both values.
    /// </summary>
    private sealed class PageFrame : ImageFrame2
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int pageIndex;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly ImageReaderBase owner;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int width;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int height;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double resolutionX;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double resolutionY;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DecodeOptions options;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private CachedResult<ColorValue2[]> tags;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private CachedResult<byte[]> data;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private CachedResult<FrameMetadata> thumbnail;

        internal PageFrame(ImageReaderBase owner, int pageIndex)
        {
            this.owner = owner;
            this.pageIndex = pageIndex;
        }

        public override ImageReaderBase GetOwner()
        {
            return this.owner;
        }

        public override int Width()
        {
            // Zero means not fetched yet, so a page that reports a width of 0 is asked again on
            // every call.
            if (this.width == 0)
            {
                this.GetOwner().GetPageSize(this.pageIndex, out this.width, out this.height);
            }

            return this.width;
        }

        public override int Height()
        {
            if (this.height == 0)
            {
                this.GetOwner().GetPageSize(this.pageIndex, out this.width, out this.height);
            }

            return this.height;
        }

        public override double ResolutionX()
        {
            // NaN from the owner is not equal to 0, so an unknown resolution is cached and not
            // asked for again.
            if (this.resolutionX == 0)
            {
                this.GetOwner().GetResolution(this.pageIndex, out this.resolutionX, out this.resolutionY);
            }

            return this.resolutionX;
        }

        public override double ResolutionY()
        {
            if (this.resolutionY == 0)
            {
                this.GetOwner().GetResolution(this.pageIndex, out this.resolutionX, out this.resolutionY);
            }

            return this.resolutionY;
        }

        public override DecodeOptions Options()
        {
            // The default options value is the not-fetched marker, so a page whose options equal
            // the default is queried again on each call.
            if (this.options == default(DecodeOptions))
            {
                this.options = this.GetOwner().GetPageOptions(this.pageIndex);
            }

            return this.options;
        }

        public override ColorValue2[] Tags()
        {
            // These use the wrapper's HasValue flag rather than the value itself to tell whether
            // the owner was already asked.
            if (!this.tags.HasValue())
            {
                this.tags = new CachedResult<ColorValue2[]>(this.GetOwner().GetPageTags(this.pageIndex));
            }

            return this.tags.GetValue();
        }

        public override byte[] Data()
        {
            if (!this.data.HasValue())
            {
                this.data = new CachedResult<byte[]>(this.GetOwner().GetPageData(this.pageIndex));
            }

            return this.data.GetValue();
        }

        public override FrameMetadata Thumbnail
        {
            get
            {
                if (!this.thumbnail.HasValue())
                {
                    this.thumbnail = new CachedResult<FrameMetadata>(this.GetOwner().GetMetadata(this.pageIndex));
                }

                return this.thumbnail.GetValue();
            }
        }

        /// <summary>
        /// Decoding is not cached, and each call runs the owner's DecodePage for this page index.
        /// </summary>
        public override void DecodePage(Action<ArraySegment<byte>> output, DecodeOptions options = DecodeOptions.Default, DecodeHints hints = null, ConversionOptions conversion = default, ArrayPool<byte> pool = null)
        {
            this.owner.DecodePage(this.pageIndex, output, options, hints, conversion, pool);
        }
    }

    /// <summary>
    /// Read-only list view over the reader's pages: every mutating IList or ICollection member
    /// throws NotSupportedException. Frames are created per index on first access and reused, so
    /// GetPage(i) returns the same object each time until Dispose.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
    public sealed class PageCollection : IList<ImageFrame2>, ICollection<ImageFrame2>, IEnumerable<ImageFrame2>, IEnumerable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ImageReaderBase owner;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ImageFrame2[] items;

        internal PageCollection(ImageReaderBase owner)
        {
            this.owner = owner;
        }

        private ImageFrame2[] GetItems()
        {
            // The page count is taken once, and later changes in the owner's count are not seen.
            if (this.items == null)
            {
                this.items = new ImageFrame2[this.owner.GetPageCount()];
            }

            return this.items;
        }

        public int Count
        {
            get { return this.GetItems().Length; }
        }

        public ImageFrame2 GetPage(int index)
        {
            // A ref to the slot lets the new frame be stored in the array without indexing it a
            // second time.
            ref ImageFrame2 item = ref this.GetItems()[index];

            if (item == null)
            {
                item = new PageFrame(this.owner, index);
            }

            return item;
        }

        /// <summary>
        /// Membership is decided by owner only: any PageFrame of this reader counts, whatever its
        /// index.
        /// </summary>
        public bool Contains(ImageFrame2 item)
        {
            var frame = item as PageFrame;
            return frame != null && frame.owner == this.owner;
        }

        public int IndexOf(ImageFrame2 item)
        {
            var frame = item as PageFrame;

            if (frame == null || frame.owner != this.owner)
            {
                return -1;
            }

            // A frame's stored index is its position, because GetPage creates each frame with the
            // index of its slot.
            return frame.pageIndex;
        }

        public IEnumerator<ImageFrame2> GetEnumerator()
        {
            // Count is re-read on each step, so an enumeration still running when Dispose is
            // called stops.
            for (int i = 0; i < this.Count; i++)
            {
                yield return this.GetPage(i);
            }
        }

        /// <summary>
        /// Creates every page frame as a side effect. The target array needs Count slots from
        /// arrayIndex onward, or indexing throws.
        /// </summary>
        public void CopyTo(ImageFrame2[] array, int arrayIndex)
        {
            for (int i = 0; i < this.Count; i++)
            {
                array[arrayIndex + i] = this.GetPage(i);
            }
        }

        internal void ResetItems()
        {
            this.items = Array.Empty<ImageFrame2>();
        }

        bool ICollection<ImageFrame2>.IsReadOnly
        {
            get { return true; }
        }

        ImageFrame2 IList<ImageFrame2>.this[int index]
        {
            get { return this.GetPage(index); }
            set { throw new NotSupportedException(); }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        void ICollection<ImageFrame2>.Add(ImageFrame2 item)
        {
            throw new NotSupportedException();
        }

        void IList<ImageFrame2>.Insert(int index, ImageFrame2 item)
        {
            throw new NotSupportedException();
        }

        bool ICollection<ImageFrame2>.Remove(ImageFrame2 item)
        {
            throw new NotSupportedException();
        }

        void IList<ImageFrame2>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        void ICollection<ImageFrame2>.Clear()
        {
            throw new NotSupportedException();
        }
    }

    #endregion
}
