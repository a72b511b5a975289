/*
 * Helpers for a font file reference. GetOrLoadFontFile returns the cached entry, or loads one
 * through FontLoader and stores it on the reference, throwing if it cannot be read back
 * afterwards. Equality and hashing both go through the reference's source value.
 */
using System;
using System.IO;

internal static class FontSourceExtensions
{
    public static CacheEntry GetOrLoadFontFile(this FontFileRef t)
    {
        CacheEntry entry = t.__n4c286b607db06100e92b5552();
        if (entry == null)
        {
            CacheEntry loaded = FontLoader.adcb(t.__n4184962837749a611a3356c8());
            if (loaded == null)
            {
                // A failed load throws FormatException before anything is stored on the reference.
                throw new FormatException();
            }
            entry = loaded;
            t.__na83d9457057b42b2b59936d7(loaded);

            // Reads the stored entry back; if the reference did not keep it, the message carries
            // the file name taken from the source's local path.
            if (t.__n4c286b607db06100e92b5552() == null)
            {
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898286359) + Path.GetFileName(t.__n4184962837749a611a3356c8().tul().LocalPath) + ResourceStrings.ResolveString(1898286347));
            }
        }
        return entry;
    }

    public static bool IsSameSource(this FontFileRef t, FontFileRef other)
    {
        return other != null && (ReferenceEquals(t, other) || t.__n4184962837749a611a3356c8().Equals(other.__n4184962837749a611a3356c8()));
    }

    public static int GetSourceHash(this FontFileRef t)
    {
        return t.__n4184962837749a611a3356c8().GetHashCode();
    }
}
