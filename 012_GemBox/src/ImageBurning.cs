/*
 * Two pixel-row routines over generic arithmetic pixels. BlendedSpectralFilter fills a pooled
 * weight buffer and a pooled pixel buffer for one row segment, then has PixelSource.efp write the
 * result back into that same stored row. Rgba8Decoder turns packed 8-bit RGBA bytes into
 * transformed colour vectors and writes them into a rectangle of a PixelBuffer.
 */
using System;

#nullable enable

internal abstract partial class SpectralFilters : SpectralBase
{
	[System.Reflection.DefaultMember("Item")]
	internal abstract partial class BlendedSpectralFilter<T> : TileReaderBase<T>
		where T : unmanaged, IArithmetic<T>
	{
		protected BlendedSpectralFilter(AudioDevice audioDevice, FilterContext filterContext, BandSource<T> source, SpectralBand[] spectralBands, BandSettings settings) : base(audioDevice, filterContext, source)
		{
			bands = spectralBands;
			bandSettings = settings;
			mixParams = source.xdh();
			device = audioDevice.iko();
			workBuffer = new BufferPool<T>(device, mixParams, false);
		}

		public override void ProcessSamples(Span<float> squares, int c, int row)
		{
			Span<float> span = workBuffer.ryz().Slice(0, squares.Length);
			{
				Span<T> span3 = workBuffer.rza();
				Span<T> span4 = span3.Slice(0, squares.Length);
				float jol = GetFrameInfo().jol();
				int num;
				int num2;
				// When jol is below 1 each weight is scaled by it, for example 0.8 × 0.5 gives
				// 0.4. Otherwise the weights are copied unchanged, so they are never scaled up.
				if (jol < 1f)
				{
					for (num = 0; num < squares.Length; num++)
					{
						span[num] = squares[num] * jol;
						span4[num] = hbz(c + num, row);
					}
				}
				else
				{
					for (num2 = 0; num2 < squares.Length; num2++)
					{
						span[num2] = squares[num2];
						span4[num2] = hbz(c + num2, row);
					}
				}
				// The stored row slice is passed both as input and as output, so the blend
				// overwrites squares.Length pixels starting at column c.
				Span<T> span5 = Layout.BufferStore.irl(row).Slice(c, squares.Length);
				PixelSource.efp(GetContext(), span5, span5, span4, span);
			}
		}

		protected override void Dispose2(bool d)
		{
			// The flag turns repeat calls into no-ops. The pooled buffer is released only when d
			// is true.
			if (disposed)
			{
				return;
			}
			base.Dispose2(d);
			if (d)
			{
				workBuffer.Dispose();
			}
			disposed = true;
		}

		/// <summary>
		/// Returns the last band whose nfl() does not exceed value and the first band that does. If
		/// bands[0] already exceeds value, both results are bands[0]. If no band exceeds it, both
		/// are the last band.
		/// </summary>
		private (SpectralBand b1, SpectralBand b2) FindBands(float value)
		{
			SpectralBand lower = bands[0];
			SpectralBand band = default(SpectralBand);
			SpectralBand[] array = bands;
			foreach (SpectralBand band2 in array)
			{
				band = band2;
				if (band2.nfl() > value)
				{
					break;
				}
				lower = band;
			}
			return (b1: lower, b2: band);
		}
	}
}

internal sealed class Rgba8Decoder<T> : PixelDecoderBase<T> where T : unmanaged, IArithmetic<T>
{
	public Rgba8Decoder()
	{
	}

	public override void DecodeRows(ReadOnlySpan<byte> rgbaBytes, PixelBuffer<T> context, int x, int y, int width, int height)
	{
		T val = default(T);
		int num = 0;
		for (int i = y; i < y + height; i++)
		{
			Span<T> span = context.irl(i).Slice(x, width);
			for (int j = 0; j < span.Length; j++)
			{
				// Each byte is scaled by 1/255, so 255 becomes 1.0. The bytes are read
				// contiguously across rows, four per pixel, so the input must hold width × height
				// × 4 bytes.
				ColorRgba val2 = new ColorRgba((float)rgbaBytes[num] * 0.003921569f, (float)rgbaBytes[num + 1] * 0.003921569f, (float)rgbaBytes[num + 2] * 0.003921569f, (float)rgbaBytes[num + 3] * 0.003921569f);
				ColorVector w = ColorTransform.mzk(val2);
				val.__na7b1a2fb63669397db08b8e0(new System.Numerics.Vector4(w.hcy, w.hcz, w.hda, 1f));
				span[j] = val;
				num += 4;
			}
		}
	}
}
