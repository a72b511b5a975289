/*
 * A scan sampler that stores a range-checked bit count and reads source rows into Vector4 spans.
 * Rows and columns beyond the edges are reflected back inside, so edge pixels repeat. Rows lying
 * fully inside are converted in bulk. The histogram helpers add or remove one count per vector in
 * a caller-owned bin array. The nested RowCopyJob and TileBounds types only carry values for later
 * work.
 */
using System;
using System.Buffers;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class TileSampler<T> : ScanBase<T>
	where T : unmanaged, INumeric<T>
{
	public TileSampler(Orientation c, int width, bool d, int e, int bitCount, Provider<T> palette, RenderOptions f)
		: base(c, width, d, e, palette, f)
	{
		// bitCount is checked by BindingChecks against 2 and 100 before it is stored.
		BindingChecks.rch(bitCount, 2, Strings.jho(409033924));
		BindingChecks.rcf(bitCount, 100, Strings.jho(409033924));

		this.pju = bitCount;
	}

	private int GetBitCount()
	{
		return this.pju;
	}

	private void ReadRow(ConfigurationSet<T> c, Span<Vector4> d, int e, int n, int w, Orientation o)
	{
		// Rows outside the set are reflected: with height 10, row 10 reads 9 and row 11 reads 8,
		// and negative rows go through IndexMath.rbg.
		if (n < 0)
		{
			n = IndexMath.rbg(n);
		}
		else if (n >= c.agxr())
		{
			var i = n - c.agxr();
			n = c.agxr() - i - 1;
		}

		// A left overhang takes the per-pixel path, which also reflects any right overhang.
		if (e < 0)
		{
			d.Clear();

			for (int x = e, j = 0; x < e + w; x++, j++)
			{
				var m = x < 0 ? IndexMath.rbg(x) : x >= c.agxp() ? c.agxp() - (x - c.agxp()) - 1 : x;
				d[j] = c[m, n].__n35879dfefc1a365d902f3f81();
			}
		}
		else if (e + w > c.agxp())
		{
			// With only a right overhang, columns past the width mirror back the same way, so
			// width 8 maps column 9 to 6.
			d.Clear();

			for (int x = e, j = 0; x < e + w; x++, j++)
			{
				if (x >= c.agxp())
				{
					var i = x - c.agxp();
					d[j] = c[c.agxp() - i - 1, n].__n35879dfefc1a365d902f3f81();
				}
				else
				{
					d[j] = c[x, n].__n35879dfefc1a365d902f3f81();
				}
			}
		}
		else
		{
			// Rows fully inside are converted in one call on a slice of the backing chunk row.
			this.ConvertRow(c.akvp, d, e, n, w, o);
		}
	}

	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void ConvertRow(ChunkList<T> p, Span<Vector4> d, int e, int n, int w, Orientation o)
	{
		Kernels<T>.akyy.__n35879dfefc1a365d902f3f81(o, p.rls(n).Slice(e, w), d);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.AggressiveInlining)]
	private unsafe void AddToHistogram(ref Vector4 a, ref int d, int e, int n)
	{
		// Unsafe.Add does no bounds checks, so d must cover every bin index that aehj returns for
		// e.
		for (nint i = 0; i < n; i++)
		{
			var x = BinMath.aehj(ref global::System.Runtime.CompilerServices.Unsafe.Add(ref a, i), e);
			ref var l = ref global::System.Runtime.CompilerServices.Unsafe.Add(ref d, x);
			l++;
		}
	}

	[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void RemoveFromHistogram(ref Vector4 a, ref int d, int e, int n)
	{
		// Running this on the same vectors undoes AddToHistogram.
		for (int i = 0; i < n; i++)
		{
			var x = BinMath.aehj(ref global::System.Runtime.CompilerServices.Unsafe.Add(ref a, i), e);
			ref var l = ref global::System.Runtime.CompilerServices.Unsafe.Add(ref d, x);
			l--;
		}
	}

	private readonly partial struct RowCopyJob
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public RowCopyJob(Orientation ditheringApproach, TileSampler<T> source, ConfigurationSet<T> img, Surface destination, ChunkList<T> palette, TileBounds pal, int blockRow, int blockHeight, bool parallel)
		{
			this.pkk = ditheringApproach;
			this.pkl = source;
			this.pkm = img;

			this.pkn = destination;
			this.pko = palette;
			this.pkp = pal;

			this.pkq = blockRow;
			this.pkr = blockHeight;
			this.pks = parallel;
		}
	}

	private sealed partial class TileBounds
	{
		public TileBounds(int length, int maxLength, int midPoint, int stride, int dim)
		{
			this.pka = length;
			this.pkb = maxLength;
			this.pkd = midPoint;
			this.pke = stride;
			this.pkc = dim;
		}

		/// <summary>
		/// The accessors return the constructor arguments as follows: Left gives length, Top
		/// maxLength, Right dim, Bottom midPoint and Depth stride.
		/// </summary>
		public int Left()
		{
			return this.pka;
		}

		public int Top()
		{
			return this.pkb;
		}

		public int Right()
		{
			return this.pkc;
		}

		public int Bottom()
		{
			return this.pkd;
		}

		public int Depth()
		{
			return this.pke;
		}
	}
}
