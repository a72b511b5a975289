#pragma warning disable 1591
internal static class ImageExtensions5
{
	public static double CoalesceNaN(this double value, double fallback)
	{
		return double.IsNaN(value) ? fallback : value;
	}
	
	public static int GetBufferLength(this RasterImageFrame frame)
	{
		return
		GetStrideLength(
		frame.GetPixelFormat(), frame.GetPixelWidth(), frame.GetPixelHeight());
	}
	
	public static int GetStrideLength(this PixelFormat3 format, int width, int height)
	{
		return
		PixelFormatExtensions.ComputeStride(format, width) * height;
	}
	
	public static PixelBuffer<byte> RentDecodedBuffer(this RasterImageFrame frame, System.Buffers.ArrayPool<byte> pool, PixelFormat3 format, PixelConverter2 converter, DecodeOptions options)
	{
		int frameLength = frame.GetBufferLength();
		int length = format == default(PixelFormat3) ? frameLength : System.Math.Max(frameLength, format.GetStrideLength(frame.GetPixelWidth(), frame.GetPixelHeight()));
		
		return
		frame.RentDecodedBufferSized(length, pool, format, converter, options);
	}
	
	public static PixelBuffer<byte> RentDecodedBufferSized(this RasterImageFrame frame, int length, System.Buffers.ArrayPool<byte> pool, PixelFormat3 format, PixelConverter2 converter, DecodeOptions options)
	{
		if (pool == null)
		pool = System.Buffers.ArrayPool<byte>.Shared;
		
		MemoryBuffer<byte> buffer = BufferFactory<byte>.Create(length, pool, false);
		
		frame.DecodeIntoSegment(pool, buffer.Segment, format, converter, options);
		return
		buffer;
	}
	
	public static void DecodeIntoSegment(this RasterImageFrame frame, System.Buffers.ArrayPool<byte> pool, System.ArraySegment<byte> target, PixelFormat3 format, PixelConverter2 converter, DecodeOptions options)
	{
		if (pool == null)
		pool = System.Buffers.ArrayPool<byte>.Shared;
		
		SegmentCopier copier = new SegmentCopier();
		copier.Segment = target;
		frame.ReadPixels(copier.CopyInto, format, converter, options, new SingleBufferPool(copier.Segment.Array, pool));
	}
	
	public static DoubleSize ReadImageFromStream(this System.IO.Stream stream, out double resolution)
	{
		string script;
		
		ImageFormat3 stdFilter = ImageDecoder3.DetectFormat(stream, out script);
		switch (stdFilter)
		{
			case ImageFormat3.Svg:
			External.Svg.SvgDocument.TryGetSize(stream, out DoubleSize svgSize, out resolution);
			return svgSize;
			case ImageFormat3.Emf:
			CommandSink.TryGetSize(stream, out DoubleSize emfSize, out resolution);
			return emfSize;
			case ImageFormat3.Wmf:
			Document3.TryGetSize(stream, out DoubleSize wmfSize, out resolution);
			return wmfSize;
			default:
			return EncoderChain.NativeFirstChain.GetSize(stream, out resolution);
		}
	}
	
	public static bool TryRasterizeStream(this System.IO.Stream stream, ref System.IO.Stream result, out bool converted)
	{
		ImageFormat2 rasterizedFilter;
		ImageFormats.TryGetFormatCode(
		ImageDecoder3.DetectFormat(
		stream, out string script), out rasterizedFilter);
		
		return
		stream.TryRasterizeByFormat(ref result, rasterizedFilter, out converted);
	}
	
