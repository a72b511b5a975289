/*
 * CoreFoundation URL path style constants, 64-bit backed, with only the POSIX style defined as
 * zero.
 */
namespace DE_Pdf {
    internal enum CFURLPathStyle : long {
        kCFURLPOSIXPathStyle = 0,
    }
}
