using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

internal static class ErrorText
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly uint[] TrueTypeTags = new uint[]
    {
        1751474532u, 1651008868u, 1751672161u, 1835104368u, 1330851634u, 1752003704u, 1280594760u, 1447316824u, 1751412088u, 1668112752u,
        1718642541u, 1886545264u, 1668707360u, 1819239265u, 1735162214u, 1801810542u, 1851878757u, 1886352244u, 1734439792u, 1346587732u,
        1146308935u
    };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly uint[] OpenTypeTags = new uint[]
    {
        1751474532u, 1751672161u, 1835104368u, 1330851634u, 1851878757u, 1668112752u, 1886352244u, 1128678944u
    };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly KeyValuePair<uint, bool>[] TrueTypeSymbolTableFlags = new KeyValuePair<uint, bool>[]
    {
        new KeyValuePair<uint, bool>(1668112752u, true), new KeyValuePair<uint, bool>(1735162214u, true),
        new KeyValuePair<uint, bool>(1751474532u, true), new KeyValuePair<uint, bool>(1751672161u, true),
        new KeyValuePair<uint, bool>(1752003704u, true), new KeyValuePair<uint, bool>(1819239265u, true),
        new KeyValuePair<uint, bool>(1835104368u, true), new KeyValuePair<uint, bool>(1668707360u, false),
        new KeyValuePair<uint, bool>(1718642541u, false), new KeyValuePair<uint, bool>(1886545264u, false),
        new KeyValuePair<uint, bool>(1330851634u, false)
    };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly KeyValuePair<uint, bool>[] TrueTypeTableFlags = new KeyValuePair<uint, bool>[]
    {
        new KeyValuePair<uint, bool>(1735162214u, true), new KeyValuePair<uint, bool>(1751474532u, true),
        new KeyValuePair<uint, bool>(1751672161u, true), new KeyValuePair<uint, bool>(1752003704u, true),
        new KeyValuePair<uint, bool>(1819239265u, true), new KeyValuePair<uint, bool>(1835104368u, true),
        new KeyValuePair<uint, bool>(1668707360u, false), new KeyValuePair<uint, bool>(1718642541u, false),
        new KeyValuePair<uint, bool>(1886545264u, false), new KeyValuePair<uint, bool>(1330851634u, false)
    };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly KeyValuePair<uint, bool>[] OpenTypeTableFlags = new KeyValuePair<uint, bool>[]
    {
        new KeyValuePair<uint, bool>(1128678944u, true), new KeyValuePair<uint, bool>(1668112752u, true),
        new KeyValuePair<uint, bool>(1751474532u, true), new KeyValuePair<uint, bool>(1751672161u, true),
        new KeyValuePair<uint, bool>(1752003704u, true), new KeyValuePair<uint, bool>(1835104368u, true),
        new KeyValuePair<uint, bool>(1330851634u, false)
    };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly uint[] TrueTypeExtendedTags = new uint[]
    {
        1668112752u, 1751474532u, 1751672161u, 1752003704u, 1835104368u, 1851878757u, 1330851634u, 1886352244u, 1668707360u, 1718642541u,
        1735162214u, 1819239265u, 1886545264u, 1734439792u, 1129270354u, 1129333068u
    };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly uint[] OpenTypeExtendedTags = new uint[]
    {
        1668112752u, 1751474532u, 1751672161u, 1752003704u, 1835104368u, 1851878757u, 1330851634u, 1886352244u, 1128678944u, 1129270354u,
        1129333068u
    };

    internal static IEnumerable<uint> GetTableTags(this FontFormat value)
    {
        switch (value)
        {
            case FontFormat.TrueType:
                return TrueTypeTags;
            case FontFormat.OpenType:
                return OpenTypeTags;
            case FontFormat.Bitmap:
            case FontFormat.BitmapApple:
            default:
                return null;
        }
    }

    internal static IEnumerable<KeyValuePair<uint, bool>> GetTableFlags(this FontFormat value, bool supportsSymbol)
    {
        switch (value)
        {
            case FontFormat.TrueType:
            case FontFormat.Bitmap:
            case FontFormat.BitmapApple:
                if (!supportsSymbol)
                    return TrueTypeTableFlags;
                return TrueTypeSymbolTableFlags;
            case FontFormat.OpenType:
                return OpenTypeTableFlags;
            default:
                return null;
        }
    }

    internal static IEnumerable<uint> GetExtendedTableTags(this FontFormat value)
    {
        switch (value)
        {
            case FontFormat.TrueType:
                return TrueTypeExtendedTags;
            case FontFormat.OpenType:
                return OpenTypeExtendedTags;
            case FontFormat.Unknown:
            case FontFormat.Bitmap:
            case FontFormat.BitmapApple:
                return null;
            default:
                return null;
        }
    }

    internal static FontTag GetSfntVersion(this FontFormat value)
    {
        switch (value)
        {
            case FontFormat.TrueType:
                return FontTag._0x00010000;
            case FontFormat.OpenType:
                return FontTag.OTTO;
            case FontFormat.TrueTypeOpenCollection:
                return FontTag.ttcf;
            default:
                return FontTag._0x00010000;
        }
    }

    internal static ushort ToUShort(int value)
    {
        return (ushort)value;
    }

    internal static ushort ToUShort(uint value)
    {
        return (ushort)value;
    }

    internal static int ToInt32(uint value)
    {
        return (int)value;
    }

    internal static int ToInt32(long value)
    {
        return (int)value;
    }

    internal static uint ToUInt32(long value)
    {
        return (uint)value;
    }

    internal static string ToTagString(uint tag)
    {
        return new string(new[] { (char)(byte)(tag >> 24), (char)(byte)(tag >> 16), (char)(byte)(tag >> 8), (char)(byte)tag });
    }
}
