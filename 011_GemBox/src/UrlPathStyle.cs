/// <summary>
/// A long-based enum with a single member, kCFURLPOSIXPathStyle, which equals 0 and is therefore
/// the default.
/// </summary>
internal enum UrlPathStyle : long
{
    kCFURLPOSIXPathStyle = 0,
}
