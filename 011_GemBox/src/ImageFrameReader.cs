/*
 * Reads pages from a TIFF-style source through TiffReader3 and keeps the decoding state for the
 * current frame in fields that callers fill through the setters. ReadFirstFrame looks only at the
 * first page and returns its size and layout. ReadFrames walks the pages and reads each page's
 * data into pooled buffers. It stops after the first page when frame selection is First, and it
 * disposes everything gathered if a read fails. ReadImageData and DecodePixels branch on
 * PixelLayout between planar and chunky paths, so the layout and related fields must be set before
 * either is called.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal sealed partial class ImageFrameReader : ImageReaderBase
{
	/// <summary>
	/// A null options argument is replaced by a new bwp, and a null host by RenderContext2.bgwl().
	/// The host is assigned before the memory pool because the pool is obtained through Host(),
	/// which reads that field.
	/// </summary>
	public ImageFrameReader(RenderContext2 host, ReaderOptions options)
	{
        if (options == null)
        {
            options = new bwp();
        }
        this.host = host ?? RenderContext2.bgwl();
		this.readerOption = options.__n4b151a50acaed6272ed40ebb();
		this.frameSelection = options.__na883f67032857c51e61194c3();
		this.memoryPool = this.Host().bgwy();
	}

    public ChannelDepths ChannelDepths()
    {
        return this.channelDepths;
    }

    public void SetChannelDepths(ChannelDepths value)
	{
		this.channelDepths = value;
	}

	public int BitsPerPixel()
	{
		return this.bitsPerPixel;
	}

	public void SetBitsPerPixel(int value)
	{
		this.bitsPerPixel = value;
	}

	public ushort[] LookupTable()
	{
		return this.lookupTable;
	}

	public void SetLookupTable(ushort[] value)
	{
		this.lookupTable = value;
	}

    public ChannelMap ChannelMap()
    {
        return this.channelMap;
    }

    public void SetChannelMap(ChannelMap value)
	{
		this.channelMap = value;
	}

	public Plane[] Planes()
	{
		return this.planes;
	}

	public void SetPlanes(Plane[] value)
	{
		this.planes = value;
	}

	public Plane[] Segments()
	{
		return this.segments;
	}

	public void SetSegments(Plane[] value)
	{
		this.segments = value;
	}

    public ushort[] Weights()
    {
        return this.weights;
    }

    public void SetWeights(ushort[] value)
	{
		this.weights = value;
	}

    public Decoder Decoder() 
		=> decoder;

    public void SetDecoder(Decoder value)
	{
		this.decoder = value;
	}

	public CcittOptions Encoder()
	{
		return this.encoder;
	}

	public void SetEncoder(CcittOptions value)
	{
		this.encoder = value;
	}

	public Header Header()
	{
		return this.header;
	}

	public void SetHeader(Header value)
	{
		this.header = value;
	}

	public AlphaMode2? Transparency()
	{
		return this.transparency;
	}

	public void SetTransparency(AlphaMode2? value)
	{
		this.transparency = value;
	}

	public byte[] PaletteBytes()
	{
		return this.paletteBytes;
	}

	public void SetPaletteBytes(byte[] value)
	{
		this.paletteBytes = value;
	}

	public PixelLayout PixelLayout()
	{
		return this.pixelLayout;
	}


	public void SetPixelLayout(PixelLayout value)
	{
		this.pixelLayout = value;
	}

	public BufferLayout Compression()
	{
		return this.compression;
	}

	public void SetCompression(BufferLayout value)
	{
		this.compression = value;
	}

	public ColorSpace4 ColorSpace()
	{
		return this.colorSpace;
	}

	public void SetColorSpace(ColorSpace4 value)
	{
		this.colorSpace = value;
	}

	public NumericMode Metadata()
	{
		return this.metadata;
	}

	public void SetMetadata(NumericMode value)
	{
		this.metadata = value;
	}

	public RenderContext2 Host()
	{
		return this.host;
	}

	public BoxSize FrameSize()
	{
		return this.frameSize;
	}

	private void SetFrameSize(BoxSize value)
	{
		this.frameSize = value;
	}

	/// <summary>
	/// Keeps the document as the current source and inspects only the first page, so First() throws
	/// InvalidOperationException when there are no pages. Byte order and compact-layout flags go
	/// straight to gjc.bggt and are not stored in the fields.
	/// </summary>
	public EncodeResult ReadFirstFrame(DecodeBuffer document, CancellationToken cancellationToken)
	{
		this.source = document;
		TiffReader3 reader = new TiffReader3(document, this.Host().bgwy());
		hfw page = reader.ReadPages().First<hfw>();
		jhf tags = jhf.bzsr(page);
		alk layout = gjc.bggt(reader.ByteOrder(), reader.IsCompactLayout(), page);
		int width = this.GetFrameWidth(page);
		int height = this.GetFrameHeight(page);
		return new dmc(new fng((int)tags.bzsh().Value), width, height, layout);
	}

	/// <summary>
	/// Returns each page together with its pooled buffers, and the caller must dispose those
	/// buffers. The byte order and compact-layout flag are stored here because DecodePlanar later
	/// passes byteOrder to the channel scaler.
	/// </summary>
	internal List<ValueTuple<hfw, IMemoryOwner<byte>[]>> ReadFrames(DecodeBuffer document, CancellationToken cancellationToken)
	{
		List<ValueTuple<hfw, IMemoryOwner<byte>[]>> list = new List<ValueTuple<hfw, IMemoryOwner<byte>[]>>();
		List<ValueTuple<hfw, IMemoryOwner<byte>[]>> result;
		try
		{
			this.source = document;
			TiffReader3 reader = new TiffReader3(document, this.Host().bgwy());
			IEnumerable<hfw> enumerable = reader.ReadPages();
			this.byteOrder = reader.ByteOrder();
			this.isCompactLayout = reader.IsCompactLayout();
			foreach (hfw presentation in enumerable)
			{
				// Cancellation is checked before each page, so a cancelled call ends in the catch
				// block and the buffers read so far are released.
				cancellationToken.ThrowIfCancellationRequested();
				IMemoryOwner<byte>[] pages = this.ReadFrameData(presentation, cancellationToken);
				list.Add(new ValueTuple<hfw, IMemoryOwner<byte>[]>(presentation, pages));
				// With ItemSelection.First only one page is read, even when the source holds more.
				if (this.frameSelection == ItemSelection.First)
				{
					break;
				}
			}
			result = list;
		}
		catch
		{
			// Only pages already added to the list are disposed here. Buffers from a ReadFrameData
			// call that threw were never added to the list, so this loop does not reach them.
			foreach (ValueTuple<hfw, IMemoryOwner<byte>[]> valueTuple in list)
			{
				foreach (IMemoryOwner<byte> memoryOwner in valueTuple.Item2)
				{
					memoryOwner.Dispose();
				}
			}
			// A bare throw rethrows the original exception with its stack trace after cleanup.
			throw;
		}
		return result;
	}

	/// <summary>
	/// Planar data comes back as one buffer per plane. Chunky data is wrapped in a one-element
	/// array, so callers handle both layouts the same way.
	/// </summary>
	private IMemoryOwner<byte>[] ReadImageData(int width, int height, int bitDepth, Span<ulong> palette, Span<ulong> referencePalette, CancellationToken cancellationToken)
	{
		if (this.PixelLayout() == global::PixelLayout.Planar)
		{
			return this.ReadPlanarData(width, height, bitDepth, palette, referencePalette, cancellationToken);
		}
		IMemoryOwner<byte> memoryOwner = this.ReadChunkyData(width, height, bitDepth, palette, referencePalette, cancellationToken);
		return new IMemoryOwner<byte>[]
		{
			memoryOwner
		};
	}

    private void DecodePixels<TPixel>(
        ImageSource2<TPixel> image, 
        int bitDepth, 
        Span<ulong> palette, 
        Span<ulong> referencePalette, 
        System.Threading.CancellationToken cancellationToken) where TPixel : 
        unmanaged, 
        IPixel<TPixel>
    {
        if (this.PixelLayout() == global::PixelLayout.Planar)
        {
            this.DecodePlanar<TPixel>(image, bitDepth, palette, referencePalette, cancellationToken);
            return;
        }
        this.DecodeChunky<TPixel>(image, bitDepth, palette, referencePalette, cancellationToken);
    }

    /// <summary>
    /// Returns the byte size of one plane. Chunky layout uses BitsPerPixel for the whole
    /// interleaved pixel. Planar layout takes the depth of the given plane: plane 0 uses avtm,
    /// plane 1 uses avtn, and planes 2 and 3 share avto. Any other index goes to ErrorHelper.byoz.
    /// </summary>
    private int GetPlaneByteCount(
        int width, 
        int height, 
        int planeIndex)
    {
        int num = 0;
        if (this.PixelLayout() == global::PixelLayout.Chunky)
        {
            num = this.BitsPerPixel();
        }
        else
        {
            switch (planeIndex)
            {
            case 0:
                num = this.ChannelDepths().avtm;
                break;
            case 1:
                num = this.ChannelDepths().avtn;
                break;
            case 2:
            case 3:
                num = this.ChannelDepths().avto;
                break;
            default:
                ErrorHelper.byoz(StringTable.bvwc(-1060735556));
                break;
            }
        }
        // Each row is rounded up to whole bytes before multiplying by the height. For example,
        // width 10 at 12 bits gives (120 + 7) / 8 = 15 bytes per row, so 20 rows take 300 bytes.
        return (width * num + 7) / 8 * height;
    }

    /// <summary>
    /// Decodes the already-read plane buffers in bands of bitDepth rows. The number of bands is
    /// palette.Length divided by ChannelDepths().avtq. Here image.bzgr() is the width and
    /// image.bzgt() the height, matching how the other overload passes them to ReadPlanarData.
    /// </summary>
    private void DecodePlanar<TPixel>(ImageSource2<TPixel> image, 
        int bitDepth, 
        Span<ulong> palette, 
        IMemoryOwner<byte>[] deflateCompressedImageData, 
        System.Threading.CancellationToken cancellationToken) 
        where TPixel : unmanaged, IPixel<TPixel>
    {
        int width = this.ChannelDepths().avtq;
        int num = palette.Length / width;
        ImageBuffer<TPixel> span = image.cfrv;
        // The scaler is built from the current field values, so every setter it depends on must
        // have been called for this frame.
        ChannelScalerBase<TPixel> scaler = hmo<TPixel>.bofj(this.ChannelMap(), 
            this.ChannelDepths(), 
            this.Transparency(), 
            this.LookupTable(), 
            this.Planes(), 
            this.Segments(), 
            this.Weights(), 
            this.byteOrder);
        for (int i = 0; i < num; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Every band except the last covers bitDepth rows. The last band covers the remainder
            // when the height is not a multiple. For example, height 100 with bitDepth 16 leaves 4
            // rows, while height 96 gives a full 16.
            int count = (i < num - 1 || (image.bzgt() % bitDepth) == 0) ? bitDepth : (image.bzgt() % bitDepth);
            // Each band starts at row bitDepth * i and spans the full image width.
            scaler.__n8c8e4827f4e22aaccf6daba1(deflateCompressedImageData, span, 0, bitDepth * i, image.bzgr(), count);
        }
    }

    private void DecodePlanar<TPixel>(
        ImageSource2<TPixel> image, 
        int bitDepth, 
        Span<ulong> palette, 
        Span<ulong> referencePalette, 
        System.Threading.CancellationToken cancellationToken) where TPixel : 
        unmanaged, 
        IPixel<TPixel>
    {
        // The finally block releases the plane buffers whether or not decoding throws, and null
        // entries are skipped.
        IMemoryOwner<byte>[] imageData = this.ReadPlanarData(image.bzgr(), image.bzgt(), bitDepth, palette, referencePalette, cancellationToken);
        try
        {
            this.DecodePlanar<TPixel>(image, bitDepth, palette, imageData, cancellationToken);
        }
        finally
        {
            foreach (IMemoryOwner<byte> memoryOwner in imageData)
            {
                memoryOwner?.Dispose();
            }
        }
    }

    private readonly MemoryPool memoryPool;

	private readonly bool readerOption;

	private readonly ItemSelection frameSelection;

	/// <summary>
	/// Replaced on each ReadFirstFrame or ReadFrames call.
	/// </summary>
	private DecodeBuffer source;

	/// <summary>
	/// Set only by ReadFrames, so planar decoding after ReadFirstFrame alone uses the default
	/// value.
	/// </summary>
	private ByteOrder byteOrder;

	private bool isCompactLayout;

	private ChannelDepths channelDepths;

	private int bitsPerPixel;

	private ushort[] lookupTable;

	private ChannelMap channelMap;

	private Plane[] planes;

	private Plane[] segments;

	private ushort[] weights;

	private Decoder decoder;

	private CcittOptions encoder;

	private Header header;

	private AlphaMode2? transparency;

	private byte[] paletteBytes;

	private PixelLayout pixelLayout;

	private BufferLayout compression;

	private ColorSpace4 colorSpace;

	private NumericMode metadata;

	private readonly RenderContext2 host;

	private BoxSize frameSize;
}