	public static bool TryRasterizeByFormat(this System.IO.Stream stream, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] ref System.IO.Stream result, ImageFormat2 format, out bool converted)
	{
		converted = true;
		switch (format)
		{
			case ImageFormat2.Emf:
			return DocumentRenderer.TryRenderWithDefaults(stream, ref result);
			case ImageFormat2.Wmf:
			return DrawingExtensions.TryRenderDefaultToStream(stream, ref result);
			case ImageFormat2.Svg:
			return External.Svg.SvgRenderer.TryRasterize(External.Svg.SvgVersion.Svg11, stream, ref result, 3, 6, 72f);
			default:
			converted = false;
			result = stream;
			return true;
		}
	}
	
	public static (int rotation, bool hFlip, bool vFlip) GetRotationFlipForward(this ImageTransform transform)
	{
		switch (transform)
		{
			case ImageTransform.RotateNoneFlipNone:
			return (0, false, false);
			case ImageTransform.RotateNoneFlipX:
			return (0, true, false);
			case ImageTransform.RotateNoneFlipXY:
			return (180, false, false);
			case ImageTransform.RotateNoneFlipY:
			return (0, false, true);
			case ImageTransform.Rotate90FlipX:
			return (90, true, false);
			case ImageTransform.Rotate90FlipNone:
			return (90, false, false);
			case ImageTransform.Rotate90FlipY:
			return (90, false, true);
			case ImageTransform.Rotate90FlipXY:
			return (270, false, false);
			default:
			return (0, false, false);
		}
	}
	
	public static (int rotation, bool hFlip, bool vFlip) GetRotationFlipAlternate(this ImageTransform transform)
	{
		switch (transform)
		{
			case ImageTransform.RotateNoneFlipNone:
			return (0, false, false);
			case ImageTransform.RotateNoneFlipX:
			return (0, true, false);
			case ImageTransform.RotateNoneFlipXY:
			return (180, false, false);
			case ImageTransform.RotateNoneFlipY:
			return (0, false, true);
			case ImageTransform.Rotate90FlipX:
			return (90, false, true);
			case ImageTransform.Rotate90FlipNone:
			return (90, false, false);
			case ImageTransform.Rotate90FlipY:
			return (90, true, false);
			case ImageTransform.Rotate90FlipXY:
			return (270, false, false);
			default:
			return (0, false, false);
		}
	}
	private sealed class SingleBufferPool : System.Buffers.ArrayPool<byte>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly byte[] buffer;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly System.Buffers.ArrayPool<byte> fallback;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool rented;
		
		internal SingleBufferPool(byte[] buffer, System.Buffers.ArrayPool<byte> fallback)
		{
			this.buffer = buffer;
			this.fallback = fallback;
		}
		
		public override byte[] Rent(int minimumLength)
		{
			if (!rented && buffer.Length >= minimumLength)
			{
				rented = true;
				return
				buffer;
			}
			return
			fallback.Rent(minimumLength);
		}
		
		public override void Return(byte[] array, bool clearArray = false)
		{
			if (array != buffer)
			fallback.Return(array, clearArray);
		}
	}
	
	private sealed class SegmentCopier
	{
		public System.ArraySegment<byte> Segment;
		
		public SegmentCopier()
		{
		}
		
		internal void CopyInto(System.ArraySegment<byte> source)
		{
			if (source.Array != Segment.Array)
			{
				System.Buffer.BlockCopy(source.Array, source.Offset, Segment.Array, 0, source.Count);
			}
		}
	}
}

internal readonly struct RecordHeader
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint Magic;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly ushort Variant;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly ushort Flags;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint Count;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly System.Collections.Generic.IList<uint> Data;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint FirstValue;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint SecondValue;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly uint ThirdValue;
	
	private RecordHeader(uint magic, ushort variant, ushort flags, uint count, uint[] data, uint firstValue, uint secondValue, uint thirdValue)
	{
		Magic = magic;
		Variant = variant;
		Flags = flags;
		Count = count;
		Data = data;
		FirstValue = firstValue;
		SecondValue = secondValue;
		ThirdValue = thirdValue;
	}
	
	internal RecordHeader(uint[] data, uint firstValue, uint secondValue, uint thirdValue)
	:
	this(1953784678u, (ushort)(firstValue == 0 ? 1 : 2), (ushort)0, (uint)data.Length, data, firstValue, secondValue, thirdValue)
	{
	}
	
	internal static RecordHeader Read(uint magic, ushort variant, ushort flags, uint count, FieldReader reader)
	{
		int length = ErrorText.ToInt32Checked(count);
		uint[] offset = new uint[length];
		for (int index = 0;
			index < offset.Length; index++)
		{
			offset[index] = reader.ReadUInt32Value();
		}
		
		uint matrixA = 0, matrixB = 0, matrixOffsetX = 0;
		if (variant == 2)
		{
			matrixA = reader.ReadUInt32Unsigned();
			matrixB = reader.ReadUInt32Unsigned();
			matrixOffsetX = reader.ReadUInt32Unsigned();
		}
		
		return
		new RecordHeader(magic, variant, flags, count, offset, matrixA, matrixB, matrixOffsetX);
	}
	
	internal void Write(PackedWriter writer)
	{
		writer.WriteUInt32Signed(Magic);
		writer.WriteUInt16(Variant);
		writer.WriteUInt16(Flags);
		writer.WriteUInt32AsInt32(Count);
		
		for (int index = 0;
			index < Data.Count; index++)
		{
			uint item = Data[index];
			
			writer.WriteUInt32Bits(item);
		}
		
		if (Variant == 2)
		{
			writer.WriteUInt32AsInt32(FirstValue);
			writer.WriteUInt32AsInt32(SecondValue);
			writer.WriteUInt32AsInt32(ThirdValue);
		}
	}
	
	public override string ToString()
	{
		return
		Variant == 1
		
		? string.Format((System.IFormatProvider)null, ResourceStrings.ResolveString(1898185533), ErrorText.ToTag(Magic), Variant, Flags, Count)
		
		: string.Format((System.IFormatProvider)null, ResourceStrings.ResolveString(1898185347), ErrorText.ToTag(Magic), Variant, Flags, Count, ErrorText.ToTag(FirstValue), SecondValue, ThirdValue);
	}
}

