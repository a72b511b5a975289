/*
 * Bit flags marking package part types as internal only, unique, or both when combined (0x01 |
 * 0x02 = 0x03).
 */
using System;

namespace GemBox.OpenXml.IO.Packaging;

[Flags]
internal enum PackagePartTypeAttributes
{
    None = 0x00,
    InternalOnly = 0x01,
    Unique = 0x02
}
