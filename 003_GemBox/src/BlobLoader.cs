/// <summary>
/// Singleton resource reader that fetches a path's bytes through HttpClientHelper, accepting only
/// paths whose scheme equals one of two fixed labels.
/// </summary>
internal sealed class BlobLoader : IResourceReader
{
    public static readonly BlobLoader Instance;

    static BlobLoader()
    {
        Instance = new BlobLoader();
    }

    private BlobLoader()
    {
    }

    public byte[] ReadResource(string path)
    {
        string scheme = HttpClientHelper.GetScheme(path);
        // Any other scheme throws InvalidOperationException before a request is sent.
        if (!(scheme == StringTable.GetLabel(-535781281)) && !(scheme == StringTable.GetLabel(-535781302)))
        {
            throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535780532), scheme, path));
        }

        return HttpClientHelper.SendHttpRequest(path, StringTable.GetLabel(-535780526), null, null, null, null, null, null, null, null, true);
    }
}
