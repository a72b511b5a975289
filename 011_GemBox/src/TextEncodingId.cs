/// <summary>
/// Two uint encoding ids, one for UTF-8 and one for UTF-16LE; no member is zero.
/// </summary>
internal enum TextEncodingId : uint
{
    kCFStringEncodingUTF8 = 134217984,

    kCFStringEncodingUTF16LE = 335544576,
}
