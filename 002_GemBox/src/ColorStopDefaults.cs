/*
 * Provides lazily built, shared static tables: two fixed ByteBounds arrays over small shared byte
 * arrays, and a per-CidOrdering cache of CharacterMap objects read from resource streams.
 */
using System.Diagnostics;

internal static class ColorStopDefaults
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static ByteBounds[] binaryStops;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static ByteBounds[] quadStops;
    private static readonly CharacterMap[] cache = new CharacterMap[EnumHelpers.quh<CidOrdering>()];
    public static ByteBounds[] GetBinaryStops()
    {
        // Built on first call without locking; concurrent first calls may each build an array, and
        // those arrays have identical contents.
        if (binaryStops == null)
        {
            byte[] data = new byte[] { 0, 255 };
            binaryStops = new ByteBounds[] { new ByteBounds(new ByteSegment(0, 1, data), new ByteSegment(1, 2, data)) };
        }
        return binaryStops;
    }
    public static ByteBounds[] GetQuadStops()
    {
        if (quadStops == null)
        {
            byte[] data = new byte[] { 0, 0, 255, 255 };
            quadStops = new ByteBounds[] { new ByteBounds(new ByteSegment(0, 2, data), new ByteSegment(2, 4, data)) };
        }
        return quadStops;
    }
    public static CharacterMap GetCached(this CidOrdering ordering)
    {
        // The default ordering has no map and yields null; every other ordering indexes the cache
        // by its integer value, loads its map once, and publishes it with Interlocked.Exchange.
        if (ordering == default(CidOrdering))
        {
            return null;
        }
        CharacterMap map = cache[(int)ordering];
        if (map == null)
        {
            System.Threading.Interlocked.Exchange(ref cache[(int)ordering], map = LoadCharacterMap(ordering));
        }
        return map;
    }
    private static CharacterMap LoadCharacterMap(CidOrdering ordering)
    {
        using (PdfStringMapReader reader = new PdfStringMapReader(fww.ToResourceStream(ordering), null, null))
        {
            return (CharacterMap)(object)reader.ReadObject();
        }
    }
}