internal static class StreamExtensions3
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	[System.ThreadStatic]
	private static BufferPool<byte> sharedPool;
	
	public static int ReadFully(this System.IO.Stream stream, byte[] buffer, int offset, int count, int minimum, bool throwOnEnd)
	{
		int read = 0;
		
		while (read < minimum)
		{
			int actualRead = stream.Read(buffer, offset + read, count - read);
			if (actualRead == 0)
			{
				return
				throwOnEnd ? throw new System.IO.EndOfStreamException() : read;
			}
			
			read += actualRead;
		}
		
		return
		read;
	}
	
	public static System.ArraySegment<byte> ReadAllToSegment(this System.IO.Stream stream, System.Buffers.ArrayPool<byte> pool, bool keepRented, int initialSize)
	{
		if (keepRented)
		{
			if (pool == null)
			throw new System.InvalidOperationException();
		}
		
		if (stream.CanSeek)
		{
			int len = System.Convert.ToInt32(stream.Length - stream.Position);
			byte[] data = keepRented ? pool.Rent(len) : new byte[len];
		
			int actualLen = stream.ReadFully(data, 0, len, len, true);
		
			return
			new System.ArraySegment<byte>(data, 0, actualLen);
		}
		
		if (pool == null)
		pool = System.Buffers.ArrayPool<byte>.Shared;
		
		int readSize = initialSize;
		int offset = 0;
		int 
		operations = readSize;
		
		byte[] dataOld = pool.Rent(readSize);
		
		int curRead;
		while ((curRead = stream.ReadFully(dataOld, offset, operations, operations, false)) == operations)
		{
			offset = readSize;
			readSize *= 2;
			byte[] dataNew = pool.Rent(readSize);
			System.Buffer.BlockCopy(dataOld, 0, dataNew, 0, offset);
			pool.Return(dataOld);
			dataOld = dataNew;
			operations = offset;
		}
		
		operations = offset + curRead;
		
		if (keepRented)
		{
			return
			new System.ArraySegment<byte>(dataOld, 0, operations);
		}
		else
		{
			byte[] data = new byte[readSize];
			System.Buffer.BlockCopy(dataOld, 0, data, 0, operations);
			pool.Return(dataOld);
			
			return
			new System.ArraySegment<byte>(data, 0, operations);
		}
	}
	
	public static byte[] ReadAllBytes(this System.IO.Stream stream)
	{
		if (stream is System.IO.MemoryStream ms)
		{
			return
			ms.ToArray();
		}
		
		if (stream.CanSeek)
		{
			byte[] data = new byte[stream.Length];
			
			if (stream.Position != 0)
			stream.Position = 0;
			
			StreamExtensions2.ReadBlock(stream, data);
			return
			data;
		}
		
		using (ms = new System.IO.MemoryStream())
		{
			FileLoader.CopyStream(stream, ms);
			return
			ms.ToArray();
		}
	}
	
	public static System.ArraySegment<byte> ToSegment(this System.IO.Stream stream)
	{
		if (stream is System.IO.MemoryStream ms)
		{
			return
			StreamExtensions.GetBufferSegment(ms);
		}
		
		if (stream is WrapperStream wrapper)
		{
			return
			wrapper.GetBaseStream().ToSegment();
		}
		
		return
		new System.ArraySegment<byte>(stream.ReadAllBytes());
	}
	
	public static byte[] ReadAllBytesAndClose(this System.IO.Stream stream)
	{
		using (stream)
		return
		stream.ReadAllBytes();
	}
	
	public static byte[] ToByteArrayFast(this System.IO.Stream stream)
	{
		if (stream is System.IO.MemoryStream ms)
		{
			try
			{
				byte[] buffer = ms.GetBuffer();
				return
				buffer.Length == ms.Length ? buffer : ms.ToArray();
			}
			catch (System.UnauthorizedAccessException)
			{
				return
				ms.ToArray();
			}
		}
		
		return
		stream.ReadAllBytes();
	}
	
	public static System.Text.RegularExpressions.Match FindMatchInStream(this System.IO.Stream stream, System.Text.RegularExpressions.Regex regex, int overlap, long maxLength, int chunkSize, out long position)
	{
		long startPos = stream.Position;
		
		char[] chars = new char[chunkSize];
		
		System.Text.RegularExpressions.Match match;
		if (regex.RightToLeft)
		{
			match = stream.FindBackward(regex, overlap, maxLength, chars, out long rtlOffset);
			
			position = match.Success ? startPos - rtlOffset : -1;
		}
		else
		{
			match = stream.FindForward(regex, overlap, maxLength, chars, out long offset);
			
			position = match.Success ? startPos + offset : -1;
		}
		
		return
		match;
	}
	
	private static System.Text.RegularExpressions.Match FindForward(this System.IO.Stream stream, System.Text.RegularExpressions.Regex regex, int overlap, long maxLength, char[] chars, out long offset)
	{
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Match.Empty;
		
		offset = 0;
		do
		{
			int index = 0;
			
			if (offset > 0)
			{
				index = overlap - 1;
				System.Buffer.BlockCopy(chars, (chars.Length - index) << 1, chars, 0, index << 1);
				offset -= index;
			}
			
			while (index < chars.Length)
			{
				int next = stream.ReadByte();
				
				if (next < 0)
				break;
				
				chars[index++] = (char)next;
			}
			
			match = regex.Match(new string(chars, 0, index));
			if (match.Success)
			{
				offset += match.Index;
				break;
			}
			else if (index < chars.Length)
			{
				break;
			}
			
			offset += chars.Length;
		}
		while (offset < maxLength);
		
		return
		match;
	}
	
	private static System.Text.RegularExpressions.Match FindBackward(this System.IO.Stream stream, System.Text.RegularExpressions.Regex regex, int overlap, long maxLength, char[] chars, out long offset)
	{
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Match.Empty;
		int end, readStart;
		long initialOffset = stream.Position - stream.Seek(-System.Math.Min(stream.Position, (long)chars.Length), System.IO.SeekOrigin.Current);
		
		offset = 0;
		do
		{
			int index = 0;
			
			if (offset > 0)
			{
				index = overlap - 1;
				int len = chars.Length - index;
				int doubleLen = len << 1;
				System.Buffer.BlockCopy(chars, 0, chars, doubleLen, index << 1);
				offset -= index;
				initialOffset = stream.Position - initialOffset - stream.Seek(-System.Math.Min(stream.Position, initialOffset + len), System.IO.SeekOrigin.Current);
			}
			
			end = chars.Length - index;
			
			readStart = end - (int)initialOffset;
			
			for (int i = readStart;
				i < end; i++)
			{
				int next = stream.ReadByte();
				chars[i] = (char)next;
			}
			
			match = regex.Match(new string(chars, readStart, chars.Length - readStart));
			
			if (match.Success)
			{
				offset += chars.Length - (readStart + match.Index);
				break;
			}
			else if (readStart > 0)
			{
				break;
			}
			
			offset += chars.Length;
		}
		while (offset < maxLength);
		
		return
		match;
	}
	
	internal static BufferPool<byte> GetSharedBuffer()
	{
		if (sharedPool == null)
		sharedPool = new BufferPool<byte>(81920);
		
		return
		sharedPool;
	}
	
	internal static int GetReadChunkSize(this System.IO.Stream stream)
	{
		int len = 81920;
		if (stream.CanSeek)
		{
			long length = stream.Length;
			long position = stream.Position;
			if (length <= position)
			{
				len = 1;
			}
			else
			{
				long remaining = length - position;
				if (remaining > 0)
				len = (int)System.Math.Min((long)len, remaining);
			}
		}
		
		return
		len;
	}
	
	public static bool CopyBytesTo(this System.IO.Stream source, System.IO.Stream destination, int count)
	{
		BufferPool<byte> bufferPool = GetSharedBuffer();
		byte[] buffer = bufferPool.Rent(System.Math.Min(count, source.GetReadChunkSize()));
		int n;
		while ((n = source.Read(buffer, 0, System.Math.Min(count, buffer.Length))) != 0 && count > 0)
		{
			destination.Write(buffer, 0, n);
			count -= n;
		}
		
		bufferPool.Return(buffer);
		
		return
		count > 0 && n == 0;
	}
	
	public static System.IO.MemoryStream AsMemoryStream(this System.IO.Stream stream, bool writable)
	{
		if (!(stream is System.IO.MemoryStream ms)
		|| ms.CanWrite != writable)
		return
		stream.ToMemoryStream(writable);
		
		return
		ms;
	}
	
	public static System.IO.MemoryStream ToMemoryStream(this System.IO.Stream stream, bool writable)
	{
		System.IO.MemoryStream ms = new System.IO.MemoryStream();
		stream.CopyTo(ms);
		ms.Position = 0;
		
		if (!writable)
		ms = new System.IO.MemoryStream(ms.ToArray(), writable);
		return
		ms;
	}
	
	public static System.IO.Stream MakeSeekable(this System.IO.Stream stream)
	{
		if (stream.CanSeek)
		return
		stream;
		
		if (stream.CanRead && !stream.CanWrite)
		return
		new LazyReadStream(stream);
		else if (!stream.CanRead && stream.CanWrite)
		return
		new SeekableBufferStream(stream);
		else if (stream.CanRead && stream.CanWrite)
		return
		new BufferedReadWriteStream(stream);
		throw new System.ObjectDisposedException(ResourceStrings.ResolveString(1898439893));
	}
	
	public static bool TryGetSegment(this System.IO.Stream stream, out System.ArraySegment<byte> segment)
	{
		if (stream is System.IO.MemoryStream ms)
		return
		ms.TryGetBuffer(out segment);
		
		segment = default(System.ArraySegment<byte>);
		return
		false;
	}
	
	public static System.IO.Stream ClearForWrite(this System.IO.Stream stream)
	{
		if (stream == null
		|| !stream.CanWrite
		)
		return
		new System.IO.MemoryStream();
		
		if (stream.CanSeek
		&& stream.Length != 0)
		{
			stream.Position = 0;
			stream.SetLength(0);
		}
		
		return
		stream;
	}
	
	public static StreamPositionRestorer SeekTemporarily(this System.IO.Stream stream, long position)
	{
		long oldPos = stream.Position;
		stream.Position = position;
		
		return
		new StreamPositionRestorer(stream, oldPos);
	}
	
	internal readonly struct StreamPositionRestorer : System.IDisposable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly System.IO.Stream stream;
		
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly long position;
		
		internal StreamPositionRestorer(System.IO.Stream stream, long position)
		{
			this.stream = stream;
			this.position = position;
		}
		
		public void Dispose()
		{
			stream.Position = position;
		}
	}
}

