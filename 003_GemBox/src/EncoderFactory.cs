/// <summary>
/// Picks the pixel writer for an option: bitonal options give tv when bitsPerPixel is 1 and cvv
/// otherwise. PaletteColor gives fwm, the only one given context and bitsPerPixel. Null or any
/// other option gives esc.
/// </summary>
internal static class EncoderFactory
{
	public static fvp<TPixel> Create<TPixel>(OptionTypeFour? option, PixelImage<TPixel> image, ContextType context, MemoryAllocator allocator, Configuration configuration, fga settings, int bitsPerPixel) where TPixel : unmanaged, IPixel<TPixel>
	{
		switch (option)
		{
		case OptionTypeFour.BitonalLsb:
		case OptionTypeFour.BitonalMsb:
			if (bitsPerPixel == 1)
			{
				return new tv<TPixel>(image, allocator, configuration, settings);
			}
			return new cvv<TPixel>(image, allocator, configuration, settings);
		case OptionTypeFour.PaletteColor:
			return new fwm<TPixel>(image, context, allocator, configuration, settings, bitsPerPixel);
		}
		return new esc<TPixel>(image, allocator, configuration, settings);
	}
}
