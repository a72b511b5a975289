/*
 * Maps CMap encodings to CID system info chosen by PDF version, and lazily loads one cached CMap
 * per encoding. The info arrays are built by BuildCMapInfos when the type initialises.
 * GetCachedEncoding fills a slot on first use, taking the two identity encodings from
 * PredefinedCMaps and building the rest from resources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

internal static partial class CMapCache
{
    static readonly Dictionary<CMapEncoding, CidSystemInfo[]> cmapInfos = BuildCMapInfos();

    static CidSystemInfo ParseCMapInfo(string value)
    {
        // Splits at the first and last dash, so a value like X-Y-Z-3 yields X, then Y-Z, then
        // supplement 3 parsed with the invariant culture.
        var dashIndex1 = value.IndexOf('-');
        var dashIndex2 = value.LastIndexOf('-');
        return CidSystemInfo.Create(value.Substring(0, dashIndex1), value.Substring(dashIndex1 + 1, dashIndex2 - dashIndex1 - 1), int.Parse(value.Substring(dashIndex2 + 1), NumberStyles.Integer, NumberFormatInfo.InvariantInfo));
    }

    public static CidSystemInfo GetCMap(this CMapEncoding cmapName, PdfVersion pdfVersion)
    {
        CidSystemInfo[] cmapInfosPerPdfVersion;
        if (!cmapInfos.TryGetValue(cmapName, out cmapInfosPerPdfVersion))
            return null;

        // Clamps the version's numeric value to 12..15 and subtracts 12, so each array holds four
        // entries; 10 maps to index 0 and 17 to index 3.
        return cmapInfosPerPdfVersion[Math.Min(Math.Max((int)pdfVersion, 12), 15) - 12];
    }

    /// <summary>
    /// One slot per CMapEncoding value, indexed by the enum's integer value.
    /// </summary>
    static readonly ScopedCache[] cache = new ScopedCache[BitOps.baxy<CMapEncoding>()];

    public static ScopedCache GetCachedEncoding(this CMapEncoding cmapName)
    {
        if (cmapName == CMapEncoding.None)
            return null;

        var cmap = cache[(int)cmapName];
        // Two threads may both find the slot empty and each load a CMap; each returns its own
        // result, and the slot keeps whichever was written last.
        if (cmap == null)
            Interlocked.Exchange(ref cache[(int)cmapName], cmap = LoadCMap(cmapName));

        return cmap;
    }

    static ScopedCache LoadCMap(CMapEncoding cmapName)
    {
        switch (cmapName)
        {
            case CMapEncoding.Identity_H:
                return PredefinedCMaps.boll;

            case CMapEncoding.Identity_V:
                return PredefinedCMaps.bolm;

            default:
                // The builder is disposed as soon as smc() has returned the CMap.
                using (var builder = new PaletteBuilder(ResourceLoader.bhel<CMapEncoding>(cmapName), null, null))
                    return builder.smc();
        }
    }
}
