/// <summary>
/// Picks the decoding stream for a compression type and gives it the source stream, format and
/// image size. None, OldJpeg, both ITU-T codes and OldDeflate share StreamBufferWriter.
/// CcittGroup3Fax and Ccitt1D share CcittFaxEncoder and differ only in its last flag. Only Deflate
/// also receives the filters, and only Deflate and Lzw receive the caller's flags.
/// </summary>
internal static class DecoderFactory {
    public static BufferedStreamBase CreateDecoder(CompressionType2 compression, System.IO.Stream stream, MemoryPoolBase format, int imageWidth, int imageHeight, fkm filters, DecodeBuffer flags) {
        switch (compression) {
        case CompressionType2.None:
        case CompressionType2.OldJpeg:
        case CompressionType2.ItuTRecT82:
        case CompressionType2.ItuTRecT43:
        case CompressionType2.OldDeflate:
            return new StreamBufferWriter(stream, format, imageWidth, imageHeight);
        case CompressionType2.Jpeg:
            // Jpeg receives DecodeBuffer.None, not the flags argument.
            return new JpegImageStream(stream, format, imageWidth, imageHeight, DecodeBuffer.None);
        case CompressionType2.PackBits:
            return new PackBitsStream(stream, format, imageWidth, imageHeight);
        case CompressionType2.Deflate:
            return new DeflateFilterStream(stream, format, imageWidth, imageHeight, flags, filters);
        case CompressionType2.Lzw:
            return new hcw(stream, format, imageWidth, imageHeight, flags);
        case CompressionType2.CcittGroup3Fax:
            return new CcittFaxEncoder(stream, format, imageWidth, imageHeight, false);
        case CompressionType2.CcittGroup4Fax:
            return new Group4FaxDecoder(stream, format, imageWidth, imageHeight);
        case CompressionType2.Ccitt1D:
            return new CcittFaxEncoder(stream, format, imageWidth, imageHeight, true);
        default:
            // Any other value throws, with the type's name passed to the error.
            throw DecoderErrors.afqk(compression.ToString());
        }
    }
}
