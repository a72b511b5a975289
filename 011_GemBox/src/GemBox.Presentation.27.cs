/*
 * Reads binary data from a stream laid out as fixed-size sectors after a 512-byte header, converts
 * decoded tile samples into sign-magnitude fixed-point integers, exposes some shared pool and
 * configuration settings, and picks a pixel processor for a buffer layout. DataReader's sector
 * seeks need its source set, and its typed reads need its encoder set. Without them these methods
 * throw NotLoadedException, so both must be loaded before use. LogFixedPointTransform takes
 * samples from its base source and scales them by a factor built from per-tile specs and the
 * anchor's exponents. It rounds step sizes through a packed exponent/mantissa code before using
 * them.
 */
using System;
using System.Diagnostics;
using System.IO;

#pragma warning disable

internal sealed class DataReader : EncodedStreamBase
{
	/// <summary>
	/// Opens the file for reading and writing and marks the stream as owned by this reader. The
	/// stream-taking constructor leaves ownership with the caller.
	/// </summary>
	public DataReader(string a)
	{
		this.baseStream = new FileStream(a, FileMode.Open, FileAccess.ReadWrite);
		this.ownsStream = true;
	}

	public DataReader(Stream a)
	{
		this.baseStream = a;
	}

	internal Stream GetStream()
	{
		return this.baseStream;
	}

	/// <summary>
	/// The result is only the stream length, so two streams of equal length give the same value
	/// whatever their content.
	/// </summary>
	internal override ulong ComputeChecksum()
	{
		return (ulong)this.baseStream.Length;
	}

