/// <summary>
/// Constants for a URL path style and two string encodings, each with a fixed underlying width.
/// </summary>
internal enum CFUrlPathStyle : long {
    kCFURLPOSIXPathStyle = 0L,
}
internal enum CFStringEncoding : uint {
    kCFStringEncodingUTF8 = 134217984u,
    kCFStringEncodingUTF16LE = 335544576u,
}
