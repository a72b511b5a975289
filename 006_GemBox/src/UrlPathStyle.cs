/// <summary>
/// URL path styles.
/// </summary>
internal enum UrlPathStyle : long
{
    /// <summary>
    /// Long-backed to match the width of the Core Foundation CFIndex on 64-bit platforms.
    /// </summary>
    kCFURLPOSIXPathStyle = 0L
}
