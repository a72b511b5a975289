using System.Collections.Generic;
using System.IO;

/// <summary>
/// Returns a single ImageDescriptor per picture stream instance, created on first sight and named
/// with a prefix plus Count + 1. The first picture gets suffix 1, the second gets 2, and so on.
/// </summary>
internal static class PictureCacheExtensions
{
    public static ImageDescriptor GetOrAddResource(this Dictionary<Stream, ImageDescriptor> cache, GemBox.Document.Picture picture)
    {
        MemoryStream stream = picture.PictureStream;
        ImageDescriptor descriptor;
        if (!cache.TryGetValue(stream, out descriptor))
            cache.Add(stream, descriptor = new ImageDescriptor(picture, ResourceStrings.GetString(-1865341143) + (cache.Count + 1).ToString()));
        return descriptor;
    }
}
