/*
 * Pixel-processing pieces generic over an unmanaged pixel type. A ref struct pulls an 8 × 8 block
 * into scratch storage, converts it and hands it, with three state values, to one of two engines.
 * A filter table derives an odd tap count, offsets and weight rows from anti-alias parameters, and
 * its nested per-row jobs convert pixels to Vector4, apply a gamma power, clamping or weighted
 * sums, and hand results back. Each job reads its column window from a RangeHelper, where cdql()
 * is the start column and cdqp() the width.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[FeatureFlag("RefStructs")]
internal ref partial struct ScratchBuffer<T0> where T0 : unmanaged, IPixel<T0>
{
	public ScratchBuffer(BufferView<T0> engine)
	{
		StateA = default;
		StateB = default;
		StateC = default;
		// 64 entries hold exactly one block from GetBlockSize (8 × 8).
		Scratch = new T0[64].AsSpan();
		// MemoryMarshal.Cast reinterprets the bytes, so the Rgb count is the byte length divided
		// by the size of Rgb, with leftover bytes dropped.
		Tiles = MemoryMarshal.Cast<byte, Rgb>(new byte[192 + lq.oua()].AsSpan());
		Dimensions = new csn(engine.alhw(), engine.alhy());
		Kernel = hdv.bota(engine);
		// Engine is assigned only when lq.otz() is false, matching the branch in Process that
		// calls it; on the other path lq.oub does the work instead.
		if (!lq.otz())
		{
			Engine = eqg.axnt();
		}
		else
		{
			Engine = default;
		}
	}

	private static csn GetBlockSize() => new csn(8, 8);

	public void Process(int left, int top, ref ffk<T0> drawing)
	{
		// The block at (left, top) is read into Scratch using Dimensions, then converted through
		// Kernel into Tiles, so Tiles always reflects this call's block.
		czw<T0>.alwy(drawing, Scratch, new mx(left, top), GetBlockSize(), Dimensions);
		SingletonBase<T0>.dgih.__n8ef4b3835c042608956f5268(Kernel, Scratch, Tiles);
		// The states are passed by reference so the callee can update this instance's fields;
		// calling Process on a copy of the struct leaves the original's states untouched.
		ref ebu reference = ref StateA;
		ref ebu reference2 = ref StateB;
		ref ebu reference3 = ref StateC;
		if (lq.otz())
		{
			lq.oub(Tiles, ref reference, ref reference2, ref reference3);
		}
		else
		{
			Engine.axnx(Tiles, ref reference, ref reference2, ref reference3);
		}
	}
}

internal sealed partial class FilterPlanTable<T0> : gcp<T0> where T0 : unmanaged, IPixel<T0>
{
	public FilterPlanTable(RenderContext cmdList, bjm antiAliasParameters, TileSource<T0> doc, RangeHelper context) : base(cmdList, doc, context)
	{
		SampleCount = antiAliasParameters.abmo();
		// TapCount is always odd: 3 from abmm() gives 3 * 2 + 1 = 7 taps.
		TapCount = antiAliasParameters.abmm() * 2 + 1;
		var tuple = egx.auwa(antiAliasParameters.abmm(), TapCount, antiAliasParameters.abmn());
		Offsets = tuple.cdff;
		Weights = tuple.cdfg;
	}

	public IReadOnlyList<bs[]> GetWeightRows() => Weights;

	public IReadOnlyList<System.Numerics.Vector4> GetOffsets() => Offsets;

	private readonly partial struct GammaPremultiplyJob : fp
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public GammaPremultiplyJob(RangeHelper context, PixelBuffer<T0> imageResults, PixelBuffer<System.Numerics.Vector4> texelResults, RenderContext cmdList, float gamma)
		{
			Range = context;
			Source = imageResults;
			Output = texelResults;
			Target = cmdList;
			Gamma = gamma;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Execute(int configurationNumber)
		{
			int num;
			System.Numerics.Vector4 vector3;
			System.Numerics.Vector4 zero = System.Numerics.Vector4.Zero;
			System.Numerics.Vector4 right = new System.Numerics.Vector4(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			Span<T0> source = Source.awhr(configurationNumber).Slice(Range.cdql());
			Span<System.Numerics.Vector4> span2 = Output.awhr(configurationNumber).Slice(Range.cdql());
			ref System.Numerics.Vector4 reference = ref MemoryMarshal.GetReference(span2);
			for (num = 0; num < Range.cdqp(); num++)
			{
				ref System.Numerics.Vector4 reference2 = ref Unsafe.Add(ref reference, num);
				// Only X, Y and Z are raised to Gamma after the aet.uia step; W keeps its stored
				// value because vector3.W is never written back.
				vector3 = aet.uia(reference2, zero, right);
				reference2.X = MathF.Pow(vector3.X, Gamma);
				reference2.Y = MathF.Pow(vector3.Y, Gamma);
				reference2.Z = MathF.Pow(vector3.Z, Gamma);
			}
			SingletonBase<T0>.dgih.__n61a6ce57b38c00a36c3d1405(Target, span2.Slice(0, Range.cdqp()), source, cbn.Premultiply);
		}
	}

	private readonly partial struct WeightedAccumulateJob : bey<System.Numerics.Vector4>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public WeightedAccumulateJob(RangeHelper context, PixelBuffer<bbn> texelResults, PixelBuffer<T0> imageResults, hpn data, bs[] kernelWidthsArray, RenderContext cmdList)
		{
			Range = context;
			Counts = texelResults;
			Source = imageResults;
			Index = data;
			Kernel = kernelWidthsArray;
			Target = cmdList;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Apply(int configurationNumber, Span<System.Numerics.Vector4> buffer)
		{
			// num is the window's start column and num4 its width; num2 is the number of taps per
			// output entry.
			int num = Range.cdql();
			int num2;
			int num4;
			num4 = Range.cdqp();
			num2 = Kernel.Length;
			Span<bbn> span4 = Counts.awhr(configurationNumber);
			// The whole Counts row is cleared, not just the entries filled below.
			span4.Clear();
			Span<T0> source = Source.awhr(configurationNumber);
			Span<T0> span6 = source.Slice(num, num4);
			// Columns num to num + num4 - 1 are converted into buffer, so buffer index 0 stands
			// for column num.
			SingletonBase<T0>.dgih.caic(Target, span6, buffer);
			ref System.Numerics.Vector4 reference2 = ref MemoryMarshal.GetReference(buffer);
			ref bbn reference3 = ref MemoryMarshal.GetReference(span4);
			ref bbn reference4 = ref Unsafe.Add(ref reference3, buffer.Length);
			// Kernel[0] throws IndexOutOfRangeException for an empty kernel; after this no access
			// is bounds-checked.
			ref bs reference5 = ref Kernel[0];
			ref bs source2 = ref Unsafe.Add(ref reference5, num2);
			ref int source3 = ref MemoryMarshal.GetReference(Index.brsx());
			System.Numerics.Vector4 vector;
			// One Counts entry per buffer element; each entry pairs every kernel tap with the next
			// int in Index, which holds num2 column numbers per entry, back to back.
			for (; Unsafe.IsAddressLessThan(ref reference3, ref reference4); reference3 = ref Unsafe.Add(ref reference3, 1))
			{
				ref bs reference6 = ref reference5;
				ref int reference = ref source3;
				while (Unsafe.IsAddressLessThan(ref reference6, ref source2))
				{
					// Index holds absolute columns, so subtracting num gives a buffer offset: with
					// num = 10, index 12 reads buffer[2]; every index must lie within the window.
					vector = Unsafe.Add(ref reference2, reference - num);
					reference3.zms(reference6 * vector);
					reference6 = ref Unsafe.Add(ref reference6, 1);
					reference = ref Unsafe.Add(ref reference, 1);
				}
				// Moving by num2 reaches the next entry's group: with 3 taps, entry j reads Index
				// items 3j to 3j + 2.
				source3 = ref Unsafe.Add(ref source3, num2);
			}
		}
	}

	private readonly partial struct ClampPremultiplyJob : fp
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ClampPremultiplyJob(RangeHelper context, PixelBuffer<T0> imageResults, PixelBuffer<System.Numerics.Vector4> texelResults, RenderContext cmdList)
		{
			Range = context;
			Source = imageResults;
			Output = texelResults;
			Target = cmdList;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Execute(int configurationNumber)
		{
			Span<System.Numerics.Vector4> span = Output.awhr(configurationNumber).Slice(Range.cdql(), Range.cdqp());
			MemoryMarshal.GetReference(span);
			// The cast gives four floats per vector, W included, so 5 vectors become 20 floats for
			// aet.uie.
			aet.uie(MemoryMarshal.Cast<System.Numerics.Vector4, float>(span), 0f, float.PositiveInfinity);
			aet.uin(span);
			Span<T0> span2 = Source.awhr(configurationNumber).Slice(Range.cdql());
			SingletonBase<T0>.dgih.__n61a6ce57b38c00a36c3d1405(Target, span.Slice(0, Range.cdqp()), span2, cbn.Premultiply);
		}
	}

	private readonly partial struct GammaConvertJob : bey<System.Numerics.Vector4>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public GammaConvertJob(RangeHelper context, PixelBuffer<T0> imageResults, RenderContext cmdList, float gamma)
		{
			Range = context;
			Source = imageResults;
			Target = cmdList;
			Gamma = gamma;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Apply(int configurationNumber, Span<System.Numerics.Vector4> buffer)
		{
			Span<T0> source = Source.awhr(configurationNumber).Slice(Range.cdql());
			// Conversion covers buffer.Length pixels but the power loop covers cdqp(), so cdqp()
			// must not exceed buffer.Length; the loop writes through unchecked references.
			SingletonBase<T0>.dgih.__n110fc59fb48670a14dd493d1(Target, source.Slice(0, buffer.Length), buffer, cbn.Premultiply);
			ref System.Numerics.Vector4 reference = ref MemoryMarshal.GetReference(buffer);
			for (int num = 0; num < Range.cdqp(); num++)
			{
				ref System.Numerics.Vector4 reference2 = ref Unsafe.Add(ref reference, num);
				reference2.X = MathF.Pow(reference2.X, Gamma);
				reference2.Y = MathF.Pow(reference2.Y, Gamma);
				reference2.Z = MathF.Pow(reference2.Z, Gamma);
			}
			SingletonBase<T0>.dgih.caib(Target, buffer, source);
		}
	}

	private readonly partial struct ClampConvertJob : bey<System.Numerics.Vector4>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ClampConvertJob(RangeHelper context, PixelBuffer<T0> imageResults, RenderContext cmdList)
		{
			Range = context;
			Source = imageResults;
			Target = cmdList;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Apply(int configurationNumber, Span<System.Numerics.Vector4> buffer)
		{
			Span<T0> source = Source.awhr(configurationNumber).Slice(Range.cdql());
			SingletonBase<T0>.dgih.__n110fc59fb48670a14dd493d1(Target, source.Slice(0, buffer.Length), buffer, cbn.Premultiply);
			// Same round trip as GammaConvertJob, with aet.uim over the converted vectors instead
			// of the gamma power.
			aet.uim(buffer);
			SingletonBase<T0>.dgih.caib(Target, buffer, source);
		}
	}
}

internal sealed partial class Rgb24Decoder<T0> : PixelDecoder<T0> where T0 : unmanaged, IPixel<T0>
{
	public Rgb24Decoder(RenderContext cmdList)
	{
		Destination = cmdList;
	}

	public override void Decode(ReadOnlySpan<byte> byteSpan, PixelBuffer<T0> texture, int left, int top, int width, int height)
	{
		// num is the read position in byteSpan and carries across rows, so rows are read back to
		// back with no padding.
		int num = 0;
		for (int num2 = top; num2 < top + height; num2++)
		{
			Span<T0> span = texture.awhr(num2).Slice(left, width);
			// Three bytes per pixel: width 4 takes 12 bytes per row, so the second row starts at
			// offset 12; a byteSpan shorter than width * 3 * height makes Slice throw
			// ArgumentOutOfRangeException.
			int num3 = span.Length * 3;
			SingletonBase<T0>.dgih.caiu(Destination, byteSpan.Slice(num, num3), span, span.Length);
			num += num3;
		}
	}
}
