/*
 * Looks up an Encoding by a name taken from a resource string, on every access. Classifies five
 * fixed ByteSource values as extended codes. Encodes text into a span through CharacterCodeHelper
 * using that encoding.
 */
using static System.Text.Encoding;

using System;
using System.Text;

internal static class AnsiEncodingHelper {
    public static Encoding AnsiEncoding {
        get {
            return GetEncoding(ResourceStrings.GetString(-1865154760));
        }
    }

    public static bool IsExtendedCode(ByteSource a) {
        return
            a == ByteSource.InvalidFrame
            || a == ByteSource.InsufficientAddress
            || a == ByteSource.WrongAddress
            || a == ByteSource.WrongColor
            || a == ByteSource.WrongTag;
    }

    public static int EncodeString(string text, Span<byte> destination) {
        return CharacterCodeHelper.WriteEncodedText(AnsiEncoding, text, destination);
    }
}
