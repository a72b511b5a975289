/*
 * CoreFoundation string encoding identifiers for UTF-8 and UTF-16LE, stored as 32-bit unsigned
 * values.
 */
using System;

namespace DE_Pdf {
    internal enum CFStringEncoding : UInt32 {
        kCFStringEncodingUTF8 = 0x08000100,
        kCFStringEncodingUTF16LE = 0x14000100
    }
}
