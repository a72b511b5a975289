/*
 * Looks up an ImageFormat3 by name, ignoring case, and a name by format. It works out the format
 * of a ChildCollection2 from its ContentType, and inspects its bytes when that name is missing or
 * unknown. The streams it hands out are read-only MemoryStreams over the collection's bytes that
 * compare equal when they come from the same collection. TryGetAlignment turns an AnchorPosition
 * into horizontal and vertical fractions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal static class ImageFormats
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, ImageFormat3> formatsByName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<ImageFormat3, string> namesByFormat;

    static ImageFormats()
    {
        formatsByName = new Dictionary<string, ImageFormat3>(
            StringComparer.OrdinalIgnoreCase)
        {
            { StringTable.bvwc(-1060900585), ImageFormat3.Jpeg },
            { StringTable.bvwc(-1060740238), ImageFormat3.Jpeg },
            { StringTable.bvwc(-1060734148), ImageFormat3.Png },
            { StringTable.bvwc(-1060736187), ImageFormat3.Tiff },
            { StringTable.bvwc(-1060741049), ImageFormat3.Gif },
            { StringTable.bvwc(-1060852967), ImageFormat3.Emf },
            { StringTable.bvwc(-1060852874), ImageFormat3.Wmf },
            { StringTable.bvwc(-1060737852), ImageFormat3.Bmp },
            { StringTable.bvwc(-1060797074), ImageFormat3.Ico },
            { StringTable.bvwc(-1060882993), ImageFormat3.Svg },
        };

        namesByFormat = new Dictionary<ImageFormat3, string>();
        // Jpeg appears under two names, so the reverse map keeps only the one assigned last.
        foreach (var (b, c) in formatsByName)
            namesByFormat[c] = b;
    }

    internal static string GetExtension(this ImageFormat3 a)
    {
        // Formats with no name get a fixed fallback string.
        if (!namesByFormat.TryGetValue(a, out string b))
            return StringTable.bvwc(-1060763262);

        return b;
    }

    internal static ImageFormat3 DetectFormat(this ChildCollection2 a)
    {
        return DetectFormat(a, null);
    }

    private static ImageFormat3 DetectFormat(this ChildCollection2 a, Stream b)
    {
        var c = a.ContentType;
        // A stream passed in is reused for detection; otherwise a fresh one is opened just for it,
        // and d comes from the FormatDetector result.
        if (c == null || !formatsByName.TryGetValue(c, out ImageFormat3 d))
            FormatDetector.abyn(AlphaDetector.xco(
                b ?? a.OpenStream(), out _), out d);

        return d;
    }

    internal static Stream OpenStream(this ChildCollection2 a)
    {
        // When ToByteArray() yields null, the bytes are first loaded through ToMemoryStream and
        // then read again.
        return new SourceBoundStream(a,
            a.ToByteArray() ?? a.LoadBytes());
    }

    private static byte[] LoadBytes(this ChildCollection2 a)
    {
        a.ToMemoryStream();

        return a.ToByteArray();
    }

    internal static Stream OpenStreamWithFormat(this ChildCollection2 a, out ImageFormat3 b)
    {
        var c = OpenStream(a);
        // Detection reads the same stream that is returned, instead of opening a second one.
        b = DetectFormat(a, c);

        return c;
    }

    public static bool TryGetAlignment(this AnchorPosition a,
        out float b, out float c)
    {
        // b is the horizontal fraction (0 left, 0.5 center, 1 right) and c the vertical one (0
        // top, 1 bottom). Any unlisted value gives 0, 0 and false.
        switch (a)
        {
            case AnchorPosition.Center:
                b = 0.5f;
                c = 0.5f;
                return true;
            case AnchorPosition.Top:
                b = 0.5f;
                c = 0;
                return true;
            case AnchorPosition.Bottom:
                b = 0.5f;
                c = 1;
                return true;
            case AnchorPosition.Left:
                b = 0;
                c = 0.5f;
                return true;
            case AnchorPosition.Right:
                b = 1;
                c = 0.5f;
                return true;
            case AnchorPosition.TopLeft:
                b = 0;
                c = 0;
                return true;
            case AnchorPosition.TopRight:
                b = 1;
                c = 0;
                return true;
            case AnchorPosition.BottomLeft:
                b = 0;
                c = 1;
                return true;
            case AnchorPosition.BottomRight:
                b = 1;
                c = 1;
                return true;
            default:
                b = 0;
                c = 0;
                return false;
        }
    }

    private sealed class SourceBoundStream : MemoryStream
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ChildCollection2 source;

        public SourceBoundStream(ChildCollection2 a, byte[] b)
            : base(b, false)
        {
            this.source = a;
        }

        public override bool Equals(object a)
        {
            // Equality and hash follow the source collection, so two streams over the same
            // ChildCollection2 count as equal whatever their position.
            return a is SourceBoundStream b && Equals(this.source, b.source);
        }

        public override int GetHashCode()
        {
            return this.source.GetHashCode();
        }

        public override string ToString()
        {
            return this.source.ToString();
        }
    }
}