internal abstract partial class CompositeKey : Equatable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly KeyKind kind;
	
	protected CompositeKey(KeyKind type, params GradientStop[] items)
	{
		kind = type;
		this.items = items;
	}
	
	protected KeyKind GetKey()
	{
		return
		kind;
	}
	
	protected GradientStop[] GetItems()
	{
		return
		items;
	}
	
	public override bool Equals(Equatable obj)
	{
		if (obj is CompositeKey other
		&& this.GetKey() == other.GetKey())
		{
			GradientStop[] ownItems = this.GetItems();
			
			if (ownItems == null)
			return
			false;
			
			return
			System.MemoryExtensions.SequenceEqual<GradientStop>((System.ReadOnlySpan<GradientStop>)ownItems, (System.ReadOnlySpan<GradientStop>)other.GetItems());
		}
		
		return
		false;
	}
}

internal abstract class MappedCollectionBase : ForwardingFilter, IBitStreamReader, IFormatContainer, IDrawingMetrics
{
	protected internal EntryMap source;
	
	public abstract int MapPrimary(int row, int column);
	public abstract int MapSecondary(int row, int column);
	public abstract IBitStream Decode(int index, IBitStream stream);
	public abstract bool HasMore(int index, int position);
	public abstract int ReadValue(int index, int position, int length);
	public abstract int ReadCount(int index, int position, int length);
	
