/*
 * An identity CMap in horizontal and vertical forms, shared as two static instances, in which
 * every character code is exactly two bytes.
 */
using GemBox.Pdf;

internal sealed class IdentityCMap : CMap {
    IdentityCMap(bool isVertical)
        : base(new PdfNameKey(isVertical ? CMapEncoding.IdentityV : CMapEncoding.IdentityH),
               CMapFactory.GetSystemInfo(isVertical ? CMapEncoding.IdentityV : CMapEncoding.IdentityH, PdfVersion.PDF_1_5),
               isVertical, null, null, null, null) { }

    public static readonly IdentityCMap IdentityH = new(false);
    public static readonly IdentityCMap IdentityV = new(true);

    public override bool TryGetLength(ByteSegment bytes, out int length) {
        if (bytes.GetLength() >= 2) {
            length = 2;
            return true;
        }

        length = bytes.GetLength();
        return false;
    }

    public override bool TryReadCode(ByteSegment bytes, out int code) {
        // The code is read big-endian with no length check, so at least two bytes must be present.
        // For example, bytes 0x01 0x2C give code 300.
        code = bytes[0] << 8 | bytes[1];
        return true;
    }

    public override bool TryGetFallback(ByteSegment bytes, out int code) {
        code = -1;
        return false;
    }
}
