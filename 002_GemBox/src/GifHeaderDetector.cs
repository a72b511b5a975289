/*
 * Recognises GIF data by its first six bytes, "GIF87a" or "GIF89a"; DecodeBlock returns null for
 * anything else and otherwise a result from ImageDecoderFactory.
 */
using System;
using System.Runtime.CompilerServices;

sealed class GifHeaderDetector : IBlockDecoder
{
    public GifHeaderDetector() { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int __n95c180fd6a6356a2eece343a() => 6;

    public INamedResource DecodeBlock(ReadOnlySpan<byte> imageBytes)
    {
        if (!IsValid(imageBytes))
            return null;

        return ImageDecoderFactory.aoop();
    }

    /// <summary>
    /// The length test runs first, so spans shorter than six bytes return false instead of indexing
    /// past the end.
    /// </summary>
    private bool IsValid(ReadOnlySpan<byte> imageBytes) =>
        imageBytes.Length >= __n95c180fd6a6356a2eece343a()
        && imageBytes[0] == (byte)'G'
        && imageBytes[1] == (byte)'I'
        && imageBytes[2] == (byte)'F'
        && imageBytes[3] == (byte)'8'
        && (imageBytes[4] == (byte)'9' || imageBytes[4] == (byte)'7')
        && imageBytes[5] == (byte)'a';
}
