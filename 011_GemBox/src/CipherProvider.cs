/*
 * Sends a byte payload to a URI over HTTP through one shared instance, but only when the URI's
 * scheme matches one of two accepted values; any other scheme throws an error naming both the
 * scheme and the URI.
 */
using System;
using System.Globalization;

internal sealed class CipherProvider : IByteTransform
{
    private CipherProvider()
    {
    }
    public static readonly CipherProvider Instance = new CipherProvider();

    public byte[] __n8ed78ee4e9c1a5116e5edafe(string uri, byte[] data)
    {
        string scheme = HttpRequestHelper.GetUriScheme(uri);

        if (scheme == "1.3.6.1.4.1.311.212.1.1" || scheme == "1.3.6.1.4.1.37.9.2.3")
        {
            return HttpRequestHelper.SendHttpRequest(uri, StringTable.bvwc(-1060773367), StringTable.bvwc(-1060772823), data, null, null, null, null, null, StringTable.bvwc(-1060772856), true);
        }

        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "'{0}' signature is not supported '{1}'.", scheme, uri));
    }
}
