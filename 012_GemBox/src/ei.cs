/*
 * Holds several small internal types that do not call one another. IntegerNumber stores a ca
 * value, accepts only non-negative integer inputs and reports Short or Long width from its size.
 * CachedWindowBuilder keeps one mask per index n: Apply clears the mask, paints the seed value
 * into it from matching span descriptors (bitmap, rectangle or circle) and can then run a max
 * filter over a node tree; Matches builds a mask on first use and copies a window out of it. The
 * rest are a read-only stream base, an alpha-scaling pixel converter, a span slicer, a header
 * chunk that decodes a fixed 14-byte record, and plain value holders.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class IntegerNumber : ValueBase<ca>
{
	public IntegerNumber(ValueSeries<ca> icc)
      : base(icc)
	{
	}

	IntegerNumber(IntegerNumber v)
    : base(v)
  {
	}

	/// <summary>
	/// Returns cvd.Long only when the value is above ushort.MaxValue: 65535 gives Short and 65536
	/// gives Long.
	/// </summary>
	sealed public override cvd __n5c823e16faed35d9e056b4b6()
	{
		if (this.GetValue2() > (ca)ushort.MaxValue)
			return cvd.Long;
		return cvd.Short;
	}

	sealed protected override string FormatValue()
	{
		// Uses the invariant culture so the text does not change with the thread's culture.
		return this.GetValue2().fra(CultureInfo.InvariantCulture);
	}

	sealed public override bool TryAssign(object val)
	{
		// The base class is tried first; the integer cases below run only when it declines the
		// value.
		if (base.TryAssign(val))
			return true;
		if (val is int)
		{
			int i = (int)val;
			// A negative int is rejected and the stored value is left unchanged, so -1 returns
			// false and 5 is stored as 5.
			if (i >= 0)
			{
				this.SetValue((ca)(uint)i);
				return true;
			}
			else
				return false;
		}
		else if (val is uint)
		{
			// A uint is never negative, so it is stored with no check.
			uint u = (uint)val;
			this.SetValue((ca)u);
			return true;
		}
		else if (val is short)
		{
			short s = (short)val;
			// Same rule as for int: a negative short returns false and nothing is stored.
			if (s >= 0)
			{
				this.SetValue((ca)(uint)s);
				return true;
			}
			else
				return false;
		}
		else if (val is ushort)
		{
			ushort u = (ushort)val;
			this.SetValue((ca)u);
			return true;
		}
		else
			return false;
	}

	sealed public override CloneableValue Duplicate()
	{
		return new IntegerNumber(this);
	}
}

/// <summary>
/// Keeps one int mask per index n, sized to the node's width times height and reused between calls.
/// Apply fills a mask, and Matches copies windows out of it; Visited comes from the base class.
/// </summary>
internal sealed class CachedWindowBuilder : SpanRasterizerBase
{
	DelegatingSource source;
	/// <summary>
	/// masks[n] is grown only when it is too small and is otherwise cleared in place by Apply.
	/// </summary>
	int[][] masks;
	/// <summary>
	/// lowBuffer and highBuffer are scratch arrays for the two halves that Dilate produces, each
	/// sized to half the larger node dimension, rounded up.
	/// </summary>
	int[] lowBuffer;
	int[] highBuffer;
	/// <summary>
	/// A padded copy of one row or column for Dilate, with room for filter extents on both sides.
	/// </summary>
	int[] lineBuffer;
	bool hasData;
	/// <summary>
	/// Records whether the last Apply for index n painted anything; when it did not, Matches
	/// returns false.
	/// </summary>
	bool[] maskHasData;

	public CachedWindowBuilder(SpanDescriptor[] spans, int symNum, DelegatingSource rgn)
      : base(spans, symNum)
	{
		masks = new int[symNum][];
		maskHasData = new bool[symNum];
		source = rgn;
	}

	/// <summary>
	/// Copies the node window from mask n into idat, building the mask on first visit. Returns
	/// false and leaves idat untouched when mask n holds no data.
	/// </summary>
	sealed public override bool Matches(IntGrid pix, CurveNode cts, int sy, int n)
	{
		int h, j, k, y, w, i, wpl;
		int xorg = pix.jvc;
		int yorg = pix.jvd;
		w = pix.jve;
		h = pix.jvf;
		wpl = cts.Width;
		int maxh = cts.Height;
		int[] idat = (int[])pix.GetPayload();

		// The mask for n is built at most once, until Visited[n] is cleared.
		if(!Visited[n])
		{
			Apply(cts, sy, n);
			Visited[n] = true;
		}

		if(!maskHasData[n])
		{
			return false;
		}

		int[] fdat = masks[n];
		// Copying runs backwards from the window's bottom-right cell in a mask with row stride
		// wpl, and fw skips the cells outside the window. For wpl=8, xorg=2, yorg=1, w=3, h=2: k
		// starts at 20, cells 20..18 are copied, k drops to 17 and then by fw=5 to 12, and cells
		// 12..10 are copied.
		k = (yorg + h - 1) * wpl + xorg + w - 1;
		i = w * h - 1;
		int fw = wpl - w;
		for(y = h; y > 0; y--)
		{
			j = w;
			while(j > 0)
			{
				idat[i] = fdat[k];
				j--;
				k--;
				i--;
			}

			k -= fw;
		}

		return true;
	}

	sealed public override string ToString()
	{
		return StringResources.GetString(1104386966);
	}

	sealed public override void Apply(CurveNode cts, int seed, int n)
	{
		int k, m, p, h, w, j, i, markW;
		// Descriptors are walked from last to first, so where several descriptors for n overlap,
		// the one earlier in the array writes last and wins.
		SpanDescriptor[] f = Items;

		int xorg = cts.SubbandWidth;
		int yorg = cts.SubbandHeight;

		w = cts.Width;
		h = cts.Height;

		markW = (w > h) ? w : h;

		// create fdat
		if(masks[n] == null || masks[n].Length < w * h)
		{
			masks[n] = new int[w * h];
		}
		else
		{
			int[] ptmp = masks[n];
			for(p = w * h - 1; p >= 0; p--)
			{
				ptmp[p] = 0;
			}
		}

		int[] fdat = masks[n];

		// Sized to half the larger dimension, rounded up. For w=7 and h=4, markW=7 and each buffer
		// gets 4 entries.
		if(lowBuffer == null || lowBuffer.Length < (markW + 1) / 2)
		{
			lowBuffer = new int[(markW + 1) / 2];
		}

		if(highBuffer == null || highBuffer.Length < (markW + 1) / 2)
		{
			highBuffer = new int[(markW + 1) / 2];
		}

		// has data
		hasData = false;

		for(i = f.Length - 1; i >= 0; i--)
		{
			if(f[i].afax == n)
			{
				int seedVal = seed;
				if(f[i].afav)
				{
					// bitmap
					PgmReader segpix = f[i].afau;
					// The bitmap must have the same size as the source region, otherwise an
					// ArgumentException is thrown.
					if(source.__n92f8d4e515a0b62644737467() != segpix.__n92f8d4e515a0b62644737467()
						  || source.__n29b7049c72196e47b4e894bc()
						  != segpix.__n29b7049c72196e47b4e894bc())
					{
						throw new System.ArgumentException(StringResources.GetString(1104387000));
					}

					int x0 = source.__na3de2b18d95fe3dd8e232361(),
						 y0 = source.__nd0245a1693084dda2dd2e548();
					int x1 = x0 + source.__n92f8d4e515a0b62644737467() - 1,
						 y1 = y0 + source.__n29b7049c72196e47b4e894bc() - 1;
					// Skips descriptors whose box lies wholly outside the node window; the rest
					// are clipped to it.
					if(x0 > xorg + w || y0 > yorg + h || x1 < xorg || y1 < yorg)
					{
						// not intersect
					}
					else
					{
						x0 -= xorg;
						x1 -= xorg;
						y0 -= yorg;
						y1 -= yorg;
						int xstart = 0;
						int ystart = 0;
						// xstart and ystart count the bitmap columns and rows that lie before the
						// window, so bitmap reading starts there while mask writing starts at 0.
						if(x0 < 0)
						{
							xstart = -x0;
							x0 = 0;
						}

						if(y0 < 0)
						{
							ystart = -y0;
							y0 = 0;
						}

						// extx is the width of the overlap. For x0=2 and x1=10 after the shift,
						// with w=8, extx = 8 - 2 = 6.
						int extx = (x1 <= w - 1) ? x1 - x0 + 1 : w - x0;
						int exty = (y1 <= h - 1) ? y1 - y0 + 1 : h - y0;
						IntGrid segpix2 = new IntGrid();
						// Bitmap pixels equal to -PgmReader.ZeroOffset are background and leave
						// the mask cell unchanged.
						int grayVal = -PgmReader.ZeroOffset;
						int tmpi = 0;
						segpix2.jvc = xstart;
						segpix2.jve = extx;
						segpix2.jvf = 1;

						// p starts at the bottom-right cell of the overlap. Each pass fetches one
						// bitmap row through Transform (jvf=1) and fills it from right to left.
						p = ((y0 + exty - 1) * w + x0 + extx - 1);

						int ptmp1 = extx;
						int ptmp2 = w - ptmp1;
						for(int sy1 = exty; sy1 > 0; sy1--)
						{
							segpix2.jvd = ystart + sy1 - 1;
							segpix2 = (IntGrid)segpix.Transform(segpix2, 0);
							int[] tmpp = segpix2.GetData();
							m = ptmp1;
							while(m > 0)
							{
								if(tmpp[m - 1] != grayVal)
								{
									fdat[p] = seedVal;
									tmpi++;
								}

								m--;
								p--;
							}

							p -= ptmp2;
						}

						// A bitmap marks data only when at least one non-background pixel was
						// painted.
						if(tmpi != 0)
						{
							hasData = true;
						}
					}
				}
				else if(f[i].afaw)
				{
					// rect
					int x0 = f[i].afay;
					int y0 = f[i].afaz;
					int x1 = f[i].afba + x0 - 1;
					int y1 = f[i].afbb + y0 - 1;
					if(x0 > xorg + w || y0 > yorg + h || x1 < xorg || y1 < yorg)
					{
						// not intersect
					}
					else
					{
						// A rectangle that intersects the window always paints at least one cell,
						// so hasData is set at once.
						hasData = true;
						x0 -= xorg;
						x1 -= xorg;
						y0 -= yorg;
						y1 -= yorg;
						x0 = (x0 < 0) ? 0 : x0;
						y0 = (y0 < 0) ? 0 : y0;
						int extx = (x1 <= w - 1) ? x1 - x0 + 1 : w - x0;
						int exty = (y1 <= h - 1) ? y1 - y0 + 1 : h - y0;
						p = ((y0 + exty - 1) * w + x0 + extx - 1);
						int ptmp1 = extx;
						int ptmp2 = w - ptmp1;
						for(int sy1 = exty; sy1 > 0; sy1--)
						{
							m = ptmp1;
							while(m > 0)
							{
								fdat[p] = seedVal;
								m--;
								p--;
							}

							p -= ptmp2;
						}
					}
				}
				else
				{
					// circle
					int cx = f[i].afbc - xorg;
					// Tests every window cell against the centre, so no clipping is needed. The
					// test is strict: with cr=2, offset (1,1) is painted (2 < 4) but (2,0) is not
					// (4 < 4 fails).
					int cy = f[i].afbd - yorg;
					int cr = f[i].afbe;
					int cr2 = cr * cr;

					p = h * w - 1;
					j = h - 1;
					while(j >= 0)
					{
						k = w - 1;
						while(k >= 0)
						{
							if((k - cx) * (k - cx) + (j - cy) * (j - cy) < cr2)
							{
								fdat[p] = seedVal;
								hasData = true;
							}

							k--;
							p--;
						}

						j--;
					}
				}
			}
		}

		// Stored per index so Matches can return false at once for an empty mask.
		maskHasData[n] = hasData;

		// mark image region.
		if(cts.abne)
		{
			BoundsBase swm = cts.GetHighFilter();
			BoundsBase seswm = cts.GetLowFilter();
			// mall becomes the largest left+right or top+bottom extent of either filter, which
			// sets the padding room in lineBuffer.
			int mall = swm.__n0c6fa3977320e16ee4a35d02()
				  + swm.__n764d06ce826e4264f29ca009();
			int nall = swm.__n9829ff335f7348268ff119a2()
				  + swm.__n15be9a5657dd9e9f9ebd34a2();
			int m2all = seswm.__n0c6fa3977320e16ee4a35d02()
				  + seswm.__n764d06ce826e4264f29ca009();
			int n2all = seswm.__n9829ff335f7348268ff119a2()
				  + seswm.__n15be9a5657dd9e9f9ebd34a2();
			mall = (mall > nall) ? mall : nall;
			m2all = (m2all > n2all) ? m2all : n2all;
			mall = (mall > m2all) ? mall : m2all;

			lineBuffer = new int[markW + mall];

			//find region.
			if(hasData)
			Dilate(cts, w, h, n);
		}
	}

	/// <summary>
	/// Runs a max filter over the node's block of the mask: first each row, then each column. Every
	/// line is split into a low half at the front and a high half at the back, and each output
	/// takes the largest value in a window of the padded line, stepping two cells per output. It
	/// then recurses into four child nodes, each of which returns at once unless its abne is set.
	/// </summary>
	void Dilate(CurveNode node, int stride, int rows, int n)
	{
		int i, k, count, span, start, value, src, rowEnd, colEnd;
		int left, top, right, bottom, lowSpan, highSpan, pad, tail;
		int lowLast, highLast, parity;
		int xOff = node.abnn;
		int yOff = node.abno;
		int width = node.Width;
		int height = node.Height;
		int maxVal = 0;
		int[] mask = masks[n];
		int[] lowBuf = lowBuffer;
		int[] highBuf = highBuffer;
		int[] line = lineBuffer;
		if(!node.abne)
		{
			return;
		}

		BoundsBase low = node.GetLowFilter();
		left = low.__n0c6fa3977320e16ee4a35d02();
		top = low.__n9829ff335f7348268ff119a2();
		right = low.__n764d06ce826e4264f29ca009();
		bottom = low.__n15be9a5657dd9e9f9ebd34a2();
		lowSpan = left + right + 1;
		highSpan = top + bottom + 1;
		parity = node.SubbandWidth % 2;
		// The halves always add up to the length. An even width gives equal halves; for an odd
		// width, SubbandWidth parity picks which half gets the extra cell. Width 5 with even
		// parity gives lowLast=2 and highLast=1, so 3 + 2 cells.
		if(node.Width % 2 == 0)
		{
			lowLast = width / 2 - 1;
			highLast = lowLast;
		}
		else if(parity == 0)
		{
			lowLast = (width + 1) / 2 - 1;
			highLast = width / 2 - 1;
		}
		else
		{
			highLast = (width + 1) / 2 - 1;
			lowLast = width / 2 - 1;
		}

		pad = (left > top) ? left : top;
		tail = (right > bottom) ? right : bottom;

		// Zeroes the padding on both sides of the line, so window cells that fall outside the row
		// count as 0.
		for(i = pad - 1; i >= 0; i--)
		{
			line[i] = 0;
		}

		for(i = pad + width - 1 + tail; i >= width; i--)
		{
			line[i] = 0;
		}

		// horizontal pass, row by row
		rowEnd = (yOff + height) * stride + xOff + width - 1;
		for(count = height - 1; count >= 0; count--)
		{
			rowEnd -= stride;
			src = rowEnd;
			i = width - 1 + pad;
			for(k = width; k > 0; k--)
			{
				line[i] = mask[src];
				src--;
				i--;
			}

			// start is the rightmost window cell for the last low output, and each earlier output
			// moves two cells left. For pad=1, parity=0, lowLast=2, right=1: start = 1 + 0 + 4 + 1
			// = 6.
			start = pad + parity + 2 * lowLast + right;
			for(k = lowLast; k >= 0; k--)
			{
				i = start;
				for(span = lowSpan; span > 0; span--)
				{
					value = line[i];
					if(value > maxVal)
						maxVal = value;
					i--;
				}

				lowBuf[k] = maxVal;
				// Resetting to 0 makes every window maximum start from zero.
				maxVal = 0;
				start -= 2;
			}

			start = pad - parity + 2 * highLast + 1 + bottom;
			for(k = highLast; k >= 0; k--)
			{
				i = start;
				for(span = highSpan; span > 0; span--)
				{
					value = line[i];
					if(value > maxVal)
						maxVal = value;
					i--;
				}

				highBuf[k] = maxVal;
				maxVal = 0;
				start -= 2;
			}

			// Writes the high half to the right end of the row and the low half before it, filling
			// exactly width cells.
			src = rowEnd;
			for(k = highLast; k >= 0; k--)
			{
				mask[src] = highBuf[k];
				src--;
			}

			for(k = lowLast; k >= 0; k--)
			{
				mask[src] = lowBuf[k];
				src--;
			}
		}

		// The column pass uses the high filter's extents and SubbandHeight parity, with the same
		// split rules as the row pass.
		BoundsBase high = node.GetHighFilter();
		left = high.__n0c6fa3977320e16ee4a35d02();
		top = high.__n9829ff335f7348268ff119a2();
		right = high.__n764d06ce826e4264f29ca009();
		bottom = high.__n15be9a5657dd9e9f9ebd34a2();
		lowSpan = left + right + 1;
		highSpan = top + bottom + 1;
		parity = node.SubbandHeight % 2;
		if(node.Height % 2 == 0)
		{
			lowLast = height / 2 - 1;
			highLast = lowLast;
		}
		else if(parity == 0)
		{
			lowLast = (height + 1) / 2 - 1;
			highLast = height / 2 - 1;
		}
		else
		{
			highLast = (height + 1) / 2 - 1;
			lowLast = height / 2 - 1;
		}

		pad = (left > top) ? left : top;
		tail = (right > bottom) ? right : bottom;

		for(i = pad - 1; i >= 0; i--)
		{
			line[i] = 0;
		}

		for(i = pad + height - 1 + tail; i >= height; i--)
		{
			line[i] = 0;
		}

		// vertical pass, column by column
		colEnd = (yOff + height - 1) * stride + xOff + width;
		for(count = width - 1; count >= 0; count--)
		{
			colEnd--;
			src = colEnd;
			i = height - 1 + pad;
			for(k = height; k > 0; k--)
			{
				line[i] = mask[src];
				src -= stride;
				i--;
			}

			start = pad + parity + 2 * lowLast + right;
			for(k = lowLast; k >= 0; k--)
			{
				i = start;
				for(span = lowSpan; span > 0; span--)
				{
					value = line[i];
					if(value > maxVal)
						maxVal = value;
					i--;
				}

				lowBuf[k] = maxVal;
				maxVal = 0;
				start -= 2;
			}

			start = pad - parity + 2 * highLast + 1 + bottom;
			for(k = highLast; k >= 0; k--)
			{
				i = start;
				for(span = highSpan; span > 0; span--)
				{
					value = line[i];
					if(value > maxVal)
						maxVal = value;
					i--;
				}

				highBuf[k] = maxVal;
				maxVal = 0;
				start -= 2;
			}

			src = colEnd;
			for(k = highLast; k >= 0; k--)
			{
				mask[src] = highBuf[k];
				src -= stride;
			}

			for(k = lowLast; k >= 0; k--)
			{
				mask[src] = lowBuf[k];
				src -= stride;
			}
		}

		// recursively process the sub-nodes.
		if(node.abne)
		{
			Dilate(node.GetSouthEast(), stride, rows, n);
			Dilate(node.GetSouth(), stride, rows, n);
			Dilate(node.GetEast(), stride, rows, n);
			Dilate(node.GetPrevious(), stride, rows, n);
		}
	}
}

/// <summary>
/// Reports readable and not writable; Write, WriteByte and Flush all throw the exception built by
/// WrapperStream.amfy, and subclasses supply Read.
/// </summary>
abstract internal class ReadOnlyStreamBase : NonSeekableStream
{
	abstract public override int Read(byte[] buf, int off, int len);

	protected ReadOnlyStreamBase(Stream s, bool closeBase)
      : base(s, closeBase)
	{
	}

	sealed public override bool CanRead
	{
		get
		{
			return true;
		}
	}

	sealed public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	sealed public override void Write(byte[] buf, int off, int len)
	{
		throw WrapperStream.amfy();
	}

	sealed public override void WriteByte(byte val)
	{
		throw WrapperStream.amfy();
	}

	sealed public override void Flush()
	{
		throw WrapperStream.amfy();
	}
}

internal sealed class ColorMatrixSource : IOptions
{
	FrameHolder sourceData;
	float[,] weightGrid;

	public ColorMatrixSource()
      : base()
	{
	}

	public FrameHolder GetSourceData()
	{
		return this.sourceData;
	}

	public void SetSourceData(FrameHolder v)
	{
		this.sourceData = v;
	}

	public float[,] GetWeightGrid()
	{
		return this.weightGrid;
	}

	public void SetWeightGrid(float[,] v)
	{
		this.weightGrid = v;
	}
}

internal sealed class OpacityFilter : PixelConverter
{
	readonly double opacity;

	public OpacityFilter(double opacity)
	{
		this.opacity = opacity;
	}

	sealed public override PixelFormat2 OutputFormat()
	{
		return PixelFormat2.Bgra32;
	}

	sealed protected override int GetBitsPerPixel()
	{
		return 32;
	}

	sealed public override void Convert(byte[] px, int offset, int
		 width, int height)
	{
		// Moves to byte 3 of the first pixel, the alpha byte in Bgra32's B, G, R, A order. After
		// that only alpha is changed, stepping 4 bytes per pixel over width*height pixels with no
		// row padding.
		offset += 3;
		int i = 0, n = width * height;
		while(i < n)
		{
			ref byte g = ref px[offset];
			// Scales alpha and rounds half up: 200 * 0.5 + 0.5 = 100.5, which truncates to 100.
			// The result passes through ahc.mqu.mqy before the byte cast.
			g = (byte)ahc.mqu.mqy((int)(g * opacity + .5));
			++i;
			offset += 4;
		}
	}
}

internal sealed class NamedItem : SingletonSource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly string text;

	public NamedItem(string text)
	{
		this.text = text;
	}

	public string GetText()
	{
		return text;
	}

	sealed public override bool SupportsCopy()
	{
		return true;
	}

	/// <summary>
	/// Strings are immutable, so the copy can share the same text.
	/// </summary>
	sealed public override GraphNode Duplicate()
	{
		return new NamedItem(GetText());
	}
}

internal class Paint3
{
	int fieldIndex;
	int fieldCount;
	TextFont formatInfo;

	ElementGeometry fieldStyle;

	ElementSize dataSource;
	public Paint3()
	{
	}

	public int GetFieldIndex()
	{
		return this.fieldIndex;
	}

	public void SetFieldIndex(int v)
	{
		this.fieldIndex = v;
	}

	public int GetFieldCount()
	{
		return this.fieldCount;
	}

	public void SetFieldCount(int v)
	{
		this.fieldCount = v;
	}

	public TextFont GetFormatInfo()
	{
		return this.formatInfo;
	}

	public void SetFormatInfo(TextFont v)
	{
		this.formatInfo = v;
	}

	public ElementGeometry GetFieldStyle()
	{
		return this.fieldStyle;
	}

	public void SetFieldStyle(ElementGeometry v)
	{
		this.fieldStyle = v;
	}

	public ElementSize GetDataSource()
	{
		return this.dataSource;
	}

	public void SetDataSource(ElementSize v)
	{
		this.dataSource = v;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ReadOnlySpan<char> GetSegment(ReadOnlySpan<char> b)
	{
		// Field index and count must be non-negative with count above index, otherwise
		// ArgumentOutOfRangeException.
		ValidateRange(GetFieldIndex(), GetFieldCount());
		int count = 0, found = 0, k = 0, wordLength = 0;
		// found is set to the running length when item k reaches the field index. wordLength
		// follows the length added since then, and the loop stops once count items have been seen.
		// For items of length 2, 3 and 4 with index 1 and count 2, found=2 and wordLength=3. If
		// the items run out before the index, found stays 0.
		for(dsf enumerator = new dsf(b); enumerator.aiiw(); )
		{
			if(k == GetFieldIndex())
				found = count;
			for(dse b2 = new dse(enumerator.aiit()); b2.aiiq(); )
			{
				count += b2.aiin().jey();
				wordLength = count - found;
			}

			if(++k == GetFieldCount())
				break;
		}

		return b.Slice(found, wordLength);
	}

	public override string ToString()
	{
		return $"{StringResources.GetString(1104321503)}{GetFieldIndex()}{StringResources.GetString(1104321524)}{GetFieldCount()}{StringResources.GetString(1104321531)}{GetFieldStyle()}{StringResources.GetString(1104321299)}";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static void ValidateRange(int start, int end)
	{
		if(start < 0 || end < 0)
		{
			throw new ArgumentOutOfRangeException($"{StringResources.GetString(1104321307)}{start}{StringResources.GetString(1104321289)}{end}{StringResources.GetString(1104321339)}");
		}

		if(end <= start)
		{
			throw new ArgumentOutOfRangeException($"{StringResources.GetString(1104321357)}{end}{StringResources.GetString(1104321393)}{start}{StringResources.GetString(1104320668)}");
		}
	}
}

internal sealed class FormatBundle
{
	readonly MetadataEntry header;

	readonly dcq[] entries;

	public FormatBundle(MetadataEntry n, dcq[] a)
	{
		header = n;
		entries = a;
	}

	public MetadataEntry GetHeader()
	{
		return this.header;
	}

	/// <summary>
	/// Returns the stored array itself, so a caller's changes to its elements are seen here too.
	/// </summary>
	public dcq[] GetEntries()
	{
		return this.entries;
	}
}

internal sealed class HeaderChunk : ChunkHeader
{
	internal long CreationStamp;

	internal long UpdateStamp;

	internal int Version;

	internal short MajorVersion;

	internal short MinorVersion;

	internal bool IsLittleEndian;

	internal bool IsSigned;

	public HeaderChunk(ByteReader src, int count)
  : base(src, count)
	{
		// Decodes the header during construction, so the base constructor must already have set
		// ahip and ahis.
		ReadHeader();
	}

	static HeaderChunk()
	{
		// Runs once for the type and sets the inherited ahin used for this chunk kind.
		ahin = 69686472;
	}

	sealed public override string ToString()
	{
		StringBuilder str = new StringBuilder(StringResources.GetString(1104307120)).Append(ahim).Append(StringResources.GetString(1104307869));
		 str.Append(StringResources.GetString(1104307113)).Append(Convert.ToString(CreationStamp)).Append(StringResources.GetString(1104334798));
		
		 str.Append(StringResources.GetString(1104307166)).Append(Convert.ToString(UpdateStamp)).Append(ahim).Append(StringResources.GetString(1104307869));
		
		 str.Append(StringResources.GetString(1104307148)).Append(Convert.ToString(Version)).Append(StringResources.GetString(1104334798));
		
		 str.Append(StringResources.GetString(1104307185)).Append(Convert.ToString(MajorVersion)).Append(StringResources.GetString(1104334798));

		 str.Append(StringResources.GetString(1104307173)).Append(Convert.ToString(MinorVersion)).Append(ahim).Append(StringResources.GetString(1104307869));
		
		 str.Append(StringResources.GetString(1104307183)).Append(new StringBuilder(IsLittleEndian ? StringResources.GetString(1104306998) : StringResources.GetString(1104306944)).ToString());
		
		 str.Append(StringResources.GetString(1104307002)).Append(new StringBuilder(IsSigned ? StringResources.GetString(1104307023) : StringResources.GetString(1104307031)).ToString()).Append(StringResources.GetString(1104307071)).Append(']');
		
		return str.ToString();
	}

	internal void ReadHeader()
	{
		// Reads a fixed 14-byte record: two 32-bit stamps at 0 and 4, a 16-bit version at 8, then
		// major and minor version bytes, an endian flag and a sign flag.
		byte[] bt = new byte[14];
		ahip.__na20ec9a4afe89a2037fefe2e(ahis
		);
		ahip.ReadBytes(bt, 0, 14);
		CreationStamp = BoxBase.ReadInt32(bt, 0);
		UpdateStamp = BoxBase.ReadInt32(bt, 4);

		Version = BoxBase.ReadInt16(bt, 8);

		// Masking with 0xFF keeps major and minor in 0..255.
		MajorVersion = (short)((bt[10] & 0xFF));

		MinorVersion = (short)((bt[11] & 0xFF));

		// Byte 12 equal to zero means little-endian; any other value means not. IsSigned is true
		// only when byte 13 is exactly 1.
		IsLittleEndian = bt[12] == 0;

		IsSigned = bt[13] == 1;
	}
}
