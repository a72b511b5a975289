/*
 * Converts between byte arrays and URL-safe base64, which uses '-' and '_' in place of '+' and '/'
 * and has no trailing '='.
 */
using System;

internal static class Base64Url
{
	public static byte[] DecodeBase64Url(string text)
	{
		string base64 = text;
		base64 = base64.Replace('-', '+');
		base64 = base64.Replace('_', '/');
		// A length remainder of 2 or 3 gets a resource-resolved suffix before decoding. A
		// remainder of 1 cannot occur in base64 text, so it throws.
		switch (base64.Length % 4)
		{
			case 0:
				break;
			case 2:
				base64 += ResourceStrings.ResolveString(1898180145);
				break;
			case 3:
				base64 += ResourceStrings.ResolveString(1898346185);
				break;
			default:
				throw new Exception(ResourceStrings.ResolveString(1898180138));
		}
		return Convert.FromBase64String(base64);
	}

	public static string EncodeBase64Url(byte[] data)
	{
		return EncodeBase64Url(data, 0L, data.Length);
	}

	public static string EncodeBase64Url(byte[] data, long offset, long length)
	{
		// Splitting on '=' drops the padding: the single byte 0x00 encodes as "AA==" and is
		// returned as "AA".
		return Convert.ToBase64String(data, (int)offset, (int)length).Split('=', StringSplitOptions.None)[0].Replace('+', '-').Replace('/', '_');
	}
}
