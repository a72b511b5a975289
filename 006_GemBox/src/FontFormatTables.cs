internal static class FontFormatTables
{
    /// <summary>
    /// Returns the table tags written for a format. Bitmap formats and unknown values return null,
    /// so callers must check before enumerating.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<uint> GetTags(this FontFormat format)
    {
        switch (format)
        {
            case FontFormat.TrueType:
            {
                return FontFormatTables.trueTypeTags;
            }
            case FontFormat.OpenType:
            {
                return FontFormatTables.openTypeTags;
            }
            case FontFormat.Bitmap:
            case FontFormat.BitmapApple: 
            default:
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Pairs each table tag with a flag. Bitmap formats reuse the TrueType lists. Unknown values
    /// return null.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<uint, bool>> GetTaggedFlags(
        this FontFormat format,
        bool withCmap)
    {
        switch (format)
        {
            case FontFormat.TrueType:
            case FontFormat.Bitmap:
            case FontFormat.BitmapApple:
            {
                // The with-cmap list is the plain TrueType list with one extra entry placed first.
                // Entries flagged true precede those flagged false in every list.
                if (!withCmap)
                {
                    return FontFormatTables.trueTypeFlags;
                }
                
                return FontFormatTables.trueTypeFlagsWithCmap;
            }
            case FontFormat.OpenType:
            {
                return FontFormatTables.openTypeFlags;
            }
            default:
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The alternative tag lists end with two tags that the main lists do not contain. Bitmap and
    /// unknown formats fall through to null.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<uint> GetAltTags(this FontFormat format)
    {
        switch (format)
        {
            case FontFormat.TrueType:
            {
                return FontFormatTables.trueTypeAltTags;
            }
            case FontFormat.OpenType:
            {
                return FontFormatTables.openTypeAltTags;
            }
            case FontFormat.Unknown:
            case FontFormat.Bitmap:
            case FontFormat.BitmapApple: 
            {
                break;
            }
            default:
            {
                break;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Picks the header tag for a format. Every value other than OpenType and the collection format
    /// falls back to the TrueType version tag, so this never returns an unset tag.
    /// </summary>
    internal static FontTag GetCollectionTag(this FontFormat format)
    {
        switch (format)
        {
            case FontFormat.TrueType:
            {
                return FontTag.TrueTypeVersion;
            }
            case FontFormat.OpenType:
            {
                return FontTag.OTTO;
            }
            case FontFormat.TrueTypeOpenCollection:
            {
                return FontTag.TrueTypeCollectionTag;
            }
            default:
            {
                return FontTag.TrueTypeVersion;
            }
        }
    }

    /// <summary>
    /// These conversions are plain casts in an unchecked context. They truncate or wrap instead of
    /// throwing; for example, ToUshort(70000) gives 4464 and ToInt(uint.MaxValue) gives -1.
    /// </summary>
    internal static ushort ToUshort(int value)
    {
        return (ushort)value;
    }

    internal static ushort ToUshort(uint value)
    {
        return (ushort)value;
    }

    internal static int ToInt(uint value)
    {
        return (int)value;
    }

    internal static int ToInt(long value)
    {
        return (int)value;
    }

    internal static uint ToUint(long value)
    {
        return (uint)value;
    }

    /// <summary>
    /// Emits the most significant byte first, matching big-endian tag storage. For example,
    /// 0x41424344 becomes "ABCD". Each byte is widened to a char directly, so no encoding is
    /// applied.
    /// </summary>
    internal static string ToTagString(uint tag)
    {
        return new string(new char[]
        {
            (char)((byte)(tag >> 24)),
            (char)((byte)(tag >> 16)),
            (char)((byte)(tag >> 8)),
            (char)((byte)tag)
        });
    }

    /// <summary>
    /// Tags are stored as packed 32-bit values in table order. The order of each array is the order
    /// callers receive.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] trueTypeTags = new uint[] { 1751474532U, 1651008868U, 1751672161U, 1835104368U, 1330851634U, 1752003704U, 1280594760U, 1447316824U, 1751412088U, 1668112752U, 1718642541U, 1886545264U, 1668707360U, 1819239265U, 1735162214U, 1801810542U, 1851878757U, 1886352244U, 1734439792U, 1346587732U, 1146308935U };
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] openTypeTags = new uint[] { 1751474532U, 1751672161U, 1835104368U, 1330851634U, 1851878757U, 1668112752U, 1886352244U, 1128678944U };
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] trueTypeFlagsWithCmap = new System.Collections.Generic.KeyValuePair<uint, bool>[] { new System.Collections.Generic.KeyValuePair<uint, bool>(1668112752U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1735162214U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1819239265U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1668707360U, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1718642541U, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1886545264U, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634U, false) };
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] trueTypeFlags = new System.Collections.Generic.KeyValuePair<uint, bool>[] { new System.Collections.Generic.KeyValuePair<uint, bool>(1735162214U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1819239265U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1668707360U, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1718642541U, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1886545264U, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634U, false) };
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] openTypeFlags = new System.Collections.Generic.KeyValuePair<uint, bool>[] { new System.Collections.Generic.KeyValuePair<uint, bool>(1128678944U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1668112752U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368U, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634U, false) };
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] trueTypeAltTags = new uint[] { 1668112752U, 1751474532U, 1751672161U, 1752003704U, 1835104368U, 1851878757U, 1330851634U, 1886352244U, 1668707360U, 1718642541U, 1735162214U, 1819239265U, 1886545264U, 1734439792U, 1129270354U, 1129333068U };
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] openTypeAltTags = new uint[] { 1668112752U, 1751474532U, 1751672161U, 1752003704U, 1835104368U, 1851878757U, 1330851634U, 1886352244U, 1128678944U, 1129270354U, 1129333068U };
}
