/*
 * Maps each fvz pixel format to a converter entry in a static table, some with an extra abq
 * argument. The class wraps an ImageBuffer held in a mutable field, and Width, Height and
 * CreateBuffer all read it, so SetConverter or TryWriteBuffer must run first. CreateBuffer fills a
 * pooled byte buffer from the held image, and TryWriteBuffer replaces the image with one built
 * from a written buffer.
 */
using System;
using System.Buffers;

internal sealed class PixelFormatConverter : PixelConverterBase<PixelConverter>, IDisposable
{
	private static readonly beb<fvz, PixelConverter> converters;
	private ImageBuffer converter;

	static PixelFormatConverter()
	{
		var map = new beb<fvz, PixelConverter>();
		map.xeb(fvz.BlackWhite, default(ColorBuffer), abq.qfm);
		map.xeb(fvz.Gray2, default(ColorBuffer), abq.qfo);
		map.xeb(fvz.Gray4, default(ColorBuffer), abq.qfp);
		map.xeb(fvz.Gray8, default(ColorBuffer));
		map.xeb(fvz.Gray16, default(eqj));
		map.xeb(fvz.Indexed1, default(efu), abq.qgc);
		map.xeb(fvz.Indexed2, default(efu), abq.qgf);
		map.xeb(fvz.Indexed4, default(efu), abq.qgh);
		map.xeb(fvz.Indexed8, default(efu), abq.qgi);
		map.xeb(fvz.Rgb24, default(cqu));
		map.xeb(fvz.Bgra32, default(efu));
		map.xeb(fvz.Pbgra32, default(efu), abq.qgs);
		map.xeb(fvz.Rgb48, default(fro));
		map.xeb(fvz.Rgba64, default(yf));
		map.xeb(fvz.Prgba64, default(yf), abq.qhb);
		map.xeb(fvz.Cmyk32, default(ail), abq.qhz(abq.qhc, abq.qhe));
		converters = map;
	}

	protected override beb<fvz, PixelConverter> GetConverters
	{
		get { return converters; }
	}

	public override int Width
	{
		get { return GetConverter().Width; }
	}

	public override int Height
	{
		get { return GetConverter().Height; }
	}

	public ImageBuffer GetConverter()
	{
		return converter;
	}

	public void SetConverter(ImageBuffer value)
	{
		converter = value;
	}

	protected override bwf<byte> CreateBuffer(ArrayPool<byte> pool, int minimumLength)
	{
		// The length is the larger of the dro.andq row value times Height and minimumLength; a row
		// value of 400 with Height 300 gives 120000 unless minimumLength is larger.
		bwf<byte> buffer = bek<byte>.xey(Math.Max(dro.andq(zkf(), Width) * Height, minimumLength), pool, false);
		dwd.aonf(GetConverter()).__n441b10541e8e046c99a0e06b(GetConverter().bdbe().aicf(), buffer.cebk, default(hhv));
		return buffer;
	}

	protected override bool TryWriteBuffer(ConverterContext context, ArraySegment<byte> buffer, int stride)
	{
		// This always reports success, and the new image is the one Width, Height and Dispose use
		// afterwards.
		SetConverter(dwd.aong(zkf(), buffer, context.Width, context.Height));
		return true;
	}

	public void Dispose()
	{
		// The null-conditional call makes Dispose do nothing when no image was ever set.
		GetConverter()?.Dispose();
	}
}
