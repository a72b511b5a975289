/*
 * Reads and writes text values that start with an eight-byte character-code header, where the
 * header picks the encoding of the bytes after it. On read, TryReadUserComment has
 * TryReadCharacterCode match the header against known values, then decodes the rest with the
 * Encoding that GetEncoding returns for that kind. On write, GetByteSize gives the header length
 * plus the encoded length so a caller can size a buffer, and WriteHeader copies the kind's
 * signature and encodes the text after it. The signature bytes and the constants in
 * TryReadCharacterCode must stay in step, or a written value cannot be read back.
 */
using System;
using System.Buffers.Binary;
using System.Text;

internal static class CharacterCodeHelper {
    /// <summary>
    /// Each signature method returns exactly eight bytes, the header width that every offset of 8
    /// in this class assumes.
    /// </summary>
    private static ReadOnlySpan<byte> AsciiSignature() {
        return new byte[]{65, 83, 67, 73, 73, 0, 0, 0};
    }
    private static ReadOnlySpan<byte> JisSignature() {
        return new byte[]{74, 73, 83, 0, 0, 0, 0, 0};
    }
    private static ReadOnlySpan<byte> UnicodeSignature() {
        return new byte[]{85, 78, 73, 67, 79, 68, 69, 0};
    }
    private static ReadOnlySpan<byte> UndefinedSignature() {
        return new byte[]{0, 0, 0, 0, 0, 0, 0, 0};
    }
    /// <summary>
    /// Fetched through CodePagesEncodingProvider.Instance directly, so it works without registering
    /// the provider with Encoding.RegisterProvider.
    /// </summary>
    private static Encoding JisEncoding {
        get {
            return CodePagesEncodingProvider.Instance.GetEncoding(20932);
        }
    }
    /// <summary>
    /// Returns true only for these three tags; every other ByteSource value, including unknown
    /// ones, returns false.
    /// </summary>
    public static bool IsCommentCode(ByteSource tag) {
        bool result;
        if (tag == ByteSource.GPSProcessingMethod || tag == ByteSource.GPSAreaInformation || tag == ByteSource.UserComment) {
            result = true;
        } else {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// Unknown kinds fall back to the Undefined signature, which matches GetEncoding's UTF-8
    /// fallback, so both methods handle an unrecognised kind the same way.
    /// </summary>
    public static ReadOnlySpan<byte> GetSignatureBytes(CharacterCodeData.CharacterCodeKind kind) {
        ReadOnlySpan<byte> signature;
        switch (kind) {
        case CharacterCodeData.CharacterCodeKind.ASCII:
            signature = AsciiSignature();
            break;
        case CharacterCodeData.CharacterCodeKind.JIS:
            signature = JisSignature();
            break;
        case CharacterCodeData.CharacterCodeKind.Unicode:
            signature = UnicodeSignature();
            break;
        case CharacterCodeData.CharacterCodeKind.Undefined:
            signature = UndefinedSignature();
            break;
        default:
            signature = UndefinedSignature();
            break;
        }
        return signature;
    }
    /// <summary>
    /// Unicode means Encoding.Unicode, which is UTF-16 little-endian; Undefined and any unlisted
    /// kind use UTF-8.
    /// </summary>
    public static Encoding GetEncoding(CharacterCodeData.CharacterCodeKind kind) {
        Encoding encoding;
        switch (kind) {
        case CharacterCodeData.CharacterCodeKind.ASCII:
            encoding = Encoding.ASCII;
            break;
        case CharacterCodeData.CharacterCodeKind.JIS:
            encoding = JisEncoding;
            break;
        case CharacterCodeData.CharacterCodeKind.Unicode:
            encoding = Encoding.Unicode;
            break;
        case CharacterCodeData.CharacterCodeKind.Undefined:
            encoding = Encoding.UTF8;
            break;
        default:
            encoding = Encoding.UTF8;
            break;
        }
        return encoding;
    }
    /// <summary>
    /// Fails without decoding when the header is shorter than eight bytes or is not recognised. On
    /// success the text is everything after byte 8, so a 12-byte input with a known header decodes
    /// 4 bytes.
    /// </summary>
    public static bool TryReadUserComment(ReadOnlySpan<byte> data, out CharacterCodeData comment) {
        CharacterCodeData.CharacterCodeKind kind;
        if (TryReadCharacterCode(data, out kind)) {
            string text = TextDecoder.Decode(GetEncoding(kind), data.Slice(8));
            comment = new CharacterCodeData(kind, text);
            return true;
        }
        comment = default(CharacterCodeData);
        return false;
    }
    /// <summary>
    /// Header plus encoded text: for ASCII "abc" this is 3 + 8 = 11. The int sum is cast to uint.
    /// </summary>
    public static uint GetByteSize(CharacterCodeData comment) {
        return (uint)(GetEncoding(comment.GetKind()).GetByteCount(comment.GetText()) + 8);
    }
    /// <summary>
    /// The destination must hold at least GetByteSize bytes, and the return value equals that
    /// count, for example 8 + 3 = 11 for ASCII "abc".
    /// </summary>
    public static int WriteHeader(CharacterCodeData comment, Span<byte> destination) {
        GetSignatureBytes(comment.GetKind()).CopyTo(destination);
        string text = comment.GetText();
        int written = WriteEncodedText(GetEncoding(comment.GetKind()), text, destination.Slice(8));
        return 8 + written;
    }
    /// <summary>
    /// Pins both buffers and calls the pointer overload of Encoding.GetBytes, which throws instead
    /// of truncating when the destination is too small. Empty text returns 0 before either buffer
    /// is pinned.
    /// </summary>
    public static unsafe int WriteEncodedText(Encoding encoding, string text, Span<byte> destination) {
        if (text.Length == 0) {
            return 0;
        }
        fixed (char* chars = text) {
            fixed (byte* bytes = &destination.GetPinnableReference()) {
                return encoding.GetBytes(chars, text.Length, bytes, destination.Length);
            }
        }
    }
    /// <summary>
    /// Reads the first eight bytes as a little-endian ulong and compares it with four constants; a
    /// header of eight zero bytes maps to Undefined. On failure, kind is set to ASCII only to fill
    /// the out parameter, so callers must check the false return.
    /// </summary>
    private static bool TryReadCharacterCode(ReadOnlySpan<byte> data, out CharacterCodeData.CharacterCodeKind kind) {
        if (data.Length >= 8) {
            ulong signature = BinaryPrimitives.ReadUInt64LittleEndian(data);
            switch (signature) {
            case 314761761601ul:
                kind = CharacterCodeData.CharacterCodeKind.ASCII;
                return true;
            case 5458250ul:
                kind = CharacterCodeData.CharacterCodeKind.JIS;
                return true;
            case 19496880615018069ul:
                kind = CharacterCodeData.CharacterCodeKind.Unicode;
                return true;
            case 0ul:
                kind = CharacterCodeData.CharacterCodeKind.Undefined;
                return true;
            }
        }
        kind = CharacterCodeData.CharacterCodeKind.ASCII;
        return false;
    }
}