	/// <summary>
	/// Only forward moves are allowed, and a negative offset throws before the stream is touched.
	/// Returns the new absolute position.
	/// </summary>
	internal long SeekRelative(long a)
	{
		if (a < 0L)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060877188));
		}
		return this.baseStream.Seek(a, SeekOrigin.Current);
	}

	/// <summary>
	/// Sectors start after a 512-byte header. With a shift of 9, sector 0 lies at 512 and sector 3
	/// at 3*512+512 = 2048. Sector -1 stands for the header itself at offset 0, and anything below
	/// -1 throws.
	/// </summary>
	internal long SeekSector(long a)
	{
		if (this.source == null)
		{
			throw new NotLoadedException();
		}
		if (a < -1L)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060877193));
		}
		if (a == -1L)
		{
			return this.baseStream.Seek(0L, SeekOrigin.Begin);
		}
		return this.baseStream.Seek((a << this.source.GetSectorShift()) + 512L, SeekOrigin.Begin);
	}

	/// <summary>
	/// Uses the same mapping as SeekSector plus an offset inside the sector, which must lie in [0,
	/// sector size). With a shift of 12, sector 1 at offset 100 gives 4096+512+100 = 4708. Sector
	/// -1 takes the offset from the start of the stream.
	/// </summary>
	internal long SeekSectorOffset(long a, long b)
	{
		if (this.source == null)
		{
			throw new NotLoadedException();
		}
		if (b < 0L || b >= (long)((ulong)this.source.GetSectorSize()))
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060877238));
		}
		if (a == -1L)
		{
			return this.baseStream.Seek(b, SeekOrigin.Begin);
		}
		return this.baseStream.Seek((a << this.source.GetSectorShift()) + 512L + b, SeekOrigin.Begin);
	}

	/// <summary>
	/// ReadByte returns -1 at end of stream, and that case becomes an ArchiveException instead of a
	/// byte.
	/// </summary>
	internal byte ReadRequiredByte()
	{
		int num = this.baseStream.ReadByte();
		if (num < 0)
		{
			throw new ArchiveException();
		}
		return (byte)num;
	}

	internal void ReadExactly(byte[] a)
	{
		this.ReadExactly(a, 0, a.Length);
	}

	/// <summary>
	/// Throws whenever a single Read call returns fewer than c bytes.
	/// </summary>
	internal void ReadExactly(byte[] a, int b, int c)
	{
		if (this.baseStream.Read(a, b, c) != c)
		{
			throw new ArchiveException();
		}
	}

	/// <summary>
	/// Returns -1 at end of stream rather than throwing, unlike ReadRequiredByte.
	/// </summary>
	internal int TryReadByte()
	{
		return this.baseStream.ReadByte();
	}

	internal int Read(byte[] a, int b, int c)
	{
		return this.baseStream.Read(a, b, c);
	}

	/// <summary>
	/// Seeks to an absolute position and fills the whole buffer, leaving the stream position just
	/// after the bytes read.
	/// </summary>
	internal void ReadAt(byte[] a, long b)
	{
		if (b < 0L)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060877219));
		}
		this.baseStream.Seek(b, SeekOrigin.Begin);
		if (this.baseStream.Read(a, 0, a.Length) != a.Length)
		{
			throw new ArchiveException();
		}
	}

	/// <summary>
	/// The raw bytes are read in stream order, and the encoder decides how they form the number.
	/// </summary>
	internal ushort ReadUInt16()
	{
		if (this.encoder == null)
		{
			throw new NotLoadedException();
		}
		byte[] array = new byte[2];
		this.ReadExactly(array);
		return this.encoder.ToUInt16(array);
	}

	internal uint ReadUInt32()
	{
		if (this.encoder == null)
		{
			throw new NotLoadedException();
		}
		byte[] array = new byte[4];
		this.ReadExactly(array);
		return this.encoder.ToUInt32(array);
	}

	internal ulong ReadUInt64()
	{
		if (this.encoder == null)
		{
			throw new NotLoadedException();
		}
		byte[] array = new byte[8];
		this.ReadExactly(array);
		return this.encoder.ToUInt64(array);
	}

	/// <summary>
	/// Moves the stream position to a plus 2, so a following sequential read continues from there.
	/// </summary>
	internal ushort ReadUInt16At(long a)
	{
		if (this.encoder == null)
		{
			throw new NotLoadedException();
		}
		if (a < 0L)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060877232));
		}
		byte[] array = new byte[2];
		this.ReadAt(array, a);
		return this.encoder.ToUInt16(array);
	}

	internal uint ReadUInt32At(long a)
	{
		if (this.encoder == null)
		{
			throw new NotLoadedException();
		}
		if (a < 0L)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060876885));
		}
		byte[] array = new byte[4];
		this.ReadAt(array, a);
		return this.encoder.ToUInt32(array);
	}

	internal ulong ReadUInt64At(long a)
	{
		if (this.encoder == null)
		{
			throw new NotLoadedException();
		}
		if (a < 0L)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060876866));
		}
		byte[] array = new byte[8];
		this.ReadAt(array, a);
		return this.encoder.ToUInt64(array);
	}

	/// <summary>
	/// The length is a byte count, not a character count, and zero or negative lengths throw.
	/// </summary>
	internal string ReadString(int a)
	{
		if (this.encoder == null)
		{
			throw new NotLoadedException();
		}
		if (a < 1)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060876879));
		}
		byte[] array = new byte[a];
		this.ReadExactly(array);
		return this.encoder.DecodeString(array);
	}
}

/// <summary>
/// Static pass-throughs over the shared PoolLimiter instance and the runtime config store, so every
/// change affects all users of those objects.
/// </summary>
internal static class SettingsFacade
{
	public static int GetLimit()
	{
		return PoolLimiter.Instance.MaxCount;
	}

	public static void SetLimit(int a)
	{
		PoolLimiter.Instance.MaxCount = a;
	}

	public static bool IsEnabled()
	{
		return RuntimeConfig.ConfigStore.Enabled;
	}

	public static void SetEnabled(bool a)
	{
		RuntimeConfig.ConfigStore.Enabled = a;
	}

	/// <summary>
	/// Trims the pool with both flags false and leaves the limit itself unchanged.
	/// </summary>
	public static void Reset()
	{
		PoolLimiter.Instance.Trim(false, false);
	}

