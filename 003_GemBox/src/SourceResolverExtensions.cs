/*
 * Extension helpers for font references. ResolveCached loads the font from the reference's source
 * on first use and stores it back on the reference. SameSource and GetSourceHash base equality and
 * hashing on the source, so references with equal sources match.
 */
using System;
using System.IO;

internal static class SourceResolverExtensions
{
    public static FontDescriptor ResolveCached(this IFontReference reference)
    {
        FontDescriptor font = reference.GetFont();
        if (font == null)
        {
            // A null load result raises FormatException before anything is stored.
            FontDescriptor loaded = FontLoader.Load(reference.GetSource());
            if (loaded == null)
                throw new FormatException();

            font = loaded;
            reference.SetFont(loaded);
            // If GetFont is still null right after SetFont, the reference did not keep the font,
            // and an InvalidOperationException naming the source file is raised.
            if (reference.GetFont() == null)
                throw new InvalidOperationException(StringTable.GetLabel(-535756868) + Path.GetFileName(reference.GetSource().GetUri().LocalPath) + StringTable.GetLabel(-535756888));
        }

        return font;
    }

    /// <summary>
    /// A null other returns false. The same reference returns true. Otherwise the two sources are
    /// compared with Equals.
    /// </summary>
    public static bool SameSource(this IFontReference reference, IFontReference other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(reference, other))
            return true;

        return reference.GetSource().Equals(other.GetSource());
    }

    public static int GetSourceHash(this IFontReference reference)
    {
        return reference.GetSource().GetHashCode();
    }
}
