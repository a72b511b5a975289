using GemBox.Email.Mime;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
internal static class WebRequestHelper
{
    public static string GetScheme(string url)
    {
        return new UriBuilder(url).Scheme;
    }

    public static bool IsHttpScheme(string url)
    {
        var value = GetScheme(url);
        if ((value == StringPool.GetString(-1530269295)) || (value == StringPool.GetString(-1530269276)))
            return true;
        return false;
    }

    public static byte[] SendWebRequest
        (string url, string method, string contentType, byte[] content, string userName, string password, string bearerToken, IList<ICertificateSource> certificates, IWebProxy proxy, string expectedContentType, bool exactContentType)
    {
        List<CertificateWrapper> certificatesKeyPairs = null;
        try
        {
            var req = (HttpWebRequest) WebRequest.Create(url);
            req.Method = method;

            // Basic credentials take precedence over a bearer token, and both the user name and
            // the password must be non-empty for them to be used.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
                req.Headers.Add(HttpRequestHeader.Authorization, StringPool.GetString(-1530269256) + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + StringPool.GetString(-1530269235) + password)));
            else if (!string.IsNullOrEmpty(bearerToken))
                req.Headers.Add(HttpRequestHeader.Authorization, StringPool.GetString(-1530269243) + bearerToken);

            // The wrappers are kept so that the finally block disposes them after the response is
            // read. Any certificate a wrapper created lives only for this request.
            if (certificates != null && certificates.Count > 0)
            {
                certificatesKeyPairs = new List<CertificateWrapper>();
                foreach (var cert in certificates)
                {
                    var adapter = new CertificateWrapper(cert);
                    certificatesKeyPairs.Add(adapter);
                    req.ClientCertificates.Add(adapter.GetCertificate());
                }
            }
            if (proxy != null)
                req.Proxy = proxy;

            if (content != null)
            {
                req.ContentType = contentType;
                req.ContentLength = content.Length;
                using (var stream = req.GetRequestStream())
                    stream.Write(content, 0, content.Length);
            }

            using (var response = (HttpWebResponse) req.GetResponse())
            {
                // Only 200 is accepted, so a successful status such as 204 still throws.
                if (response.StatusCode != HttpStatusCode.OK)
                    throw new ProtocolViolationException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530269221), response.StatusCode, (expectedContentType != null) ? StringPool.GetString(-1530266056) + expectedContentType + StringPool.GetString(-1530266064) : StringPool.GetString(-1530266071), url));

                if (expectedContentType != null)
                {
                    // The exact mode requires equality. Otherwise a prefix match lets parameters
                    // such as a charset follow the expected type.
                    if (exactContentType ? response.ContentType != expectedContentType : !response.ContentType.StartsWith(expectedContentType, StringComparison.Ordinal))
                        throw new ProtocolViolationException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530266047), response.ContentType, expectedContentType, url));
                }

                // ContentLength is -1 when the length is unknown, so presizing the stream happens
                // only for positive values.
                var contentLength = (int) response.ContentLength;
                using (var responseStreamToRead = response.GetResponseStream())
                using (var memoryStream = (contentLength > 0) ? new MemoryStream(contentLength) : new MemoryStream())
                {
                    responseStreamToRead.CopyTo(memoryStream);
                    var retVal = memoryStream.ToArray();
                    // A matching content encoding means the body is ASCII text holding base64,
                    // which is decoded before returning.
                    if (response.ContentEncoding is string contentEncoding && contentEncoding.Equals(StringPool.GetString(-1530265924), StringComparison.OrdinalIgnoreCase))
                        retVal = Convert.FromBase64String(Encoding.ASCII.GetString(retVal));
                    return retVal;
                }
            }
        }
        finally
        {
            certificatesKeyPairs?.ForEach(item => item.Dispose());
        }
    }
}