	/// <summary>
	/// The guard should be disposed, for example in a using block, because disposing it disposes
	/// the DispatcherScope begun here.
	/// </summary>
	public static SettingsFacade.ScopeGuard Enter()
	{
		return SettingsFacade.ScopeGuard.Create();
	}

	public readonly struct ScopeGuard : IDisposable
	{
		private ScopeGuard(DispatcherScope a)
		{
			this.scope = a;
		}

		internal static SettingsFacade.ScopeGuard Create()
		{
			return new SettingsFacade.ScopeGuard(DispatcherScope.Begin());
		}

		public bool IsActive()
		{
			return this.scope.OwnsDispatcher;
		}

		public bool IsHeld()
		{
			return this.scope.IsShutdown();
		}

		public void Dispose()
		{
			this.scope.Dispose();
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DispatcherScope scope;
	}
}

/// <summary>
/// Converts tile samples into sign-magnitude integers whose magnitude top bit sits at Order. Each
/// tile component follows one of three step rules: reversible, linear or the remaining one.
/// </summary>
internal sealed class LogFixedPointTransform : ProcessorBase2
{
	public LogFixedPointTransform(IIndexedTable2 a, LayoutState2 b) : base(a)
	{
		this.indexTable = b.Indices;
		this.specReader = b.Specs;
		this.combiner = b.Patterns;
	}

	public IndexTable GetTable()
	{
		return this.indexTable;
	}

	/// <summary>
	/// Returns the combiner spec for the tile and component, the same value that forms the base of
	/// Order in DecodeToBuffer.
	/// </summary>
	public override int Shift(int a, int b)
	{
		return (int)this.combiner.GetSpec(a, b);
	}

	public override bool IsReversible(int a, int b)
	{
		return this.indexTable.IsReversible(a, b);
	}

	public override bool IsLinear(int a, int b)
	{
		return this.indexTable.IsLinear(a, b);
	}

	public override LayoutMetrics Decode(int a, LayoutMetrics b)
	{
		return this.DecodeToBuffer(a, b);
	}

