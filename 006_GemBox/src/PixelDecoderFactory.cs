/// <summary>
/// Maps a photometric interpretation to its decoder. byteOrder becomes a bigEndian flag that the
/// 16-, 24- and 32-bit sample decoders take. CreateDecoder covers interleaved layouts. Rgb and the
/// 2-, 3-, 5-, 6-, 10-, 12- and 14-bit RGB layouts share hru. The 2- to 14-bit RGBA layouts other
/// than 8-bit share fud along with alphaValue. bitsPerSample reaches only the PaletteColor decoder,
/// and the YCbCr tables reach only the YCbCr decoder. CreatePlanarDecoder takes only the Planar
/// values. In either method, an unlisted value ends in a throw built from its name.
/// </summary>
internal static class PixelDecoderFactory<TSourcePixel>
	where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
	public static PixelSourceBase<TSourcePixel> CreateDecoder(fex pixelFormat, iqy imageInfo, yt photometricInterpretation, eeg planarConfiguration, blx? alphaValue, ushort[] bitsPerSample, eor[] yCbCrCoefficients, eor[] referenceBlackAndWhite, ushort[] pixelFormats, gpw byteOrder)
	{
		bool bigEndian = byteOrder == gpw.BigEndian;

		switch (photometricInterpretation)
		{
			case yt.WhiteIsZero:
				return new blr<TSourcePixel>(planarConfiguration);
			case yt.WhiteIsZero1:
				return new hnm<TSourcePixel>();
			case yt.WhiteIsZero4:
				return new Gray4Decoder<TSourcePixel>();
			case yt.WhiteIsZero8:
				return new DefaultSpec<TSourcePixel>();
			case yt.WhiteIsZero16:
				return new bme<TSourcePixel>(bigEndian);
			case yt.WhiteIsZero24:
				return new cwl<TSourcePixel>(bigEndian);
			case yt.WhiteIsZero32:
				return new ftt<TSourcePixel>(bigEndian);
			case yt.WhiteIsZero32Float:
				return new izb<TSourcePixel>(bigEndian);
			case yt.BlackIsZero:
				return new bqq<TSourcePixel>(planarConfiguration);
			case yt.BlackIsZero1:
				return new hsf<TSourcePixel>();
			case yt.BlackIsZero4:
				return new BlackIs4BitDecoder<TSourcePixel>();
			case yt.BlackIsZero8:
				return new PixelCopier<TSourcePixel>(pixelFormat);
			case yt.BlackIsZero16:
				return new bqz<TSourcePixel>(pixelFormat, bigEndian);
			case yt.BlackIsZero24:
				return new dbb<TSourcePixel>(bigEndian);
			case yt.BlackIsZero32:
				return new fzg<TSourcePixel>(bigEndian);
			case yt.BlackIsZero32Float:
				return new jeq<TSourcePixel>(bigEndian);
			case yt.Rgb:
				return new hru<TSourcePixel>(planarConfiguration);
			case yt.Rgb222:
				return new hru<TSourcePixel>(planarConfiguration);
			case yt.Rgba2222:
				return new fud<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.Rgb333:
				return new hru<TSourcePixel>(planarConfiguration);
			case yt.Rgba3333:
				return new fud<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.Rgb444:
				return new fyv<TSourcePixel>();
			case yt.Rgba4444:
				return new fud<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.Rgb555:
				return new hru<TSourcePixel>(planarConfiguration);
			case yt.Rgba5555:
				return new fud<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.Rgb666:
				return new hru<TSourcePixel>(planarConfiguration);
			case yt.Rgba6666:
				return new fud<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.Rgb888:
				return new Rgb888Decoder<TSourcePixel>(pixelFormat);
			case yt.Rgba8888:
				return new hmt<TSourcePixel>(pixelFormat, imageInfo, alphaValue);
			case yt.Rgb101010:
				return new hru<TSourcePixel>(planarConfiguration);
			case yt.Rgba10101010:
				return new fud<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.Rgb121212:
				return new hru<TSourcePixel>(planarConfiguration);
			case yt.Rgba12121212:
				return new fud<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.Rgb141414:
				return new hru<TSourcePixel>(planarConfiguration);
			case yt.Rgba14141414:
				return new fud<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.Rgb161616:
				return new fzu<TSourcePixel>(pixelFormat, bigEndian);
			case yt.Rgba16161616:
				return new dap<TSourcePixel>(pixelFormat, imageInfo, alphaValue, bigEndian);
			case yt.Rgb242424:
				return new brf<TSourcePixel>(bigEndian);
			case yt.Rgba24242424:
				return new fto<TSourcePixel>(alphaValue, bigEndian);
			case yt.Rgb323232:
				return new dbi<TSourcePixel>(bigEndian);
			case yt.Rgba32323232:
				return new BorderSpec<TSourcePixel>(alphaValue, bigEndian);
			case yt.RgbFloat323232:
				return new ByteOrderReader<TSourcePixel>(bigEndian);
			case yt.RgbaFloat32323232:
				return new cvw<TSourcePixel>(bigEndian);
			case yt.PaletteColor:
				return new jfd<TSourcePixel>(planarConfiguration, bitsPerSample);
			case yt.YCbCr:
				return new ixs<TSourcePixel>(imageInfo, yCbCrCoefficients, referenceBlackAndWhite, pixelFormats);
			case yt.CieLab:
				return new hsa<TSourcePixel>();
			case yt.Cmyk:
				return new daw<TSourcePixel>();
			default:
				throw wn.qsw(photometricInterpretation.ToString());
		}
	}

	public static PlanarDecoderBase<TSourcePixel> CreatePlanarDecoder(yt photometricInterpretation, eeg planarConfiguration, blx? alphaValue, ushort[] bitsPerSample, eor[] yCbCrCoefficients, eor[] referenceBlackAndWhite, ushort[] pixelFormats, gpw byteOrder)
	{
		bool bigEndian = byteOrder == gpw.BigEndian;

		switch (photometricInterpretation)
		{
			case yt.Rgb888Planar:
				return new bql<TSourcePixel>(planarConfiguration);
			case yt.Rgba8888Planar:
				return new jag<TSourcePixel>(alphaValue, planarConfiguration);
			case yt.YCbCrPlanar:
				return new cwb<TSourcePixel>(yCbCrCoefficients, referenceBlackAndWhite, pixelFormats);
			case yt.Rgb161616Planar:
				return new ChannelWriter<TSourcePixel>(bigEndian);
			case yt.Rgba16161616Planar:
				return new iyw<TSourcePixel>(alphaValue, bigEndian);
			case yt.Rgb242424Planar:
				return new hst<TSourcePixel>(bigEndian);
			case yt.Rgba24242424Planar:
				return new PlanarRgba24Decoder<TSourcePixel>(alphaValue, bigEndian);
			case yt.Rgb323232Planar:
				return new jel<TSourcePixel>(bigEndian);
			case yt.Rgba32323232Planar:
				return new bja<TSourcePixel>(alphaValue, bigEndian);
			default:
				throw wn.qsw(photometricInterpretation.ToString());
		}
	}
}
