/*
 * Loads font programs from embedded assembly resources on first request and caches them in a fixed
 * 191-slot array indexed by the ResourceId value. A ResourceId outside 0 to 190 makes the array
 * index throw.
 */
using System.IO;

internal static class EmbeddedResourceCache
{
    static readonly FontProgram[] _embeddedFonts = new FontProgram[191];


    public static FontProgram Load(ResourceId resourceId)
    {
        int resourceIndex = (int)resourceId;
        // Volatile.Read pairs with the CompareExchange below, so a font published by another
        // thread is seen without taking a lock.
        FontProgram result = System.Threading.Volatile.Read(
            ref _embeddedFonts[resourceIndex]);
        if (result == null)
            using (Stream fontFile = ResourceLoader2
                .bwyi(
                    typeof(EmbeddedResourceCache).Assembly,
                    StringTable.bvwc(-1060897959),
                    AttributeNames.aujj<ResourceId>(resourceId) + StringTable.bvwc(-1060852062)))
            {
                result = FontReader.aysn(fontFile);

                // Use the instance stored first, or the new one.
                result = System.Threading.Interlocked.CompareExchange(
                    ref _embeddedFonts[resourceIndex],
                    result,
                    null) ?? result;
            }

        return result;
    }
}
