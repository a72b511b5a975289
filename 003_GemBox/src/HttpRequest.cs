/*
 * Holds the settings for one outgoing HTTP send: host name, resource path, credential, proxy and a
 * list of certificate providers, each set through its accessor pair. The byte-array override reads
 * them all when it is called and passes them, with the input bytes, three label strings and false,
 * to HttpClientHelper.SendHttpRequest, whose result it returns.
 */
using System.Collections.Generic;
using System.Net;

internal sealed class HttpRequest : grs {
    private string hostName;
    private string resourcePath;
    private string credential;
    private IWebProxy proxy;
    /// <summary>
    /// Created once and returned as is by GetHeaders, so callers fill this list in place; it is
    /// never null.
    /// </summary>
    private readonly IList<ICertificateProvider> headers = new List<ICertificateProvider>();

    internal HttpRequest(string str) : base(str) {
    }

    public string GetHostName() {
        return this.hostName;
    }

    public void SetHostName(string value) {
        this.hostName = value;
    }

    public string GetResourcePath() {
        return this.resourcePath;
    }

    public void SetResourcePath(string value){
        this.resourcePath = value;
    }

    public string GetCredential() {
        return this.credential;
    }

    public void SetCredential(string value){
        this.credential = value;
    }

    public IList<ICertificateProvider> GetHeaders() {
        return this.headers;
    }

    public IWebProxy GetProxy() {
        return this.proxy;
    }

    public void SetProxy(IWebProxy value){
        this.proxy = value;
    }

    /// <summary>
    /// Reads the fields when called, so only values set before this call are sent; any setting
    /// never set passes as null.
    /// </summary>
    public override byte[] __n949899026658eec89c4dec0a(byte[] imageBytes) {
        return HttpClientHelper.SendHttpRequest(
            this.bjpi(),
            StringTable.GetLabel(-535781152),
            StringTable.GetLabel(-535781349),
            imageBytes,
            this.GetHostName(),
            this.GetResourcePath(),
            this.GetCredential(),
            this.GetHeaders(),
            this.GetProxy(),
            StringTable.GetLabel(-535781315),
            false);
    }
}
