/*
 * A single shared instance sends data to a URL and returns the response bytes. ApplyCipher accepts
 * only URLs whose scheme matches one of two fixed names and makes the request through
 * HttpRequestHelper. Any other scheme throws InvalidOperationException naming the scheme and URL.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
internal sealed class StreamFilterCodec : IDataCipher {
    private StreamFilterCodec() {
    }
    public static readonly StreamFilterCodec Instance = new StreamFilterCodec();
    public byte[] ApplyCipher(string url, byte[] data) {
        string scheme = HttpRequestHelper.GetUriScheme(url);
        if (scheme == ResourceStrings.ResolveString(1898324620) || scheme == ResourceStrings.ResolveString(1898324615)) {
            return HttpRequestHelper.SendHttpRequest(url, ResourceStrings.ResolveString(1898324573), ResourceStrings.ResolveString(1898324029), data, null, null, null, null, null, ResourceStrings.ResolveString(1898324060), true);
        }
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898324092), scheme, url));
    }
}
