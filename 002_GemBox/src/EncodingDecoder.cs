/*
 * Fetches the raw bytes behind a URI through HttpRequestHelper, but only for two accepted schemes;
 * any other scheme raises InvalidOperationException, whose message carries the scheme and the URI.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;

internal sealed class EncodingDecoder : CrlLoader
{
	EncodingDecoder() { }

	public static readonly EncodingDecoder Instance = new EncodingDecoder();

	public byte[] DecodeBytes(string uri)
	{
		string scheme = HttpRequestHelper.GetUriScheme(uri);

		// The scheme is compared exactly, so it must match one of the two resolved strings
		// character for character.
		if (scheme == ResourceStrings.ResolveString(1898324620) || scheme == ResourceStrings.ResolveString(1898324615))
			return HttpRequestHelper.SendHttpRequest(uri, ResourceStrings.ResolveString(1898324879), null, null, null, null, null, null, null, null, true);
		else
			throw new InvalidOperationException(
				string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898324936), scheme, uri));
	}
}