	/// <summary>
	/// Keeps the caller's int array when it is large enough. Otherwise it allocates a dense array
	/// of Width*Height and attaches it.
	/// </summary>
	public override LayoutMetrics DecodeToBuffer(int a, LayoutMetrics b)
	{
		float[] array2 = null;
		int num = (int)this.combiner.GetSpec(this.tileIndex, a);
		// When the source's data type is 3, samples are decoded as ints. Any other type goes
		// through the cached float buffer, which is reused between calls.
		bool flag = base.source.GetDataType(this.tileIndex, a) == 3;
		if (b == null)
		{
			b = new IntArrayValue();
		}
		FloatSampleBuffer floatBuffer = this.sampleBuffer;
		int[] array;
		if (flag)
		{
			b = base.source.Decode(a, b);
			if (b == null)
			{
				return null;
			}
			array = (int[])b.GetValue();
		}
		else
		{
			floatBuffer = (FloatSampleBuffer)base.source.DecodeToBuffer(a, floatBuffer);
			if (floatBuffer == null)
			{
				// On failure the cached float buffer drops its data, so stale samples do not stay
				// attached.
				this.sampleBuffer?.SetValue(null);
				return null;
			}
			this.sampleBuffer = floatBuffer;
			array2 = (float[])floatBuffer.GetValue();
			array = (int[])b.GetValue();
			if (array == null || array.Length < floatBuffer.Width * floatBuffer.Height)
			{
				array = new int[floatBuffer.Width * floatBuffer.Height];
				b.SetValue(array);
			}
			b.RowIndex = floatBuffer.RowIndex;
			b.ColumnIndex = floatBuffer.ColumnIndex;
			b.Anchor = floatBuffer.Anchor;
			b.OriginX = floatBuffer.OriginX;
			b.OriginY = floatBuffer.OriginY;
			b.Width = floatBuffer.Width;
			b.Height = floatBuffer.Height;
			b.Weight = floatBuffer.Weight;
			// The int output is dense, so its start offset is 0 and its row stride equals its
			// width, unlike the source float buffer.
			b.HeightScale = 0;
			b.WidthScale = b.Width;
		}
		int acez = b.Width;
		int acfa = b.Height;
		LayoutAnchor acey = b.Anchor;
		float num2;
		int i;
		if (this.IsReversible(this.tileIndex, a))
		{
			// Order = spec - 1 + ordinal + gain exponent. For example, spec 8, ordinal 1 and gain
			// 2 give Order 10, so values shift left by 21 and ConvertFactor is 2^21.
			b.Order = num - 1 + base.source.GetOrdinal(a) + acey.GainExponent;
			int num3 = 31 - b.Order;
			b.ConvertFactor = 1 << num3;
			for (int j = acez * acfa - 1; j >= 0; j--)
			{
				int num4 = array[j] << num3;
				// Negative values keep their magnitude and set the top bit, so -5 becomes
				// 0x80000005.
				array[j] = ((num4 >= 0) ? num4 : (int.MinValue | -num4));
			}
		}
		else
		{
			float num5 = (float)this.specReader.GetSpec(this.tileIndex, a);
			float num6;
			if (this.IsLinear(this.tileIndex, a))
			{
				b.Order = num - 1 + acey.Level - (int)Math.Floor(Math.Log((double)num5) / LogFixedPointTransform.Log2);
				num6 = num5 / (float)(1 << acey.Level);
			}
			else
			{
				b.Order = num - 1 - (int)Math.Floor(Math.Log((double)(num5 / (acey.arcLength * (float)(1 << acey.GainExponent)))) / LogFixedPointTransform.Log2);
				num6 = num5 / (acey.arcLength * (float)(1 << acey.GainExponent));
			}
			int num3 = 31 - b.Order;
			// Rounding the step through EncodeLogValue and DecodeLogValue keeps 11 mantissa bits,
			// so the step used here is one the packed code can express.
			num6 = LogFixedPointTransform.DecodeLogValue(LogFixedPointTransform.EncodeLogValue(num6));
			// Divides by the step times 2^(ordinal+gain). The next line rescales from the source's
			// fixed-point position to 31-Order fraction bits.
			float num7 = 1f / ((float)(1L << (base.source.GetOrdinal(a) + acey.GainExponent)) * num6);
			num7 *= (float)(1 << num3 - base.source.GetFixedPoint(a));
			b.ConvertFactor = num7;
			b.DecayRate = (float)(1L << (base.source.GetOrdinal(a) + acey.GainExponent)) * num6;
			if (flag)
			{
				for (int j = acez * acfa - 1; j >= 0; j--)
				{
					int num8 = (int)(array[j] * num7);
					array[j] = ((num8 >= 0) ? num8 : (int.MinValue | -num8));
				}
			}
			else
			{
				// Walks the strided float buffer backwards, row by row, into the dense output.
				// With width 3, height 2, stride 5 and offset 0, i starts at 7 and reads 7, 6, 5.
				// It then skips two padding slots to 2 and reads 2, 1, 0.
				int j = acez * acfa - 1;
				i = floatBuffer.HeightScale + (acfa - 1) * floatBuffer.WidthScale + acez - 1;
				int rowStart = acez * (acfa - 1);
				while (j >= 0)
				{
					while (j >= rowStart)
					{
						num2 = array2[i];
						int num9 = (int)(num2 * num7);
						array[j] = ((num9 >= 0) ? num9 : (int.MinValue | -num9));
						i--;
						j--;
					}
					i -= floatBuffer.WidthScale - acez;
					rowStart -= acez;
				}
			}
		}
		return b;
	}

