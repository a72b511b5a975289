/// <summary>
/// Sends one HTTP request and returns the response body as bytes. SendHttpRequest sets an
/// Authorization header, client certificates, a proxy and a body. It then requires status OK and,
/// when asked, a matching content type before reading the whole response. A body with a particular
/// content encoding is Base64-decoded. Certificate handles are disposed in the finally block
/// whether the call succeeds or throws.
/// </summary>
internal static class HttpRequestHelper {
    public static string GetUriScheme(string uri) {
        return new System.UriBuilder(uri).Scheme;
    }
    public static bool IsHttpScheme(string uri) {
        string scheme = GetUriScheme(uri);
        // The scheme is compared against two resource strings with ordinal, case-sensitive
        // equality.
        if (scheme == ResourceStrings.ResolveString(1898324620) || scheme == ResourceStrings.ResolveString(1898324615)) {
            return true;
        }
        return false;
    }
    public static byte[] SendHttpRequest(string url, string method, string contentType, byte[] content, string userName, string password, string accessToken, System.Collections.Generic.IList<ICryptoProvider> clientCertificates, System.Net.IWebProxy proxy, string expectedContentType, bool exactContentType) {
        System.Collections.Generic.List<CertificateHandle> handles = null;
        try {
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            request.Method = method;
            // A user name and password, both non-empty, take precedence over the access token. The
            // header value is a resource-string prefix plus either the Base64 of the UTF-8 user
            // name, resource separator and password, or the raw token.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password)) {
                request.Headers.Add(System.Net.HttpRequestHeader.Authorization, ResourceStrings.ResolveString(1898324667) + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userName + ResourceStrings.ResolveString(1898406595) + password)));
            } else if (!string.IsNullOrEmpty(accessToken)) {
                request.Headers.Add(System.Net.HttpRequestHeader.Authorization, ResourceStrings.ResolveString(1898324648) + accessToken);
            }
            if (clientCertificates != null && clientCertificates.Count > 0) {
                // Each handle joins the list before its certificate is used, so the finally block
                // disposes every handle already created even if a later step throws.
                handles = new System.Collections.Generic.List<CertificateHandle>();
                foreach (ICryptoProvider provider in clientCertificates) {
                    CertificateHandle handle = new CertificateHandle(provider);
                    handles.Add(handle);
                    request.ClientCertificates.Add(handle.GetCertificate2());
                }
            }
            if (proxy != null) {
                request.Proxy = proxy;
            }
            // With no content, neither a body, ContentType nor ContentLength is set.
            if (content != null) {
                request.ContentType = contentType;
                request.ContentLength = content.Length;
                using (System.IO.Stream requestStream = request.GetRequestStream()) {
                    requestStream.Write(content, 0, content.Length);
                }
            }
            using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse()) {
                // GetResponse throws WebException for error statuses, so this check catches
                // success codes other than OK, such as 204.
                if (response.StatusCode != System.Net.HttpStatusCode.OK) {
                    throw new System.Net.ProtocolViolationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898324702), response.StatusCode, expectedContentType != null ? ResourceStrings.ResolveString(1898420869) + expectedContentType + ResourceStrings.ResolveString(1898324739) : ResourceStrings.ResolveString(1898324748), url));
                }
                if (expectedContentType != null) {
                    // Exact mode needs equality. Otherwise an ordinal prefix match is enough, so
                    // an expected "text/xml" accepts "text/xml; charset=utf-8".
                    if (!(exactContentType ? response.ContentType == expectedContentType : response.ContentType.StartsWith(expectedContentType, System.StringComparison.Ordinal))) {
                        throw new System.Net.ProtocolViolationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898324780), response.ContentType, expectedContentType, url));
                    }
                }
                // An unknown length arrives as -1 and falls back to a growable buffer. A positive
                // length only presizes the buffer.
                int length = (int)response.ContentLength;
                byte[] data;
                using (System.IO.Stream responseStream = response.GetResponseStream()) {
                    using (System.IO.MemoryStream buffer = length > 0 ? new System.IO.MemoryStream(length) : new System.IO.MemoryStream()) {
                        responseStream.CopyTo(buffer);
                        data = buffer.ToArray();
                    }
                }
                string contentEncoding = response.ContentEncoding;
                if (contentEncoding != null && contentEncoding.Equals(ResourceStrings.ResolveString(1898319938), System.StringComparison.OrdinalIgnoreCase)) {
                    // When the encoding name matches a resource string, ignoring case, the body is
                    // read as ASCII text and Base64-decoded.
                    data = System.Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(data));
                }
                return data;
            }
        } finally {
            if (handles != null) {
                handles.ForEach(handle => handle.Dispose());
            }
        }
    }
}
