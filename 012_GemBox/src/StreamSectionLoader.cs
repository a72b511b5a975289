/// <summary>
/// Seeks to an absolute offset and reads a big-endian 16-bit marker there. It decodes a frame only
/// when the marker equals 1, otherwise returning an EmptyAsset.
/// </summary>
internal static class StreamSectionLoader
{
    public static Asset LoadFrame(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        reader.Seek(offset, System.IO.SeekOrigin.Begin);

        Asset asset;

        if (reader.ReadUInt16() == 1)
        {
            asset = FrameDecoder.Decode(reader, offset, options);
        }
        else 
        {
            asset = new EmptyAsset();
        }

        return asset;
    }
}