	/// <summary>
	/// Stores a squared error weight on each leaf anchor, and a positive maxError makes the call
	/// return early. Internal nodes recurse into all four children and then get weight 1.
	/// </summary>
	protected internal override void ComputeWeight(LayoutAnchor a, int b)
	{
		if (a.maxError > 0f)
		{
			return;
		}
		if (!a.IsNode)
		{
			if (this.IsReversible(this.tileIndex, b))
			{
				a.maxError = (float)Math.Pow(2.0, (double)(-(double)(base.source.GetOrdinal(b) << 1))) * a.arcLength * a.arcLength;
				return;
			}
			float num = (float)this.specReader.GetSpec(this.tileIndex, b);
			if (this.IsLinear(this.tileIndex, b))
			{
				// Subtraction binds tighter than the shift, so the exponent is 2*(gain-level) and
				// the factor is 4^(gain-level).
				a.maxError = num * num * (float)Math.Pow(2.0, (double)(a.GainExponent - a.Level << 1)) * a.arcLength * a.arcLength;
				return;
			}
			a.maxError = num * num;
			return;
		}
		else
		{
			this.ComputeWeight((LayoutAnchor)a.GetNorthWest(), b);
			this.ComputeWeight((LayoutAnchor)a.GetNorthEast(), b);
			this.ComputeWeight((LayoutAnchor)a.GetSouthWest(), b);
			this.ComputeWeight((LayoutAnchor)a.GetSouthEast(), b);
			a.maxError = 1f;
			return;
		}
	}

	/// <summary>
	/// Packs a step as exponent&lt;&lt;11 | mantissa, where exponent = ceil(-log2 a) and the
	/// mantissa is the 11-bit fraction of a*2^exponent - 1. For 0.3, the exponent is 2 and 0.3*4 =
	/// 1.2, so 0.2*2048+0.5 truncates to 410, giving 4506. Exponents above 31 saturate to 31 with
	/// mantissa 0.
	/// </summary>
	public static int EncodeLogValue(float a)
	{
		int num = (int)Math.Ceiling(-Math.Log((double)a) / LogFixedPointTransform.Log2);
		if (num > LogFixedPointTransform.MaxExponent)
		{
			return LogFixedPointTransform.MaxExponent << 11;
		}
		return num << 11 | (int)((-a * (float)(-1 << num) - 1f) * 2048f + 0.5f);
	}

	/// <summary>
	/// Reverses EncodeLogValue, so 4506 decodes to (1 + 410/2048)/4 ≈ 0.30005. The numerator and
	/// denominator are both negative, so the quotient is positive, and with exponent 31 the
	/// denominator is int.MinValue.
	/// </summary>
	private static float DecodeLogValue(int a)
	{
		return (-1f - (float)(a & LogFixedPointTransform.MantissaMask) / 2048f) / (float)(-1 << (a >> 11 & LogFixedPointTransform.MaxExponent));
	}

	/// <summary>
	/// Returns the largest Order any leaf of the subband tree would get, using the same per-mode
	/// formula as DecodeToBuffer.
	/// </summary>
	public override int GetLevel(int a)
	{
		NodeInfo node = this.GetSubbandTree(this.tileIndex, a);
		if (this.IsReversible(this.tileIndex, a))
		{
			return this.MaxLevelReversible(node, a);
		}
		if (this.IsLinear(this.tileIndex, a))
		{
			return this.MaxLevelDerived(node, this.tileIndex, a);
		}
		return this.MaxLevelExpounded(node, this.tileIndex, a);
	}

	/// <summary>
	/// The recursion takes the maximum over the four children. The initial 0 is replaced by the
	/// north-west result, so a negative level can be returned.
	/// </summary>
	private int MaxLevelReversible(NodeInfo a, int b)
	{
		int num = 0;
		int num2 = (int)this.combiner.GetSpec(this.tileIndex, b);
		if (!a.IsNode)
		{
			return num2 - 1 + base.source.GetOrdinal(b) + a.GainExponent;
		}
		num = this.MaxLevelReversible(a.GetNorthWest(), b);
		int num3;
		if ((num3 = this.MaxLevelReversible(a.GetSouthWest(), b)) > num)
		{
			num = num3;
		}
		if ((num3 = this.MaxLevelReversible(a.GetNorthEast(), b)) > num)
		{
			num = num3;
		}
		if ((num3 = this.MaxLevelReversible(a.GetSouthEast(), b)) > num)
		{
			num = num3;
		}
		return num;
	}

