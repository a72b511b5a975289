internal static class PixelDecoderFactory<T0> where T0 : unmanaged, erh<T0> {
    public static dud<T0> CreateDecoder(
        akj configuration,
        boo decoderOptions,
        PhotometricInterpretation photometricInterpretation,
        fkn bitsPerSample,
        cmn? alphaValue,
        ushort[] colorMap,
        dm[] ycbcrCoefficients,
        dm[] referenceBlackWhite,
        ushort[] ycbcrSubsampling,
        ByteOrder byteOrder
        ) {
        return photometricInterpretation switch {
            PhotometricInterpretation.WhiteIsZero => new cjv<T0>(bitsPerSample),
            PhotometricInterpretation.WhiteIsZero1 => new vu<T0>(),
            PhotometricInterpretation.WhiteIsZero4 => new fml<T0>(),
            PhotometricInterpretation.WhiteIsZero8 => new djt<T0>(),
            PhotometricInterpretation.WhiteIsZero16 => new cxq<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.WhiteIsZero24 => new baf<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.WhiteIsZero32 => new bzc<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.WhiteIsZero32Float => new ezn<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.BlackIsZero => new cce<T0>(bitsPerSample),
            PhotometricInterpretation.BlackIsZero1 => new pg<T0>(),
            PhotometricInterpretation.BlackIsZero4 => new fen<T0>(),
            PhotometricInterpretation.BlackIsZero8 => new dax<T0>(configuration),
            PhotometricInterpretation.BlackIsZero16 => new crw<T0>(configuration, byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.BlackIsZero24 => new arr<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.BlackIsZero32 => new btn<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.BlackIsZero32Float => new etn<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgb => new bv<T0>(bitsPerSample),
            PhotometricInterpretation.Rgb222 => new bv<T0>(bitsPerSample),
            PhotometricInterpretation.Rgba2222 => new cas<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.Rgb333 => new bv<T0>(bitsPerSample),
            PhotometricInterpretation.Rgba3333 => new cas<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.Rgb444 => new bvi<T0>(),
            PhotometricInterpretation.Rgba4444 => new cas<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.Rgb555 => new bv<T0>(bitsPerSample),
            PhotometricInterpretation.Rgba5555 => new cas<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.Rgb666 => new bv<T0>(bitsPerSample),
            PhotometricInterpretation.Rgba6666 => new cas<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.Rgb888 => new fgs<T0>(configuration),
            PhotometricInterpretation.Rgba8888 => new xj<T0>(configuration, decoderOptions, alphaValue),
            PhotometricInterpretation.Rgb101010 => new bv<T0>(bitsPerSample),
            PhotometricInterpretation.Rgba10101010 => new cas<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.Rgb121212 => new bv<T0>(bitsPerSample),
            PhotometricInterpretation.Rgba12121212 => new cas<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.Rgb141414 => new bv<T0>(bitsPerSample),
            PhotometricInterpretation.Rgba14141414 => new cas<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.Rgb161616 => new bed<T0>(configuration, byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgba16161616 => new afh<T0>(configuration, decoderOptions, alphaValue, byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgb242424 => new ctv<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgba24242424 => new bfr<T0>(alphaValue, byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgb323232 => new ati<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgba32323232 => new eck<T0>(alphaValue, byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.RgbFloat323232 => new dcm<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.RgbaFloat32323232 => new bcf<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.PaletteColor => new edu<T0>(bitsPerSample, colorMap),
            PhotometricInterpretation.YCbCr => new emm<T0>(decoderOptions, ycbcrCoefficients, referenceBlackWhite, ycbcrSubsampling),
            PhotometricInterpretation.CieLab => new ah<T0>(),
            PhotometricInterpretation.Cmyk => new zf<T0>(),
            _ => throw det.aabf(photometricInterpretation.ToString())
        };
    }

    public static fun<T0> CreatePlanarDecoder(
        PhotometricInterpretation photometricInterpretation,
        fkn bitsPerSample,
        cmn? alphaValue,
        ushort[] colorMap,
        dm[] ycbcrCoefficients,
        dm[] referenceBlackWhite,
        ushort[] ycbcrSubsampling,
        ByteOrder byteOrder
        ) {
        return photometricInterpretation switch {
            PhotometricInterpretation.Rgb888Planar => new cdt<T0>(bitsPerSample),
            PhotometricInterpretation.Rgba8888Planar => new fcp<T0>(alphaValue, bitsPerSample),
            PhotometricInterpretation.YCbCrPlanar => new alj<T0>(ycbcrCoefficients, referenceBlackWhite, ycbcrSubsampling),
            PhotometricInterpretation.Rgb161616Planar => new dwb<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgba16161616Planar => new efi<T0>(alphaValue, byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgb242424Planar => new rs<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgba24242424Planar => new PlanarRgba24Reader<T0>(alphaValue, byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgb323232Planar => new evo<T0>(byteOrder == ByteOrder.BigEndian),
            PhotometricInterpretation.Rgba32323232Planar => new czk<T0>(alphaValue, byteOrder == ByteOrder.BigEndian),
            _ => throw det.aabf(photometricInterpretation.ToString())
        };
    }
}