	public MappedCollectionBase(EntryMap design)
	: base(design)
	{
		source = design;
	}
	
	private static readonly string[][] labels = new string[][]
	{
		new string[]
		{
		ResourceStrings.ResolveString(1898355202), ResourceStrings.ResolveString(1898353132), ResourceStrings.ResolveString(1898354260), ResourceStrings.ResolveString(1898354433)
		},
		new string[]
		{
		ResourceStrings.ResolveString(1898355212), ResourceStrings.ResolveString(1898354485), ResourceStrings.ResolveString(1898354541), ResourceStrings.ResolveString(1898382185)
		},
		new string[]
		{
		ResourceStrings.ResolveString(1898355229), ResourceStrings.ResolveString(1898354485), ResourceStrings.ResolveString(1898353866), ResourceStrings.ResolveString(1898382185)
		},
		new string[]
		{
		ResourceStrings.ResolveString(1898374636), ResourceStrings.ResolveString(1898354485), ResourceStrings.ResolveString(1898354077), ResourceStrings.ResolveString(1898382185)
		},
		new string[]
		{
		ResourceStrings.ResolveString(1898374654), ResourceStrings.ResolveString(1898354485), ResourceStrings.ResolveString(1898351217), ResourceStrings.ResolveString(1898382185)
		},
		new string[]
		{
		ResourceStrings.ResolveString(1898374604), ResourceStrings.ResolveString(1898354485), ResourceStrings.ResolveString(1898351395), ResourceStrings.ResolveString(1898382185)
		},
		new string[]
		{
		ResourceStrings.ResolveString(1898374563), ResourceStrings.ResolveString(1898350601), ResourceStrings.ResolveString(1898350745), ResourceStrings.ResolveString(1898374515)
		},
		new string[]
		{
		ResourceStrings.ResolveString(1898374533), ResourceStrings.ResolveString(1898352468), ResourceStrings.ResolveString(1898352518), ResourceStrings.ResolveString(1898374515)
		},
		new string[]
		{
		ResourceStrings.ResolveString(1898355038), ResourceStrings.ResolveString(1898351997), ResourceStrings.ResolveString(1898352042), null
		}
	};
	