	private int MaxLevelDerived(NodeInfo a, int b, int c)
	{
		int num = 0;
		int num2 = (int)this.combiner.GetSpec(b, c);
		if (!a.IsNode)
		{
			float num3 = (float)this.specReader.GetSpec(b, c);
			return num2 - 1 + a.Level - (int)Math.Floor(Math.Log((double)num3) / LogFixedPointTransform.Log2);
		}
		num = this.MaxLevelDerived(a.GetNorthWest(), b, c);
		int num4;
		if ((num4 = this.MaxLevelDerived(a.GetSouthWest(), b, c)) > num)
		{
			num = num4;
		}
		if ((num4 = this.MaxLevelDerived(a.GetNorthEast(), b, c)) > num)
		{
			num = num4;
		}
		if ((num4 = this.MaxLevelDerived(a.GetSouthEast(), b, c)) > num)
		{
			num = num4;
		}
		return num;
	}

	private int MaxLevelExpounded(NodeInfo a, int b, int c)
	{
		int num = 0;
		int num2 = (int)this.combiner.GetSpec(b, c);
		if (!a.IsNode)
		{
			float num3 = (float)this.specReader.GetSpec(b, c);
			// Matches the non-linear, non-reversible branch of DecodeToBuffer. The leaf is cast to
			// LayoutAnchor to read its arcLength.
			return num2 - 1 - (int)Math.Floor(Math.Log((double)(num3 / (((LayoutAnchor)a).arcLength * (float)(1 << a.GainExponent)))) / LogFixedPointTransform.Log2);
		}
		num = this.MaxLevelExpounded(a.GetNorthWest(), b, c);
		int num4;
		if ((num4 = this.MaxLevelExpounded(a.GetSouthWest(), b, c)) > num)
		{
			num = num4;
		}
		if ((num4 = this.MaxLevelExpounded(a.GetNorthEast(), b, c)) > num)
		{
			num = num4;
		}
		if ((num4 = this.MaxLevelExpounded(a.GetSouthEast(), b, c)) > num)
		{
			num = num4;
		}
		return num;
	}

	private IndexTable indexTable;

	private MatrixSpecReader specReader;

	private PatternCombiner combiner;

	private FloatSampleBuffer sampleBuffer;

	public static readonly int MantissaMask = 2047;

	public static readonly int MaxExponent = 31;

	/// <summary>
	/// Natural log of 2, used to turn Math.Log results into base-2 logarithms.
	/// </summary>
	private static double Log2 = Math.Log(2.0);
}

internal static class PixelProcessorFactory
{
	/// <summary>
	/// A null layout gives RgbProcessor. Layouts at most MonochromeSmaller, or more than one above
	/// RGB, give PaletteProcessor for PaletteColor and SpanStreamFilter otherwise. RGB and the
	/// value after it give MonoProcessor when g is 1, else SpanStreamFilter. Only PaletteProcessor
	/// receives the settings and g.
	/// </summary>
	public static PixelProcessor<TPixel> Create<TPixel>(BufferLayout? a, ImageSource2<TPixel> b, DefaultSettings c, MemoryPool d, RenderContext2 e, ColorOptions f, int g) where TPixel : unmanaged, IPixel<TPixel>
	{
		if (a != null)
		{
			BufferLayout valueOrDefault = a.GetValueOrDefault();
			if (valueOrDefault <= BufferLayout.MonochromeSmaller || valueOrDefault - BufferLayout.RGB > 1)
			{
				if (valueOrDefault == BufferLayout.PaletteColor)
				{
					return new PaletteProcessor<TPixel>(b, c, d, e, f, g);
				}
			}
			else if (g == 1)
			{
				return new MonoProcessor<TPixel>(b, d, e, f);
			}
			return new SpanStreamFilter<TPixel>(b, d, e, f);
		}
		return new RgbProcessor<TPixel>(b, d, e, f);
	}
}
