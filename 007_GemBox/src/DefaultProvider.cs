/*
 * A singleton request sender that accepts URLs with only two schemes and forwards the bytes
 * through WebRequestHelper.SendWebRequest. Any other scheme raises InvalidOperationException,
 * naming the scheme and the URL.
 */
using System;
using System.Globalization;

sealed class DefaultProvider : OcspRequestSource
{
    /// <summary>
    /// The private constructor makes Instance the only object of this type.
    /// </summary>
    private DefaultProvider() { }
    public static readonly DefaultProvider Instance = new DefaultProvider();

    public byte[] SendRequest(string url, byte[] data)
    {
        var scheme = WebRequestHelper.GetScheme(url);
        if (scheme == StringPool.GetString(-1530269295) || scheme == StringPool.GetString(-1530269276))
        {
            return WebRequestHelper.SendWebRequest(url, StringPool.GetString(-1530269374), StringPool.GetString(-1530265785), data, null, null, null, null, null, StringPool.GetString(-1530265754), true);
        }

        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530265722), scheme, url));
    }
}
