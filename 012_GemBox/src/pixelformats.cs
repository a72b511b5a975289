/*
 * Gathers several small pieces of an imaging and font pipeline. A stream decoder entry point hands
 * a context and itself to a shared reader. A size-bounded least-recently-used cache holds rendered
 * results and protects entries whose buffers callers still hold. Binary table readers follow
 * 16-bit offsets relative to a table start. Part of a pixel writer emits palettes and rows, last
 * row first, and there is an unsigned-rational metadata value plus effect factories that hand
 * their settings to per-pixel processors.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed class StreamDecoder : HandlerBase, IUnitValue, IContentSource
{
	public StreamDecoder()
	{
	}

	private bool enabled;

	[SpecialName]
	public bool GetEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	private SearchScope session;

	[SpecialName]
	public SearchScope GetSession()
	{
		return this.session;
	}

	public void SetSession(SearchScope value)
	{
		this.session = value;
	}

	/// <summary>
	/// Starts at the largest uint value until a caller sets it.
	/// </summary>
	private uint generation = 4294967295u;

	[SpecialName]
	public uint GetGeneration()
	{
		return this.generation;
	}

	[SpecialName]
	public void SetGeneration(uint value)
	{
		this.generation = value;
	}

	/// <summary>
	/// Rejects a null stream first, then bundles the context with this decoder into a DecoderState
	/// so the shared reader can see this instance's settings while it reads.
	/// </summary>
	public Extent Load(RenderContext context, Stream stream, CancellationToken cancellationToken)
	{
		Guard.NotNull<Stream>(stream, StringResources.GetString(1104342625));
		return ReadStreamExtensions.ReadFrom(new DecoderState(context, this), context, stream, cancellationToken);
	}
}

/// <summary>
/// Keeps three collections in step under one lock: the entries by key, a recency list with the most
/// recently used key first, and a key-to-node map so moves and removals need no list search;
/// retainCounts protects entries whose buffers are still held from eviction.
/// </summary>
internal sealed class LruCache : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object syncRoot = new object();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<LruCache.CacheKey, ImageOptions.CachedResult> entries;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LinkedList<LruCache.CacheKey> usageOrder;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<LruCache.CacheKey, LinkedListNode<LruCache.CacheKey>> nodes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<RowAccessor<float>, int> retainCounts;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int maxEntries;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long maxTotalBytes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long totalBytes;

	/// <summary>
	/// Default limits are 65536 entries and 134217728 bytes (128 MiB).
	/// </summary>
	public LruCache() : this(65536, 134217728L)
	{
	}

	public LruCache(int maxEntries, long maxTotalBytes = 134217728L)
	{
		this.maxEntries = maxEntries;
		this.maxTotalBytes = maxTotalBytes;
		entries = new Dictionary<LruCache.CacheKey, ImageOptions.CachedResult>();
		usageOrder = new LinkedList<LruCache.CacheKey>();
		nodes = new Dictionary<LruCache.CacheKey, LinkedListNode<LruCache.CacheKey>>();
		retainCounts = new Dictionary<RowAccessor<float>, int>();
	}

	/// <summary>
	/// Built on the first Instance() call with the default limits; Lazy's default mode makes that
	/// first creation thread-safe.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Lazy<LruCache> lazyInstance = new Lazy<LruCache>(() => new LruCache(65536, 134217728L));

	internal static LruCache Instance()
	{
		return lazyInstance.Value;
	}

	internal int GetMaxEntries()
	{
		return this.maxEntries;
	}

	internal long GetMaxTotalBytes()
	{
		return this.maxTotalBytes;
	}

	internal long GetTotalBytes()
	{
		lock (this.syncRoot)
		{
			return this.totalBytes;
		}
	}

	internal int GetEntryCount()
	{
		lock (this.syncRoot)
		{
			return this.entries.Count;
		}
	}

	/// <summary>
	/// On a hit the key moves to the front and each non-null buffer of the result gains one retain
	/// count, so the caller must Release each of those buffers later or Evict will keep skipping
	/// the entry.
	/// </summary>
	public bool TryGet(Matrix3x2 transform, bool flag, int index, EffectBase source, ShapeRenderContext options, LayoutOptions2 settings, out ImageOptions.CachedResult result)
	{
		lock (this.syncRoot)
		{
			LruCache.CacheKey key = new LruCache.CacheKey(transform, flag, index, source, options, settings);
			bool found;
			if (this.entries.TryGetValue(key, out result))
			{
				this.MoveToFront(key);
				this.RetainAll(result);
				found = true;
			}
			else
			{
				result = default(ImageOptions.CachedResult);
				found = false;
			}
			return found;
		}
	}

	/// <summary>
	/// Replacing a key changes totalBytes by the size difference (an old 400-byte result replaced
	/// by a 1000-byte one adds 600), disposes the old result only if none of its buffers is
	/// retained, and does not evict; only a brand-new key can trigger eviction.
	/// </summary>
	public void Add(Matrix3x2 transform, bool flag, int index, EffectBase source, ShapeRenderContext options, LayoutOptions2 settings, ImageOptions.CachedResult result)
	{
		lock (this.syncRoot)
		{
			LruCache.CacheKey key = new LruCache.CacheKey(transform, flag, index, source, options, settings);
			ImageOptions.CachedResult existing;
			if (this.entries.TryGetValue(key, out existing))
			{
				this.totalBytes += LruCache.GetSize(result) - LruCache.GetSize(existing);
				if (!this.IsRetained(existing))
				{
					existing.Dispose();
				}
				this.entries[key] = result;
				this.MoveToFront(key);
			}
			else
			{
				this.entries[key] = result;
				this.totalBytes += LruCache.GetSize(result);
				// The node is recorded so that MoveToFront and Evict can unlink it directly.
				this.nodes[key] = this.usageOrder.AddFirst(key);
				if (this.entries.Count > this.maxEntries || this.totalBytes > this.maxTotalBytes)
				{
					// The new key is passed in so eviction never removes the entry just added.
					this.Evict(key);
				}
			}
		}
	}

	public void Retain(RowAccessor<float> buffer)
	{
		if (buffer == null)
		{
			return;
		}
		lock (this.syncRoot)
		{
			this.IncrementRetain(buffer);
		}
	}

	private void IncrementRetain(RowAccessor<float> buffer)
	{
		// An absent buffer counts as 0, so the first retain stores 1.
		this.retainCounts[buffer] = CollectionExtensions.GetValueOrDefault(this.retainCounts, buffer) + 1;
	}

	private void RetainAll(ImageOptions.CachedResult result)
	{
		RowAccessor<float> first = result.First;
		if (first != null)
		{
			this.IncrementRetain(first);
		}
		RowAccessor<float> second = result.Second;
		if (second != null)
		{
			this.IncrementRetain(second);
		}
		RowAccessor<float> third = result.Third;
		if (third != null)
		{
			this.IncrementRetain(third);
		}
	}

	/// <summary>
	/// Removing the key at zero matters because IsRetained only checks presence; a buffer with no
	/// count is ignored.
	/// </summary>
	public void Release(RowAccessor<float> buffer)
	{
		if (buffer == null)
		{
			return;
		}
		lock (this.syncRoot)
		{
			int count;
			if (this.retainCounts.TryGetValue(buffer, out count))
			{
				count -= 1;
				if (count <= 0)
				{
					this.retainCounts.Remove(buffer);
				}
				else
				{
					this.retainCounts[buffer] = count;
				}
			}
		}
	}

	/// <summary>
	/// Keys with no recorded node are left where they are.
	/// </summary>
	private void MoveToFront(LruCache.CacheKey key)
	{
		LinkedListNode<LruCache.CacheKey> node;
		if (this.nodes.TryGetValue(key, out node))
		{
			this.usageOrder.Remove(node);
			this.usageOrder.AddFirst(node);
		}
	}

	/// <summary>
	/// Each pass walks from the least recently used end towards the front, skipping the kept key
	/// and any retained entry, and removes and disposes the first one left. It stops when both
	/// limits are met or no candidate exists, so the cache can stay over budget when the rest is
	/// retained or the new entry alone is larger than the byte limit.
	/// </summary>
	private void Evict(LruCache.CacheKey keep)
	{
		while (this.entries.Count > this.maxEntries || this.totalBytes > this.maxTotalBytes)
		{
			LinkedListNode<LruCache.CacheKey> victim = null;
			for (LinkedListNode<LruCache.CacheKey> node = this.usageOrder.Last; node != null; node = node.Previous)
			{
				LruCache.CacheKey candidate = node.Value;
				if (!candidate.Equals(keep))
				{
					ImageOptions.CachedResult candidateResult = this.entries[candidate];
					if (!this.IsRetained(candidateResult))
					{
						victim = node;
						break;
					}
				}
			}
			if (victim == null)
			{
				break;
			}
			LruCache.CacheKey victimKey = victim.Value;
			ImageOptions.CachedResult victimResult = this.entries[victimKey];
			this.usageOrder.Remove(victim);
			this.nodes.Remove(victimKey);
			this.entries.Remove(victimKey);
			this.totalBytes -= LruCache.GetSize(victimResult);
			victimResult.Dispose();
		}
	}

	private static long GetSize(ImageOptions.CachedResult result)
	{
		return LruCache.GetSize(result.First) + LruCache.GetSize(result.Second) + LruCache.GetSize(result.Third);
	}

	/// <summary>
	/// Counts four bytes per float; 100-element rows times 50 rows give 20000 bytes. Widening to
	/// long before multiplying keeps large buffers from overflowing int.
	/// </summary>
	private static long GetSize(RowAccessor<float> buffer)
	{
		if (buffer != null)
		{
			return (long)buffer.GetRowLength() * (long)buffer.GetRowCount() * 4L;
		}
		return 0L;
	}

	/// <summary>
	/// One retained buffer is enough to protect the whole result.
	/// </summary>
	private bool IsRetained(ImageOptions.CachedResult result)
	{
		return (result.First != null && this.retainCounts.ContainsKey(result.First)) || (result.Second != null && this.retainCounts.ContainsKey(result.Second)) || (result.Third != null && this.retainCounts.ContainsKey(result.Third));
	}

	/// <summary>
	/// Disposes every stored result whatever its retain counts, then resets all bookkeeping so the
	/// instance is empty.
	/// </summary>
	public void Dispose()
	{
		lock (this.syncRoot)
		{
			foreach (KeyValuePair<LruCache.CacheKey, ImageOptions.CachedResult> keyValuePair in this.entries)
			{
				keyValuePair.Value.Dispose();
			}
			this.entries.Clear();
			this.usageOrder.Clear();
			this.nodes.Clear();
			this.retainCounts.Clear();
			this.totalBytes = 0L;
		}
	}

	/// <summary>
	/// Two keys are equal only when all six parts match; source is compared null-safely. The hash
	/// starts at 527 (17 × 31) and folds in each part with the multiplier 31.
	/// </summary>
	private readonly struct CacheKey : IEquatable<LruCache.CacheKey>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Matrix3x2 transform;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool flag;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int index;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly EffectBase source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ShapeRenderContext options;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly LayoutOptions2 settings;

		public CacheKey(Matrix3x2 transform, bool flag, int index, EffectBase source, ShapeRenderContext options, LayoutOptions2 settings)
		{
			this.transform = transform;
			this.flag = flag;
			this.index = index;
			this.source = source;
			this.options = options;
			this.settings = settings;
		}

		public Matrix3x2 Transform()
		{
			return this.transform;
		}

		public bool Flag()
		{
			return this.flag;
		}

		public int Index()
		{
			return this.index;
		}

		public EffectBase Source()
		{
			return this.source;
		}

		public ShapeRenderContext Options()
		{
			return this.options;
		}

		public LayoutOptions2 Settings()
		{
			return this.settings;
		}

		public bool Equals(LruCache.CacheKey other)
		{
			return this.Transform().Equals(other.Transform()) && this.Flag() == other.Flag() && this.Index() == other.Index() && ((this.Source() == null) ? (other.Source() == null) : (other.Source() != null && this.Source().Equals(other.Source()))) && this.Options().Equals(other.Options()) && this.Settings().Equals(other.Settings());
		}

		public override bool Equals(object obj)
		{
			if (obj is LruCache.CacheKey)
			{
				LruCache.CacheKey other = (LruCache.CacheKey)obj;
				return this.Equals(other);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return (((((527 + this.Transform().GetHashCode()) * 31 + this.Flag().GetHashCode()) * 31 + this.Index()) * 31 + ((this.Source() == null) ? 0 : this.Source().GetHashCode())) * 31 + this.Options().GetHashCode()) * 31 + this.Settings().GetHashCode();
		}
	}
}

internal sealed class TreeNode2
{
	public TreeNode2()
	{
	}

	public int Depth;

	public TreeNode2 Parent;

	public Boundary Left;

	public Boundary Right;

	public Channel Region;

	public CostNodeBase Style;

	public Bounds2 Frame;

	public bool IsLeaf;

	public List<int> Children;

	public TreeNode2 Sibling;

	/// <summary>
	/// Each node gets its own ExecutionContext built with 0.
	/// </summary>
	public ExecutionContext Context = new ExecutionContext(0);
}

/// <summary>
/// Swapping the arguments gives descending Y: items at Y 5 and Y 2 sort with 5 first.
/// </summary>
internal struct DescendingYComparer : IComparer<SourceEntry2>
{
	public readonly int Compare(SourceEntry2 x, SourceEntry2 y)
	{
		return y.Item.Location.Y.CompareTo(x.Item.Location.Y);
	}
}

internal readonly struct ItemTable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ValueFormat[] items;

	/// <summary>
	/// Reads all offsets first, then jumps to baseOffset plus each non-zero offset to read a
	/// ValueFormat; a zero offset leaves that slot at its default. The stream position is then
	/// restored to just after the offset array, so the caller can keep reading in order.
	/// </summary>
	public ItemTable(BigEndianReader reader, ushort count, long baseOffset)
	{
		this.items = new ValueFormat[(int)count];
		ushort[] offsets = new ushort[(int)count];
		for (int i = 0; i < (int)count; i++)
		{
			offsets[i] = reader.ReadOffset16();
		}
		long position = reader.BaseStream().Position;
		for (int j = 0; j < (int)count; j++)
		{
			if (offsets[j] != 0)
			{
				this.Items()[j] = ValueFormat.Read(reader, baseOffset + (long)((ulong)offsets[j]));
			}
		}
		reader.BaseStream().Position = position;
	}

	/// <summary>
	/// Returns the stored array itself, so writes through it change this table.
	/// </summary>
	public ValueFormat[] Items()
	{
		return this.items;
	}
}

internal sealed partial class PngPixelWriter : ImageWriterBase
{
	private int rowPadding;
	private readonly MemoryAllocatorBase allocator;
	private RenderContext renderContext;
	private BitsPerPixel? bitsPerPixel;
	private readonly bool isIndexed;
	private readonly ParticleSettings settings;

	/// <summary>
	/// Falls back to default settings when the source supplies none.
	/// </summary>
	public PngPixelWriter(IPixelSource source, MemoryAllocatorBase allocator)
	{
		this.allocator = allocator;
		this.bitsPerPixel = source.PixelDepth();
		this.isIndexed = source.IsIndexed();
		this.settings = (source.GetSettings() ?? ColorProfileFactory.CreateDefaultSettings());
	}

	/// <summary>
	/// Depths of 1, 4 and 8 bits get the whole image, 16 to 32 bits get just the rows; a null depth
	/// or any other value writes nothing.
	/// </summary>
	private void WritePixels<TPixel>(Stream stream, CommandList<TPixel> image) where TPixel : unmanaged, IElement<TPixel>
	{
		RowAccessor<TPixel> rows = image.Rows;
		BitsPerPixel? depth = this.bitsPerPixel;
		if (depth != null)
		{
			switch (depth.GetValueOrDefault())
			{
				case BitsPerPixel.Pixel1:
					this.Write1Bit<TPixel>(stream, image);
					return;
				case BitsPerPixel.Pixel4:
					this.Write4Bit<TPixel>(stream, image);
					return;
				case BitsPerPixel.Pixel8:
					this.Write8Bit<TPixel>(stream, image);
					return;
				case BitsPerPixel.Pixel16:
					this.Write16Bit<TPixel>(stream, rows);
					return;
				case BitsPerPixel.Pixel24:
					this.Write24Bit<TPixel>(stream, rows);
					return;
				case BitsPerPixel.Pixel32:
					this.Write32Bit<TPixel>(stream, rows);
					return;
			}
		}
	}

	private IMemoryOwner<byte> AllocateRow(int width, int bytesPerPixel)
	{
		return RowBufferAllocator.Allocate(this.allocator, width, bytesPerPixel, this.rowPadding);
	}

	/// <summary>
	/// Fills 256 four-byte entries, three equal level bytes then a zero, so entry 10 at offset 40
	/// is 10, 10, 10, 0; palette needs at least 1024 bytes, and the whole span is written. Rows
	/// then go out from the last to the first, each followed by rowPadding zero bytes.
	/// </summary>
	private void WriteGrayscale8<TPixel>(Stream stream, CommandList<TPixel> image, Span<byte> palette) where TPixel : unmanaged, IElement<TPixel>
	{
		for (int i = 0; i <= 255; i++)
		{
			int offset = i * 4;
			byte level = (byte)i;
			palette[offset] = level;
			palette[offset + 1] = level;
			palette[offset + 2] = level;
			palette[offset + 3] = 0;
		}
		stream.Write(palette);
		RowAccessor<TPixel> rows = image.Rows;
		for (int y = image.GetHeight() - 1; y >= 0; y--)
		{
			ReadOnlySpan<byte> buffer = MemoryMarshal.AsBytes<TPixel>(rows.GetRow(y));
			stream.Write(buffer);
			for (int k = 0; k < this.rowPadding; k++)
			{
				stream.WriteByte(0);
			}
		}
	}

	/// <summary>
	/// Converts the row into the first row.Length × 4 bytes, then clears the top byte of every
	/// 32-bit word in the whole buffer with 0x00FFFFFF; on little-endian layout that is the fourth
	/// (alpha) byte of each Bgra32. The entire buffer is written, including bytes past the
	/// converted length.
	/// </summary>
	private void WriteRow32<TPixel>(Stream stream, ReadOnlySpan<TPixel> row, Span<byte> buffer) where TPixel : unmanaged, IElement<TPixel>
	{
		int length = row.Length * 4;
		RenderContext context = this.renderContext;
		IPixelTransformer<TPixel>.Instance.ToBgra32(context, row, MemoryMarshal.Cast<byte, Bgra32>(buffer.Slice(0, length)));
		Span<uint> span = MemoryMarshal.Cast<byte, uint>(buffer);
		for (int i = 0; i < span.Length; i++)
		{
			span[i] = (span[i] & 16777215u);
		}
		stream.Write(buffer);
	}

	/// <summary>
	/// Packs the low bit of each index from start up to end into one byte, first index in the top
	/// bit: indices 1, 0, 1 give 10100000 (0xA0), and unused low bits stay zero.
	/// </summary>
	private static void PackBits(Stream stream, int start, int end, ReadOnlySpan<byte> indices)
	{
		int shift = 7;
		byte packed = 0;
		for (int i = start; i < end; i++)
		{
			packed = (byte)(packed | ((indices[i] & 1) << shift));
			shift--;
		}
		stream.WriteByte(packed);
	}
}

internal sealed class DataTable
{
	private readonly SectionTable[] entries;

	/// <summary>
	/// Offsets count from the table start, and each one, zero included, produces a SectionTable
	/// read at offset plus that value. Unlike ItemTable, the stream position is left wherever the
	/// last read ends.
	/// </summary>
	public DataTable(BigEndianReader reader, long offset, ushort format)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		ushort count = reader.ReadUInt16();
		this.entries = new SectionTable[(int)count];
		ushort[] offsets = new ushort[(int)count];
		for (int i = 0; i < (int)count; i++)
		{
			offsets[i] = reader.ReadOffset16();
		}
		for (int j = 0; j < (int)count; j++)
		{
			this.Entries()[j] = new SectionTable(reader, format, offset + (long)((ulong)offsets[j]));
		}
	}

	public SectionTable[] Entries()
	{
		return this.entries;
	}
}

/// <summary>
/// Stores unsigned rationals as a Coefficient array and also accepts signed rationals when they
/// convert without loss.
/// </summary>
internal sealed class RationalValue : DataBuffer<Coefficient>
{
	public RationalValue(ValueSeries<Coefficient[]> series) : base(series)
	{
	}

	public RationalValue(ValueSource source) : base(source)
	{
	}

	private RationalValue(RationalValue other) : base((DataBuffer<Coefficient>)other)
	{
	}

	[SpecialName]
	public override ExifDataType GetDataType()
	{
		return ExifDataType.Rational;
	}

	/// <summary>
	/// A single SignedRational with a negative numerator or denominator still returns true but
	/// leaves the value unchanged; a non-negative one is stored as a one-element array.
	/// </summary>
	public override bool TryAccept(object value)
	{
		if (base.TryAccept(value))
		{
			return true;
		}
		SignedRational[] array = value as SignedRational[];
		if (array != null)
		{
			return this.TryAcceptArray(array);
		}
		if (value is SignedRational)
		{
			SignedRational rational = (SignedRational)value;
			if (rational.GetNumerator() >= 0 && rational.GetDenominator() >= 0)
			{
				this.SetValue(new Coefficient[]
				{
					new Coefficient((uint)rational.GetNumerator(), (uint)rational.GetDenominator())
				});
			}
			return true;
		}
		return false;
	}

	public override CloneableValue Clone()
	{
		return new RationalValue(this);
	}

	/// <summary>
	/// All or nothing: one negative part, as in {1/2, -1/3}, rejects the whole array and keeps the
	/// old value. An empty array passes the check and stores an empty array.
	/// </summary>
	private bool TryAcceptArray(SignedRational[] values)
	{
		if (Array.FindIndex<SignedRational>(values, new Predicate<SignedRational>((SignedRational o) => o.GetNumerator() < 0 || o.GetDenominator() < 0)) > -1)
		{
			return false;
		}
		Coefficient[] array = new Coefficient[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			SignedRational rational = values[i];
			array[i] = new Coefficient((uint)rational.GetNumerator(), (uint)rational.GetDenominator());
		}
		this.SetValue(array);
		return true;
	}
}

/// <summary>
/// Wraps the delegate in a RowProcessor struct so FilterProcessor2 can call it for each row of
/// Vector4 values with its cursor, applying the stored conversion modifiers.
/// </summary>
internal sealed class RowProcessorFactory : IEffect
{
	private readonly VectorBufferAction<Cursor> action;

	private readonly PixelConversionModifiers options;

	public RowProcessorFactory(VectorBufferAction<Cursor> action, PixelConversionModifiers options)
	{
		this.action = action;
		this.options = options;
	}

	public VectorBufferAction<Cursor> Pool
	{
		get
		{
			return this.action;
		}
	}

	public PixelConversionModifiers GetOptions()
	{
		return this.options;
	}

	public IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement) where TPixel : unmanaged, IElement<TPixel>
	{
		RowProcessorFactory.RowProcessor processor = new RowProcessorFactory.RowProcessor(this.Pool);
		return new FilterProcessor2<TPixel, RowProcessorFactory.RowProcessor>(processor, context, this.GetOptions(), buffer, placement);
	}

	internal readonly struct RowProcessor : IVectorFiller
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly VectorBufferAction<Cursor> action;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public RowProcessor(VectorBufferAction<Cursor> action)
		{
			this.action = action;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Fill(Span<Vector4> row, Cursor cursor)
		{
			this.action(row, cursor);
		}
	}
}

internal sealed class ProcessorFactory3 : IEffect
{
	private readonly Shape source;

	private readonly Color3 target;

	public ProcessorFactory3(Shape source, Color3 target)
	{
		this.target = target;
		this.source = source;
	}

	public Shape Source()
	{
		return this.source;
	}

	public Color3 Target()
	{
		return this.target;
	}

	/// <summary>
	/// Passes this factory itself to ShapeProcessor, which can read the shape and colour through
	/// Source() and Target().
	/// </summary>
	public IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement) where TPixel : unmanaged, IElement<TPixel>
	{
		return new ShapeProcessor<TPixel>(context, this, buffer, placement);
	}
}
