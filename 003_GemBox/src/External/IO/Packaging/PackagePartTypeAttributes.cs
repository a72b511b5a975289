/*
 * Flags for package part types; InternalOnly and Unique combine into 3.
 */
using System;

namespace External.IO.Packaging
{
    [Flags]
    internal enum PackagePartTypeAttributes
    {
        None = 0,
        InternalOnly = 1,
        Unique = 2
    }
}
