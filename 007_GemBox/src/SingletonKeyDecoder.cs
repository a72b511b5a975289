using System;
using System.IO;
using System.Runtime.InteropServices;
internal sealed class SingletonKeyDecoder : KeyHandlerBase
{
	public static readonly SingletonKeyDecoder Instance = new SingletonKeyDecoder();

	private SingletonKeyDecoder()
	{
	}
	/// <summary>
	/// Only the two accepted schemes are fetched over the web; any other scheme throws, and the
	/// message names both the scheme and the location.
	/// </summary>
	public byte[] DecodeKey(string location)
	{
		string scheme = WebRequestHelper.GetScheme(location);
		if (scheme == StringPool.GetString(-1530269295) || scheme == StringPool.GetString(-1530269276))
		{
			return WebRequestHelper.SendWebRequest(location, StringPool.GetString(-1530265935), null, null, null, null, null, null, null, null, true);
		}
		throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringPool.GetString(-1530265909), scheme, location));
	}
}
