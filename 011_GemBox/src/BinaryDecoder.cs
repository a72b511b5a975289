/// <summary>
/// Shared singleton that fetches the bytes a URI points to through HttpRequestHelper. It accepts
/// just two URI schemes, read from the string table, and throws for any other.
/// </summary>
internal sealed class BinaryDecoder : IByteDecoder {
	
	private BinaryDecoder() {
	}
	
	public static readonly BinaryDecoder Instance = new BinaryDecoder();
	
	public byte[] DecodeBytes(string uri) {
		string scheme = HttpRequestHelper.GetUriScheme(uri);
		if (scheme == StringTable.GetString(-1060773288) || scheme == StringTable.GetString(-1060773293)) {
			return HttpRequestHelper.SendHttpRequest(uri, StringTable.GetString(-1060773029), null, null, null, null, null, null, null, null, true);
		}
		
		// Any other scheme fails here, and the message carries both the scheme and the full URI.
		throw new global::System.InvalidOperationException(string.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringTable.GetString(-1060772716), scheme, uri));
	}
	
}