	public virtual int Width()
	{
		return
		source.Width();
	}
	
	public virtual int Height()
	{
		return
		source.Height();
	}
	
	public static string[][] GetLabels()
	{
		return
		labels;
	}
	
	public virtual bool HasEntry(int row, int column)
	{
		return
		source.HasEntry(row, column);
	}
	
	public virtual Slice GetEntry(int row, int column)
	{
		return
		source.GetEntry(row, column);
	}
	
	public static MappedCollectionBase Create(EntryMap start, Arguments encryptorStart, MetadataSource metadataStart, LookupTable signatureConfigurationStart, FeatureSettingsParser onAddObject, FeatureSettingsParser onSetRoot, FeatureSettingsParser onDisposeDocument, FeatureSettingsParser onRequestFontData, FeatureSettingsParser onSaveNonCompressed, FeatureSettingsParser onOpenAttachment, FeatureSettingsParser onRequestCompositeGlyphString)
	{
		encryptorStart.SetOption('C', Arguments.Flatten(labels));
		
		return
		new MappedCollection(
		start, metadataStart, signatureConfigurationStart, onAddObject, onSetRoot, onDisposeDocument, onRequestFontData, onSaveNonCompressed, onOpenAttachment, onRequestCompositeGlyphString);
	}
}
#pragma warning restore 1591
