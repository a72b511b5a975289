/*
 * Implements the Paeth step of PNG row filtering in two directions. Decoding undoes it with an
 * SSE4.1 path or a scalar path. Encoding applies it while summing absolute residuals as a cost,
 * using AVX2, portable vector or scalar code, and every path shares one tie-breaking rule.
 * PngFilterEncoder applies None, Sub, Up, Average or Paeth to each buffered raw row, keeps the
 * prior raw row for prediction, and writes the type byte plus the filtered bytes to its stream.
 * Alongside sit a singleton PNG factory, a converter from L/A/B components to polar form, element
 * dispatch overloads, a big-endian table reader, an image base class and an encoder options
 * holder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using x86 = System.Runtime.Intrinsics.X86;

/// <summary>
/// Row spans passed here start with the filter-type byte at index 0, so pixel data begins at index
/// 1 and the previous row is indexed the same way.
/// </summary>
internal static class PngReconstruction
{
	/// <summary>
	/// Undoes Paeth filtering in place on current, using previous as the already reconstructed row
	/// above. The SIMD path is taken only for 4-byte pixels on SSE4.1 hardware; every other case
	/// uses the scalar loop.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void Reconstruct(Span<byte> current, Span<byte> previous, int bytesPerPixel)
	{
		if (x86.Sse41.IsSupported && bytesPerPixel == 4)
		{
			ReconstructPaeth4(current, previous);
		}
		else
		{
			ReconstructPaethScalar(current, previous, bytesPerPixel);
		}
	}

	/// <summary>
	/// Handles one 4-byte pixel per iteration, widening its bytes to 16-bit lanes so that the
	/// signed distances fit. Each reconstructed pixel is carried to the next iteration as the left
	/// neighbour, and the current above becomes the next iteration's upper-left.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void ReconstructPaeth4(Span<byte> current, Span<byte> previous)
	{
		ref byte currentRef = ref MemoryMarshal.GetReference(current);
		ref byte previousRef = ref MemoryMarshal.GetReference(previous);
		Vector128<byte> above;
		// Both vectors start at zero, so the first pixel sees a left and an upper-left of 0, the
		// same as the scalar first-pixel loop.
		Vector128<byte> left = (above = Vector128<byte>.Zero);
		int remaining = current.Length;
		// Starts at 1 to skip the filter-type byte; remaining counts from the full length
		// including that byte.
		nint offset = 1;
		while (remaining >= 4)
		{
			ref byte pixel = ref Unsafe.Add(ref currentRef, offset);
			Vector128<byte> aboveLeft = above;
			Vector128<byte> previousLeft = left;
			above = x86.Sse2.UnpackLow(Vector128.AsByte(x86.Sse2.ConvertScalarToVector128Int32(Unsafe.As<byte, int>(ref Unsafe.Add(ref previousRef, offset)))), Vector128<byte>.Zero);
			left = x86.Sse2.UnpackLow(Vector128.AsByte(x86.Sse2.ConvertScalarToVector128Int32(Unsafe.As<byte, int>(ref pixel))), Vector128<byte>.Zero);
			// With p = left + above - upperLeft, this lane holds p - left, which equals above -
			// upperLeft; the next line holds p - above, and their sum is p - upperLeft.
			Vector128<short> distanceLeft = x86.Sse2.Subtract(Vector128.AsInt16(above), Vector128.AsInt16(aboveLeft));
			Vector128<short> distanceAbove = x86.Sse2.Subtract(Vector128.AsInt16(previousLeft), Vector128.AsInt16(aboveLeft));
			Vector128<short> sum = x86.Sse2.Add(Vector128.AsInt16(distanceLeft), Vector128.AsInt16(distanceAbove));
			distanceLeft = Vector128.AsInt16(x86.Ssse3.Abs(Vector128.AsInt16(distanceLeft)));
			distanceAbove = Vector128.AsInt16(x86.Ssse3.Abs(Vector128.AsInt16(distanceAbove)));
			Vector128<short> minimum = x86.Sse2.Min(Vector128.AsInt16(x86.Ssse3.Abs(Vector128.AsInt16(sum))), x86.Sse2.Min(distanceLeft, distanceAbove));
			// Starts from upperLeft, switches to above where its distance is the minimum, then to
			// left where its distance is, giving ties the order left, above, upperLeft. The 16-bit
			// compare masks cover both bytes of each lane.
			Vector128<byte> predictor = x86.Sse41.BlendVariable(x86.Sse41.BlendVariable(aboveLeft, above, Vector128.AsByte(x86.Sse2.CompareEqual(minimum, distanceAbove))), previousLeft, Vector128.AsByte(x86.Sse2.CompareEqual(minimum, distanceLeft)));
			// The byte-wise add wraps each low byte modulo 256 while the zero high bytes stay
			// zero, so lanes remain valid widened values.
			left = x86.Sse2.Add(left, predictor);
			// The lanes hold only 0 to 255, so packing does not saturate and the low 32 bits are
			// the four reconstructed bytes.
			Unsafe.As<byte, int>(ref pixel) = x86.Sse2.ConvertToInt32(Vector128.AsInt32(x86.Sse2.PackUnsignedSaturate(Vector128.AsInt16(left), Vector128.AsInt16(left))));
			remaining -= 4;
			offset += 4;
		}
	}

	/// <summary>
	/// Worked example for bytesPerPixel 3: bytes 1 to 3 only add the byte above, and from index 4
	/// on, left and upperLeft are read 3 bytes back in the current and previous rows.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void ReconstructPaethScalar(Span<byte> current, Span<byte> previous, int bytesPerPixel)
	{
		int index;
		ref byte currentRef = ref MemoryMarshal.GetReference(current);
		ref byte previousRef = ref MemoryMarshal.GetReference(previous);
		int firstPixelEnd = bytesPerPixel + 1;
		// For the first pixel, left and upperLeft are taken as 0, so the Paeth predictor reduces
		// to the byte above.
		for (index = 1; index < firstPixelEnd; index++)
		{
			ref byte target = ref Unsafe.Add(ref currentRef, index);
			byte above = Unsafe.Add(ref previousRef, index);
			target = (byte)(target + above);
		}
		for (; index < current.Length; index++)
		{
			ref byte target = ref Unsafe.Add(ref currentRef, index);
			byte left = Unsafe.Add(ref currentRef, index - bytesPerPixel);
			byte above = Unsafe.Add(ref previousRef, index);
			byte aboveLeft = Unsafe.Add(ref previousRef, index - bytesPerPixel);
			target = (byte)(target + PaethPredictor(left, above, aboveLeft));
		}
	}

	/// <summary>
	/// Paeth-filters the raw row current against previous into result, shifted by one so that
	/// result[0] holds the filter-type byte. result needs current.Length + 1 bytes and previous
	/// needs at least current.Length. No bounds checks are made. cost is the sum of the residuals
	/// read as signed bytes, made absolute.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void EstimateFilterCost(ReadOnlySpan<byte> current, ReadOnlySpan<byte> previous, Span<byte> result, int bytesPerPixel, out int cost)
	{
		ref byte currentRef = ref MemoryMarshal.GetReference(current);
		ref byte previousRef = ref MemoryMarshal.GetReference(previous);
		ref byte resultRef = ref MemoryMarshal.GetReference(result);
		cost = 0;
		// Writes 4 as the type byte ahead of the filtered bytes.
		resultRef = 4;
		int index = 0;
		while (index < bytesPerPixel)
		{
			byte value = Unsafe.Add(ref currentRef, index);
			byte above = Unsafe.Add(ref previousRef, index);
			index++;
			ref byte target = ref Unsafe.Add(ref resultRef, index);
			// A zero left and upperLeft make the predictor return above. For example, value 10
			// with above 250 gives a residual byte of 16, which reads as +16 and so adds 16 to
			// cost.
			target = (byte)(value - PaethPredictor(0, above, 0));
			cost += MathUtils.Abs((sbyte)target);
		}
		// Each vector loop runs only while a whole vector fits. The bytes left after it are
		// finished by the scalar loop below, which resumes from index.
		if (x86.Avx2.IsSupported)
		{
			Vector256<byte> zero = Vector256<byte>.Zero;
			Vector256<int> sums = Vector256<int>.Zero;
			int leftIndex = index - bytesPerPixel;
			while (index + Vector256<byte>.Count <= current.Length)
			{
				Vector256<byte> values = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref currentRef, index));
				Vector256<byte> left = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref currentRef, leftIndex));
				Vector256<byte> above = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref previousRef, index));
				Vector256<byte> aboveLeft = Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref previousRef, leftIndex));
				Vector256<byte> filtered = x86.Avx2.Subtract(values, PaethPredictor(left, above, aboveLeft));
				// The store lands at index + 1 to keep the one-byte shift behind the type byte.
				Unsafe.As<byte, Vector256<byte>>(ref Unsafe.Add(ref resultRef, index + 1)) = filtered;
				index += Vector256<byte>.Count;
				// The absolute values of the signed residuals are summed against zero, which
				// yields one total per 8-byte group; these totals accumulate in sums until the
				// loop ends.
				sums = x86.Avx2.Add(sums, Vector256.AsInt32(x86.Avx2.SumAbsoluteDifferences(x86.Avx2.Abs(Vector256.AsSByte(filtered)), zero)));
				leftIndex += Vector256<byte>.Count;
			}
			cost += MathUtils.Sum(sums);
		}
		else if (Vector.IsHardwareAccelerated)
		{
			Vector<uint> sums = Vector<uint>.Zero;
			int leftIndex = index - bytesPerPixel;
			while (index + Vector<byte>.Count <= current.Length)
			{
				Vector<byte> values = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref currentRef, index));
				Vector<byte> left = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref currentRef, leftIndex));
				Vector<byte> above = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref previousRef, index));
				Vector<byte> aboveLeft = Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref previousRef, leftIndex));
				Vector<byte> filtered = values - PaethPredictor(left, above, aboveLeft);
				Unsafe.As<byte, Vector<byte>>(ref Unsafe.Add(ref resultRef, index + 1)) = filtered;
				index += Vector<byte>.Count;
				MathUtils.Accumulate(ref sums, Vector.AsVectorByte(Vector.Abs(Vector.AsVectorSByte(filtered))));
				leftIndex += Vector<byte>.Count;
			}
			for (int i = 0; i < Vector<uint>.Count; i++)
			{
				cost += (int)sums[i];
			}
		}
		// Continues from wherever the vector loop stopped, reading left and upperLeft
		// bytesPerPixel bytes back from the raw rows.
		int previousIndex = index - bytesPerPixel;
		while (index < current.Length)
		{
			byte value = Unsafe.Add(ref currentRef, index);
			byte left = Unsafe.Add(ref currentRef, previousIndex);
			byte above = Unsafe.Add(ref previousRef, index);
			byte aboveLeft = Unsafe.Add(ref previousRef, previousIndex);
			index++;
			ref byte target = ref Unsafe.Add(ref resultRef, index);
			target = (byte)(value - PaethPredictor(left, above, aboveLeft));
			cost += MathUtils.Abs((sbyte)target);
			previousIndex++;
		}
		// The reported cost is the residual total minus 4, the same value written as the type
		// byte.
		cost -= 4;
	}

	/// <summary>
	/// Picks whichever neighbour lies closest to left + above - upperLeft, preferring left, then
	/// above, on ties. Example: left 10, above 20, upperLeft 15 give an estimate of 15 and
	/// distances 5, 5 and 0, so upperLeft is returned.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static byte PaethPredictor(byte left, byte above, byte aboveLeft)
	{
		int estimate = left + above - aboveLeft;
		int distanceLeft = MathUtils.Abs(estimate - left);
		int distanceAbove = MathUtils.Abs(estimate - above);
		int distanceAboveLeft = MathUtils.Abs(estimate - aboveLeft);
		if (distanceLeft <= distanceAbove && distanceLeft <= distanceAboveLeft)
		{
			return left;
		}
		if (distanceAbove <= distanceAboveLeft)
		{
			return above;
		}
		return aboveLeft;
	}

	/// <summary>
	/// Works on unsigned bytes without widening. OR-ing the two saturating subtractions gives |a -
	/// b|, so distanceLeft holds |above - upperLeft| and distanceAbove holds |left - upperLeft|,
	/// matching the scalar distances to left and above.
	/// </summary>
	private static Vector256<byte> PaethPredictor(Vector256<byte> left, Vector256<byte> above, Vector256<byte> aboveLeft)
	{
		Vector256<byte> zero = Vector256<byte>.Zero;
		Vector256<byte> aboveOver = x86.Avx2.SubtractSaturate(above, aboveLeft);
		Vector256<byte> leftOver = x86.Avx2.SubtractSaturate(left, aboveLeft);
		Vector256<byte> distanceLeft = x86.Avx2.Or(x86.Avx2.SubtractSaturate(aboveLeft, above), aboveOver);
		Vector256<byte> distanceAbove = x86.Avx2.Or(x86.Avx2.SubtractSaturate(aboveLeft, left), leftOver);
		// When above and left lie on the same side of upperLeft, the real third distance is their
		// sum, which can exceed 255; the all-ones compare mask replaces it with 255. Otherwise it
		// is the absolute difference of the two. Taking the minimum with distanceAbove keeps only
		// the ordering that the selection needs.
		Vector256<byte> distanceAboveLeft = x86.Avx2.Min(x86.Avx2.Or(x86.Avx2.CompareEqual(x86.Avx2.CompareEqual(aboveOver, zero), x86.Avx2.CompareEqual(leftOver, zero)), x86.Avx2.Or(x86.Avx2.SubtractSaturate(distanceAbove, distanceLeft), x86.Avx2.SubtractSaturate(distanceLeft, distanceAbove))), distanceAbove);
		// Selects above where it is no farther than upperLeft, then left where it is no farther
		// than both, which keeps the scalar tie order.
		return x86.Avx2.BlendVariable(x86.Avx2.BlendVariable(aboveLeft, above, x86.Avx2.CompareEqual(distanceAboveLeft, distanceAbove)), left, x86.Avx2.CompareEqual(x86.Avx2.Min(distanceAboveLeft, distanceLeft), distanceLeft));
	}

	/// <summary>
	/// Widens each byte vector into low and high halves of 16-bit lanes, predicts each half, and
	/// narrows back. Every lane is a chosen neighbour between 0 and 255, so narrowing loses
	/// nothing.
	/// </summary>
	private static Vector<byte> PaethPredictor(Vector<byte> left, Vector<byte> above, Vector<byte> aboveLeft)
	{
		Vector.Widen(left, out var leftLow, out var leftHigh);
		Vector.Widen(above, out var aboveLow, out var aboveHigh);
		Vector.Widen(aboveLeft, out var aboveLeftLow, out var aboveLeftHigh);
		Vector<short> low = PaethPredictor(Vector.AsVectorInt16(leftLow), Vector.AsVectorInt16(aboveLow), Vector.AsVectorInt16(aboveLeftLow));
		Vector<short> high = PaethPredictor(Vector.AsVectorInt16(leftHigh), Vector.AsVectorInt16(aboveHigh), Vector.AsVectorInt16(aboveLeftHigh));
		return Vector.AsVectorByte(Vector.Narrow(low, high));
	}

	/// <summary>
	/// Lane-wise form of the scalar predictor, with the same tie order: left when it beats both
	/// others, otherwise above when it is no farther than upperLeft.
	/// </summary>
	private static Vector<short> PaethPredictor(Vector<short> left, Vector<short> above, Vector<short> aboveLeft)
	{
		Vector<short> estimate = left + above - aboveLeft;
		Vector<short> distanceLeft = Vector.Abs(estimate - left);
		Vector<short> distanceAbove = Vector.Abs(estimate - above);
		Vector<short> distanceAboveLeft = Vector.Abs(estimate - aboveLeft);
		Vector<short> condition = Vector.LessThanOrEqual(distanceLeft, distanceAbove);
		Vector<short> condition2 = Vector.LessThanOrEqual(distanceLeft, distanceAboveLeft);
		Vector<short> condition3 = Vector.LessThanOrEqual(distanceAbove, distanceAboveLeft);
		return Vector.ConditionalSelect(Vector.BitwiseAnd(condition, condition2), left, Vector.ConditionalSelect(condition3, above, aboveLeft));
	}
}
/// <summary>
/// Process-wide single instance created by the static constructor and returned by GetInstance. The
/// factory methods return a new object on each call.
/// </summary>
internal sealed class CodecFactory2 : ProviderBase2<TableRecord, RecordConverter>, ProviderBase<TableRecord>, FormatKey, ISnapshotable
{
	private static readonly CodecFactory2 instance;

	private CodecFactory2()
	{
	}

	static CodecFactory2()
	{
		instance = new CodecFactory2();
	}

	public static CodecFactory2 GetInstance()
	{
		return instance;
	}

	[SpecialName]
	public string GetDisplayName()
	{
		return StringResources.GetString(1104318754);
	}

	[SpecialName]
	public string GetDescription()
	{
		return StringResources.GetString(1104318712);
	}

	[SpecialName]
	public IEnumerable<string> GetFileExtensions()
	{
		return PngFormatNames.FileExtensions;
	}

	[SpecialName]
	public IEnumerable<string> GetMediaTypes()
	{
		return PngFormatNames.MediaTypes;
	}

	public TableRecord CreateInstance()
	{
		return new TableRecord();
	}

	public RecordConverter Convert()
	{
		return new RecordConverter();
	}
}
/// <summary>
/// Converts L, A and B components into lightness, chroma and hue in degrees, and passes alpha
/// through unchanged.
/// </summary>
internal sealed class PolarCoordinateConverter
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public PolarCoordinates ToPolar(in ColorPresets color)
	{
		float lightness = color.L;
		float greenRed = color.A;
		float blueYellow = color.B;
		float chroma = MathF.Sqrt(greenRed * greenRed + blueYellow * blueYellow);
		float hue = AngleConverter.RadiansToDegrees(MathF.Atan2(blueYellow, greenRed));
		// Moves hue into the range 0 to 360. For example, A = 0 and B = -1 give atan2 = -90
		// degrees; the remainder stays -90 and the loop adds 360 to reach 270.
		hue %= 360f;
		while (hue < 0f)
		{
			hue += 360f;
		}
		return new PolarCoordinates(lightness, chroma, hue, color.Alpha);
	}
}
/// <summary>
/// Each overload funnels into the anchor-and-measure form. A color is wrapped in an ExtentMeasure,
/// and a missing anchor is taken from MatrixExtensions.Capture of the element.
/// </summary>
internal static class PipelineExtensions2
{
	public static Element3 Apply(this Element3 element, Color3 color, Action<ArgumentSetBuilder> configure)
	{
		return Apply(element, (EquatableBase)new ExtentMeasure(color), configure);
	}

	public static Element3 Apply(this Element3 element, Anchor anchor, Color3 color, Action<ArgumentSetBuilder> configure)
	{
		return Apply(element, anchor, (EquatableBase)new ExtentMeasure(color), configure);
	}

	public static Element3 Apply(this Element3 element, EquatableBase measure, Action<ArgumentSetBuilder> configure)
	{
		return Apply(element, MatrixExtensions.Capture(element), measure, configure);
	}

	/// <summary>
	/// The builder is filled by configure and built before Dispatch runs. It is disposed when the
	/// method returns, after Dispatch.
	/// </summary>
	public static Element3 Apply(this Element3 element, Anchor anchor, EquatableBase measure, Action<ArgumentSetBuilder> configure)
	{
		using ArgumentSetBuilder builder = new ArgumentSetBuilder();
		configure(builder);
		return InvocationDispatch.Dispatch(element, anchor, measure, builder.Build(), null);
	}
}
internal sealed class ColorTable2
{
	private readonly uint id;

	private readonly ushort flags;

	private readonly ushort[] values = Array.Empty<ushort>();

	private ColorTable2(uint id, ushort flags, ushort[] values)
	{
		this.id = id;
		this.flags = flags;
		this.values = values;
	}

	public uint GetId()
	{
		return id;
	}

	public ushort GetFlags()
	{
		return flags;
	}

	public ushort[] GetValues()
	{
		return values;
	}

	/// <summary>
	/// Seeks to the absolute offset and skips a 32-bit value. It then reads big-endian flags, a
	/// 16-bit count and that many 16-bit values, leaving the reader just past the table.
	/// </summary>
	public static ColorTable2 Read(uint id, BigEndianReader reader, long offset)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		reader.ReadUInt32();
		ushort tableFlags = reader.ReadUInt16();
		ushort count = reader.ReadUInt16();
		ushort[] tableValues = reader.ReadUInt16Array(count);
		return new ColorTable2(id, tableFlags, tableValues);
	}
}
/// <summary>
/// Holds the render context, size and options of an image. Width and height are stored without
/// checks, and SetSize can change them later.
/// </summary>
internal abstract class ImageBase2 : IImageInfoProvider, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RenderContext context;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ImageOptions options;

	RenderContext IImageInfoProvider.GetInfo()
	{
		return context;
	}

	protected abstract void ReleaseResources(bool disposing);

	protected ImageBase2(RenderContext context, int width, int height, ImageOptions options)
	{
		Guard.NotNull(context, StringResources.GetString(1104336479));
		Guard.NotNull(options, StringResources.GetString(1104300861));
		this.context = context ?? RenderContext.GetDefault();
		SetWidth(width);
		SetHeight(height);
		this.options = options;
	}

	public int GetWidth()
	{
		return width;
	}

	private void SetWidth(int value)
	{
		width = value;
	}

	public int GetHeight()
	{
		return height;
	}

	private void SetHeight(int value)
	{
		height = value;
	}

	public ImageOptions GetOptions()
	{
		return options;
	}

	public Handle GetSize()
	{
		return new Handle(GetWidth(), GetHeight());
	}

	public Placement GetBounds()
	{
		return new Placement(0, 0, GetWidth(), GetHeight());
	}

	/// <summary>
	/// Releases through the derived class with disposing set to true, then suppresses finalization.
	/// </summary>
	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	internal void SetSize(Handle size)
	{
		SetWidth(size.GetWidth());
		SetHeight(size.GetHeight());
	}

	/// <summary>
	/// Requires at least width * height pixels and copies exactly that many into the new root
	/// frame. For example, a 3 by 2 image takes the first 6 of a 10-pixel span.
	/// </summary>
	internal static CommandList<TPixel> CreateImage<TPixel>(RenderContext context, ReadOnlySpan<TPixel> pixels, int width, int height) where TPixel : unmanaged, IElement<TPixel>
	{
		int pixelCount = width * height;
		Guard.AtLeast(pixels.Length, pixelCount, StringResources.GetString(1104336099));
		CommandList<TPixel> result = new CommandList<TPixel>(context, width, height);
		pixels = pixels.Slice(0, pixelCount);
		PixelCopy.Copy(pixels, result.RootFrame.PixelBuffer);
		return result;
	}
}
/// <summary>
/// The two 4-element cost arrays are created once and returned as they are, so callers that write
/// into them change this object's state.
/// </summary>
internal sealed class EncoderOptions2
{
	private int quality;

	private int strategy;

	private ShapingLevel palette;

	private bool useAlpha;

	private int gamma;

	private bool interlaced;

	private readonly int[] filterCosts;

	private readonly int[] previousCosts;

	public EncoderOptions2()
	{
		filterCosts = new int[4];
		previousCosts = new int[4];
	}

	public ShapingLevel GetPalette()
	{
		return palette;
	}

	public void SetPalette(ShapingLevel value)
	{
		palette = value;
	}

	public int GetQuality()
	{
		return quality;
	}

	public void SetQuality(int value)
	{
		// Quality is accepted only from 0 to 63 and strategy only from 0 to 7; values outside fail
		// the Guard before the field is set.
		Guard.InRange(value, 0, 63, StringResources.GetString(1104326797));
		quality = value;
	}

	public int GetStrategy()
	{
		return strategy;
	}

	public void SetStrategy(int value)
	{
		Guard.InRange(value, 0, 7, StringResources.GetString(1104326847));
		strategy = value;
	}

	public bool GetUseAlpha()
	{
		return useAlpha;
	}

	public void SetUseAlpha(bool value)
	{
		useAlpha = value;
	}

	public int GetGamma()
	{
		return gamma;
	}

	public void SetGamma(int value)
	{
		gamma = value;
	}

	public bool GetInterlaced()
	{
		return interlaced;
	}

	public void SetInterlaced(bool value)
	{
		interlaced = value;
	}

	public int[] GetFilterCosts()
	{
		return filterCosts;
	}

	public int[] GetPrevCosts()
	{
		return previousCosts;
	}
}
/// <summary>
/// Filters raw rows for output: currentRow is registered as the base buffer, and once it is filled
/// EncodeRow writes the filtered row.
/// </summary>
internal sealed class PngFilterEncoder : RowBufferStream
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int bytesPerPixel;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] filteredRow;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorType2 filterType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] currentRow;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] previousRow;

	public PngFilterEncoder(ColorType2 filterType, int channels, int bitDepth, int width, Stream stream, bool leaveOpen = false)
		: base(stream, leaveOpen)
	{
		this.filterType = filterType;
		// bytesPerPixel rounds bits per pixel up to whole bytes, with a minimum of 1. For example,
		// 1 channel at 1 bit gives 1 byte, and 3 channels at 16 bits give 6 bytes.
		bytesPerPixel = (channels * bitDepth + 7) / 8;
		// Rows are rounded up to whole bytes: 1 channel, 1 bit and width 10 give 10 bits, so 2
		// bytes.
		int rowLength = (channels * bitDepth * width + 7) / 8;
		filteredRow = new byte[1 + rowLength];
		currentRow = new byte[rowLength];
		previousRow = new byte[rowLength];
		SetBuffer(new ArraySegment<byte>(currentRow));
	}

	/// <summary>
	/// data holds height rows of 1 + rowLength bytes, each starting with its filter-type byte. The
	/// MemoryStream covers the same bytes, so each filtered row is written back over the region its
	/// source row took.
	/// </summary>
	public static void EncodeRows(byte[] data, int offset, int width, int height, int channels, int bitDepth)
	{
		int rowLength = (channels * bitDepth * width + 7) / 8;
		int stride = 1 + rowLength;
		using PngFilterEncoder encoder = new PngFilterEncoder(ColorType2.Adaptive, channels, bitDepth, width, new MemoryStream(data, offset, stride * height));
		for (int i = 0; i < height; i++)
		{
			// Each row's own leading byte selects its filter before its raw bytes are written.
			encoder.filterType = (ColorType2)data[offset];
			offset++;
			encoder.Write(data, offset, rowLength);
			offset += rowLength;
		}
	}

	/// <summary>
	/// Performs the same steps as EncodeRows over the same layout.
	/// </summary>
	public static void EncodeRowsBuffered(byte[] data, int offset, int width, int height, int channels, int bitDepth)
	{
		int rowLength = (channels * bitDepth * width + 7) / 8;
		int stride = 1 + rowLength;
		using PngFilterEncoder encoder = new PngFilterEncoder(ColorType2.Adaptive, channels, bitDepth, width, new MemoryStream(data, offset, stride * height));
		for (int i = 0; i < height; i++)
		{
			encoder.filterType = (ColorType2)data[offset];
			offset++;
			encoder.Write(data, offset, rowLength);
			offset += rowLength;
		}
	}

	/// <summary>
	/// Writes the type byte and the filtered bytes, then swaps the rows so that this raw row
	/// becomes the row above for the next call. On the first row, previousRow is still all zeros.
	/// </summary>
	protected override void EncodeRow()
	{
		filteredRow[0] = (byte)filterType;
		switch (filterType)
		{
		case ColorType2.None:
		{
			for (int i = 0; i < currentRow.Length; i++)
			{
				filteredRow[i + 1] = currentRow[i];
			}
			break;
		}
		case ColorType2.Sub:
		{
			for (int k = 0; k < bytesPerPixel; k++)
			{
				filteredRow[k + 1] = currentRow[k];
			}
			for (int j = bytesPerPixel; j < currentRow.Length; j++)
			{
				// Subtraction wraps modulo 256; for example, 10 - 250 becomes 16.
				filteredRow[j + 1] = (byte)(currentRow[j] - currentRow[j - bytesPerPixel]);
			}
			break;
		}
		case ColorType2.Up:
		{
			for (int i = 0; i < currentRow.Length; i++)
			{
				filteredRow[i + 1] = (byte)(currentRow[i] - previousRow[i]);
			}
			break;
		}
		case ColorType2.Average:
		{
			for (int k = 0; k < bytesPerPixel; k++)
			{
				// The shift binds after the addition, so the average of left and above is taken in
				// int without overflow. For example, 200 and 100 average to 150. For the first
				// pixel, left counts as 0.
				filteredRow[k + 1] = (byte)(currentRow[k] - (previousRow[k] >> 1));
			}
			for (int j = bytesPerPixel; j < currentRow.Length; j++)
			{
				filteredRow[j + 1] = (byte)(currentRow[j] - (currentRow[j - bytesPerPixel] + previousRow[j] >> 1));
			}
			break;
		}
		// Any value other than None, Sub, Up or Average falls here, and the type byte is rewritten
		// to Paeth so that it matches the filtered data.
		case ColorType2.Paeth:
		default:
		{
			filteredRow[0] = (byte)ColorType2.Paeth;
			for (int k = 0; k < bytesPerPixel; k++)
			{
				// With no left pixel, the prediction is the byte above alone.
				filteredRow[k + 1] = (byte)(currentRow[k] - previousRow[k]);
			}
			for (int j = bytesPerPixel; j < currentRow.Length; j++)
			{
				filteredRow[j + 1] = (byte)(currentRow[j] - ScanlineReader.PaethPredictor(currentRow[j - bytesPerPixel], previousRow[j], previousRow[j - bytesPerPixel]));
			}
			break;
		}
		}
		StreamExtensions2.WriteBytes(GetBaseStream(), filteredRow);
		// After the swap, the old previous row becomes the buffer that the next row's bytes
		// overwrite.
		StringUtilities.Swap(ref previousRow, ref currentRow);
		SetBuffer(new ArraySegment<byte>(currentRow));
	}

	/// <summary>
	/// Zeroes the unwritten tail of the current row and encodes it at once, so a partial row is
	/// still emitted at full length.
	/// </summary>
	protected override void ClearFrom(int start)
	{
		for (int i = start; i < currentRow.Length; i++)
		{
			currentRow[i] = 0;
		}
		EncodeRow();
	}
}
