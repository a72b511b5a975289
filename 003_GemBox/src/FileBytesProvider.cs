/// <summary>
/// A shared singleton that fetches the bytes for a URI with an HTTP request when the scheme equals
/// one of two accepted labels. Any other scheme throws InvalidOperationException naming the scheme
/// and the URI.
/// </summary>
internal sealed class FileBytesProvider : FileBytesProviderBase
{
  private FileBytesProvider()
  {
  }

  public static readonly FileBytesProvider Instance = new FileBytesProvider();

  public byte[] GetBytes(string itemUri)
  {
    var scheme = HttpClientHelper.GetScheme(itemUri);
    if (scheme == StringTable.GetLabel(-535781281) || scheme == StringTable.GetLabel(-535781302))
      return HttpClientHelper.SendHttpRequest(itemUri, StringTable.GetLabel(-535780526), null, null, null, null, null, null, null, null, true);

    throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535780717), scheme, itemUri));
  }
}
