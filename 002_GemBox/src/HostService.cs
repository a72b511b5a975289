/*
 * Detects WebP data: DecodeBlock returns the shared NameListProvider instance when the span has at
 * least 12 bytes, FormatSignatures.RiffTag at offset 0 and FormatSignatures.WebpTag at offset 8,
 * and returns null otherwise.
 */
using System;

internal sealed class HostService : IBlockDecoder
{
    public HostService()
    {
    }

    public int MinimumLength => 12;

    public INamedResource DecodeBlock(ReadOnlySpan<byte> imageData)
    {
        if (!IsWebp(imageData))
        {
            return null;
        }

        return NameListProvider.GetInstance();
    }

    private bool IsWebp(ReadOnlySpan<byte> data)
    {
        // The length check comes first so both 4-byte slices stay in range; bytes 4 to 7 are not
        // examined.
        if (data.Length >= MinimumLength && HasRiffTag(data))
        {
            return HasWebpTag(data);
        }

        return false;
    }

    private bool HasRiffTag(ReadOnlySpan<byte> data)
    {
        return data.Slice(0, 4).SequenceEqual((ReadOnlySpan<byte>)FormatSignatures.RiffTag);
    }

    private bool HasWebpTag(ReadOnlySpan<byte> data)
    {
        return data.Slice(8, 4).SequenceEqual((ReadOnlySpan<byte>)FormatSignatures.WebpTag);
    }
}
