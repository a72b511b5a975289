/*
 * Maps each of the library's pixel kinds to a working codec plus an optional byte converter.
 * Low-bit grays widen to Gray8, indexed kinds expand to Bgra32, premultiplied kinds are
 * unpremultiplied, and CMYK is normalized and converted to RGB. Each instance keeps a
 * ConversionContext that TryConvert rebuilds from each incoming data block. Bytes per pixel and
 * channel count are read from that context, and CreateBuffer fills rented buffers with the
 * context's background. Dispose releases the current context.
 */
using System;
using System.Buffers;

internal sealed class PixelFormatConverter : PixelConversionBase<PixelFormatCodec>, IDisposable
{
	private static readonly BiDirectionalMap<PixelFormatKind, PixelFormatCodec> formatConverters;

	/// <summary>
	/// This is null until TryConvert or SetContext runs, and GetBytesPerPixel, GetChannelCount and
	/// CreateBuffer read it without a null check.
	/// </summary>
	private ConversionContext context;

	static PixelFormatConverter()
	{
		var converters = new BiDirectionalMap<PixelFormatKind, PixelFormatCodec>();
		// BlackWhite, the 2-bit and 4-bit grays and Gray8 share one codec, but only the first
		// three carry a widening converter.
		converters.Add(PixelFormatKind.BlackWhite, (PixelFormatCodec)default(BlackWhiteFormat), PixelConverters.BlackWhiteToGray8);
		converters.Add(PixelFormatKind.Gray2, (PixelFormatCodec)default(BlackWhiteFormat), PixelConverters.Gray2ToGray8);
		converters.Add(PixelFormatKind.Gray4, (PixelFormatCodec)default(BlackWhiteFormat), PixelConverters.Gray4ToGray8);
		converters.Add(PixelFormatKind.Gray8, (PixelFormatCodec)default(BlackWhiteFormat));
		converters.Add(PixelFormatKind.Gray16, (PixelFormatCodec)default(Gray16Format));
		converters.Add(PixelFormatKind.Indexed1, (PixelFormatCodec)default(Bgra32Format), PixelConverters.Indexed1ToBgra32);
		converters.Add(PixelFormatKind.Indexed2, (PixelFormatCodec)default(Bgra32Format), PixelConverters.Indexed2ToBgra32);
		converters.Add(PixelFormatKind.Indexed4, (PixelFormatCodec)default(Bgra32Format), PixelConverters.Indexed4ToBgra32);
		converters.Add(PixelFormatKind.Indexed8, (PixelFormatCodec)default(Bgra32Format), PixelConverters.Indexed8ToBgra32);
		converters.Add(PixelFormatKind.Rgb24, (PixelFormatCodec)default(Rgb24Format));
		converters.Add(PixelFormatKind.Bgra32, (PixelFormatCodec)default(Bgra32Format));
		converters.Add(PixelFormatKind.Pbgra32, (PixelFormatCodec)default(Bgra32Format), PixelConverters.UnpremultiplyBgra32);
		converters.Add(PixelFormatKind.Rgb48, (PixelFormatCodec)default(Rgb48Format));
		converters.Add(PixelFormatKind.Rgba64, (PixelFormatCodec)default(Rgba64Format));
		converters.Add(PixelFormatKind.Prgba64, (PixelFormatCodec)default(Rgba64Format), PixelConverters.UnpremultiplyRgba64);
		converters.Add(PixelFormatKind.Cmyk32, (PixelFormatCodec)default(ColorAccumulator), PixelConverters.Combine(PixelConverters.CmykNormalize, PixelConverters.CmykToRgb));
		formatConverters = converters;
	}

	protected override BiDirectionalMap<PixelFormatKind, PixelFormatCodec> GetConverterMap() => formatConverters;

	public override int GetBytesPerPixel() => this.GetContext().GetBytesPerPixel();

	public override int GetChannelCount() => this.GetContext().GetChannelCount();

	public ConversionContext GetContext() => this.context;

	public void SetContext(ConversionContext value) => this.context = value;

	protected override PooledBuffer<byte> CreateBuffer(ArrayPool<byte> pool, int minimumLength)
	{
		// Rents at least minimumLength bytes, or more when the stride times the channel count is
		// larger. The background is written into the data span before the buffer is returned.
		PooledBuffer<byte> buffer = PooledBufferFactory<byte>.Rent(Math.Max(StrideCalculator.GetStride(this.GetBitsPerPixel(), this.GetBytesPerPixel()) * this.GetChannelCount(), minimumLength), pool, false);
		ConversionHelper.GetWriter(this.GetContext()).Write(this.GetContext().GetOptions().GetBackground(), (Span<byte>)buffer.Data);
		return buffer;
	}

	protected override bool TryConvert(SizeProvider size, ArraySegment<byte> data, int index)
	{
		ConversionContext previous = this.GetContext();
		// The new context is built before the old one is disposed, so if building it throws, the
		// previous context stays in place.
		this.SetContext(ConversionHelper.CreateContext(this.GetBitsPerPixel(), (ReadOnlySpan<byte>)data, size.GetBytesPerPixel(), size.GetChannelCount()));
		previous?.Dispose();
		return true;
	}

	public void Dispose()
	{
		this.GetContext()?.Dispose();
	}
}
