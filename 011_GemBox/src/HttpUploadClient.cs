/*
 * Message transport whose SendBytes passes the payload to HttpRequestHelper.SendHttpRequest
 * together with qkg(), three StringTable strings, a false flag and the settings held in its
 * fields. Service URL, API key, access token and proxy are set through the setters beforehand. The
 * API key is passed with a null-forgiving operator, so it is expected to be set first. GetCookies
 * returns the certificate list itself, so callers add entries to it directly.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

internal sealed class HttpUploadClient : MessageTransport
{
    private string? serviceUrl;
    private string? apiKey;
    private string? accessToken;
    private readonly IList<Certificate> certificates = new List<Certificate>();
    private IWebProxy? proxy;

    internal HttpUploadClient(string address) : base(address)
    {
    }

    public string? GetServiceUrl() => serviceUrl;

    public void SetServiceUrl(string value) => serviceUrl = value;

    public string? GetApiKey() => apiKey;

    public void SetApiKey(string value) => apiKey = value;

    public string? GetAccessToken() => accessToken;

    public void SetAccessToken(string value) => accessToken = value;

    /// <summary>
    /// Returns the live certificate list, not a copy, so entries added by a caller are sent with
    /// every later request.
    /// </summary>
    public IList<Certificate> GetCookies() => certificates;

    public IWebProxy? GetProxy() => proxy;

    public void SetProxy(IWebProxy value) => proxy = value;

    public override byte[] SendBytes(byte[] data) =>
        HttpRequestHelper.SendHttpRequest(qkg(), StringTable.bvwc(-1060773367), StringTable.bvwc(-1060773348), data, GetServiceUrl(), GetApiKey()!, GetAccessToken(), GetCookies(), GetProxy(), StringTable.bvwc(-1060773250), false);
}
