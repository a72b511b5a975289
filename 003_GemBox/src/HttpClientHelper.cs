/*
 * Makes one synchronous HttpWebRequest and returns the whole response body. The request can carry
 * credentials or a token in the Authorization header, client certificates, a proxy and a body. The
 * response must have status 200 and, if requested, a matching content type. The body is
 * base64-decoded when its content encoding matches a string-table value. Certificate handles
 * created for the request are disposed in the outer finally, after the response has been read or
 * after any failure.
 */
using System;

internal static class HttpClientHelper
{
    /// <summary>
    /// UriBuilder assumes http when the string has no scheme and throws UriFormatException on text
    /// it cannot parse.
    /// </summary>
    public static string GetScheme(string url)
    {
        return new System.UriBuilder(url).Scheme;
    }

    public static bool IsHttpUrl(string url)
    {
        // The scheme must equal one of two string-table labels exactly.
        string scheme = GetScheme(url);

        return scheme == StringTable.GetLabel(-535781281) ||
            scheme == StringTable.GetLabel(-535781302);
    }

    public static byte[] SendHttpRequest(string url, string method, string contentType, byte[] content, string userName, string password, string token,
        System.Collections.Generic.IList<ICertificateProvider> certificateProviders, System.Net.IWebProxy proxy, string expectedContentType, bool exactContentType)
    {
        System.Collections.Generic.List<CertificateHandle> certificates = null;

        try
        {
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            request.Method = method;

            // A user name and password take precedence over the token, and both must be non-empty;
            // they are joined with a separator, UTF-8 encoded and base64-encoded after a
            // string-table prefix.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
            {
                request.Headers.Add(System.Net.HttpRequestHeader.Authorization, StringTable.GetLabel(-535781306) +
                    System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userName + StringTable.GetLabel(-535622782) + password)));
            }
            else if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Add(System.Net.HttpRequestHeader.Authorization, StringTable.GetLabel(-535781261) + token);
            }

            // Each provider is wrapped in a handle and listed before its certificate is fetched,
            // so the finally block disposes it even if GetCertificate throws.
            if (certificateProviders != null && certificateProviders.Count > 0)
            {
                certificates = new System.Collections.Generic.List<CertificateHandle>();
                foreach (var provider in certificateProviders)
                {
                    CertificateHandle certificate = new CertificateHandle(provider);

                    certificates.Add(certificate);
                    request.ClientCertificates.Add(certificate.GetCertificate());
                }
            }

            if (proxy != null)
            {
                request.Proxy = proxy;
            }

            // ContentType and ContentLength must be set before GetRequestStream, because
            // HttpWebRequest rejects header changes once the body stream is open.
            if (content != null)
            {
                request.ContentType = contentType;
                request.ContentLength = content.Length;

                var requestStream = request.GetRequestStream();
                try
                {
                    requestStream.Write(content, 0, content.Length);
                }
                finally
                {
                    if (requestStream != null)
                        ((IDisposable)requestStream).Dispose();
                }
            }

            // GetResponse throws WebException for error statuses, so the check below catches the
            // other non-200 results that still produce a response.
            var response = (System.Net.HttpWebResponse)request.GetResponse();
            try
            {
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // The message is built from the status code, an optional fragment naming the
                    // expected content type, and the URL.
                    throw new System.Net.ProtocolViolationException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        StringTable.GetLabel(-535781279),
                        response.StatusCode, expectedContentType != null ? StringTable.GetLabel(-535606213) + expectedContentType + StringTable.GetLabel(-535780402) : StringTable.GetLabel(-535780385),
                        url));
                }

                if (expectedContentType != null)
                {
                    // Exact mode needs full equality; otherwise an ordinal prefix match lets
                    // "application/json" accept "application/json; charset=utf-8".
                    if (!(exactContentType ? response.ContentType == expectedContentType :
                        response.ContentType.StartsWith(expectedContentType, StringComparison.Ordinal)))
                    {
                        throw new System.Net.ProtocolViolationException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                            StringTable.GetLabel(-535780353),
                            response.ContentType, expectedContentType, url));
                    }
                }

                // ContentLength is -1 when the length is unknown, so it is used only as a positive
                // initial capacity for the buffer.
                var contentLength = (int)response.ContentLength;
                byte[] data;
                using (var responseStream = response.GetResponseStream())
                using (var memoryStream = contentLength > 0 ? new System.IO.MemoryStream(contentLength) : new System.IO.MemoryStream())
                {
                    responseStream.CopyTo(memoryStream);
                    data = memoryStream.ToArray();
                }

                var encoding = response.ContentEncoding;
                // The body bytes are read as ASCII text, then decoded from base64 when the
                // encoding label matches case-insensitively.
                if (encoding != null && encoding.Equals(StringTable.GetLabel(-535792218), StringComparison.OrdinalIgnoreCase))
                {
                    data = Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(data));
                }

                return data;
            }
            finally
            {
                if (response != null)
                    ((System.IDisposable)response).Dispose();
            }
        }
        finally
        {
            if (certificates != null)
                certificates.ForEach(certificate => certificate.Dispose());
        }
    }
}
