/*
 * Loads bytes for a path through WebRequestHelper when the path's scheme equals one of two pooled
 * values. For any other scheme it throws InvalidOperationException naming the scheme and path.
 */
using System;
using System.Globalization;

internal sealed class ResourceBytesLoader : ResourceLoaderBase
{
    /// <summary>
    /// Private constructor, so Instance is the only instance.
    /// </summary>
    private ResourceBytesLoader() { }

    public static readonly ResourceBytesLoader Instance = new ResourceBytesLoader();

    public byte[] ReadEmbeddedBytes(string path)
    {
        string scheme = WebRequestHelper.GetScheme(path);
        if (scheme == StringPool.GetString(-1530269295) || scheme == StringPool.GetString(-1530269276))
            return WebRequestHelper.SendWebRequest(path, StringPool.GetString(-1530265935), null, null, null, null, null, null, null, null, true);

        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530265870), scheme, path));
    }
}
