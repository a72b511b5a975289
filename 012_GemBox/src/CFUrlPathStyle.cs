/// <summary>
/// CoreFoundation URL path style held in a 64-bit value; only the POSIX style is defined.
/// </summary>
internal enum CFUrlPathStyle : long
{
    kCFURLPOSIXPathStyle = 0L,
}
