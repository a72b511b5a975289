/*
 * Matches image data against fixed bytes near its start and returns the provider from ips.bvlz()
 * on a match, or null otherwise.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class JpegSniffer : IIndexedStringReader {
    [SpecialName]
    public int GetCount() {
        return 11;
    }
    public IStringProvider __n9acaf2336b8b9cc4513fca36(ReadOnlySpan<byte> data) {
        if (IsJpeg(data)) {
            return ips.bvlz();
        }
        return null;
    }
    /// <summary>
    /// Data shorter than GetCount(), which is 11, is rejected before any byte is read, because the
    /// checks read up to offset 10. After that, a five-byte match at offsets 6 to 10 or a two-byte
    /// match at offset 0 is enough.
    /// </summary>
    private bool IsJpeg(ReadOnlySpan<byte> data) {
        if (data.Length >= GetCount()) {
            if (!HasJfifMarker(data) && !HasExifMarker(data)) {
                return HasStartOfImage(data);
            }
            return true;
        }
        return false;
    }
    private bool HasJfifMarker(ReadOnlySpan<byte> data) {
        return data[6] == 74 && data[7] == 70 && data[8] == 73 && data[9] == 70 && data[10] == 0;
    }
    private bool HasExifMarker(ReadOnlySpan<byte> data) {
        return data[6] == 69 && data[7] == 120 && data[8] == 105 && data[9] == 102 && data[10] == 0;
    }
    private bool HasStartOfImage(ReadOnlySpan<byte> data) {
        return data[0] == 255 && data[1] == 216;
    }
}
