/*
 * Converts ImageDataSource to a Content-Disposition type and back. Outgoing values are the
 * lowercased enum name, with null for Unknown. Incoming 'attachment' or 'inline' match in any
 * case, and anything else, including null, gives Unknown.
 */
using System;

#pragma warning disable 1591

internal static class ContentDispositionExtensions
{
    public static string ToDispositionValue(this ImageDataSource source)
    {
        if (source == ImageDataSource.Unknown) return null;

        return source.ToString().ToLowerInvariant();
    }

    public static ImageDataSource ParseDispositionValue(this string value)
    {
        switch (value?.ToLowerInvariant())
        {
            case "attachment": return ImageDataSource.Attachment;
            case "inline": return ImageDataSource.Inline;
        }

        return ImageDataSource.Unknown;
    }
}
