/*
 * Reads a URI's scheme, checks it against two table strings, and performs one web request that
 * returns the response body as bytes. SendHttpRequest builds an HttpWebRequest and adds an
 * Authorization header from either a user name and password or a ready value. It then attaches
 * client certificates and a proxy, and writes any body. Before reading the body it requires status
 * OK and, optionally, a matching content type. Certificate wrappers created for the request are
 * kept in a list and disposed in the finally block, whether the call returns or throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class HttpRequestHelper//URI網絡處理
{
    /// <summary>
    /// 獲取指定uri的scheme字段值，如: 填寫 "http://www.host.example" 則返回 "http" 
    /// </summary>
    public static string GetUriScheme(string uri)
    {
        // UriBuilder fills in a default scheme when the string has none, and throws when the
        // string cannot be parsed.
        return new System.UriBuilder(uri).Scheme;
    }
    /// <summary>
    /// 判斷uri的scheme是否為兩種網絡協議之一
    /// </summary>
    public static bool IsWebScheme(string uri)
    {
        string scheme = GetUriScheme(uri);
        // The comparison is ordinal and case-sensitive against the two table strings; any other
        // scheme gives false.
        if (scheme == StringTable.bvwc(-1060773288) ||
            scheme == StringTable.bvwc(-1060773293))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 發送網絡請求
    /// </summary>
    public static byte[] SendHttpRequest(string uri, string method, string contentType, byte[] content, string userName, string password, string authorization, IList<Certificate> clientCertificates, System.Net.IWebProxy webProxy, string expectedResponseContentType, bool isExpectedResponseContentTypeExact)
    {
        List<CertificateWithKey> list = null;
        try
        {
            System.Net.HttpWebRequest webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);

            webRequest.Method = method;

            // The user name and password are used only when both are non-empty; otherwise a
            // non-empty authorization value is sent after its own prefix. With neither, no header
            // is added. The credentials are joined with a table separator, UTF-8 encoded, then
            // Base64 encoded.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
                webRequest.Headers.Add(System.Net.HttpRequestHeader.Authorization, StringTable.bvwc(-1060772953) + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userName + StringTable.bvwc(-1060707658) + password)));

            else if (!string.IsNullOrEmpty(authorization))
                webRequest.Headers.Add(System.Net.HttpRequestHeader.Authorization, StringTable.bvwc(-1060772940) + authorization);

            if (clientCertificates != null && clientCertificates.Count > 0)
            {
                // The wrappers are kept so the finally block can dispose them after the response
                // is read.
                list = new List<CertificateWithKey>();
                foreach (Certificate clientCertificate in clientCertificates)
                {
                    CertificateWithKey remoteCertificateStore = new CertificateWithKey(clientCertificate);
                    list.Add(remoteCertificateStore);
                    webRequest.ClientCertificates.Add((System.Security.Cryptography.X509Certificates.X509Certificate)remoteCertificateStore.GetCertificate());
                }
            }

            if (webProxy != null)
                webRequest.Proxy = webProxy;

            // The body is written only when content is not null, and an empty array still sends
            // ContentLength 0. Without content, contentType is not applied.
            if (content != null)
            {
                webRequest.ContentType = contentType;
                webRequest.ContentLength = content.Length;
                using (System.IO.Stream requestStream = webRequest.GetRequestStream())
                    requestStream.Write(content, 0, content.Length);
            }

            using (System.Net.HttpWebResponse webResponse = (System.Net.HttpWebResponse)webRequest.GetResponse())
            {
                // Any status other than OK throws a ProtocolViolationException. GetResponse may
                // already throw a WebException for error statuses before this check.
                if (webResponse.StatusCode != System.Net.HttpStatusCode.OK)
                    throw new System.Net.ProtocolViolationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.bvwc(-1060772982), webResponse.StatusCode, (expectedResponseContentType != null ? StringTable.bvwc(-1060723206) + expectedResponseContentType + StringTable.bvwc(-1060773073) : (StringTable.bvwc(-1060772904))), uri));

                // In exact mode the whole content type must match. Otherwise an ordinal prefix
                // match is enough, so an expected "text/xml" accepts "text/xml; charset=utf-8".
                if (expectedResponseContentType != null && (isExpectedResponseContentTypeExact ? webResponse.ContentType != expectedResponseContentType : !webResponse.ContentType.StartsWith(expectedResponseContentType, StringComparison.Ordinal)))
                    throw new System.Net.ProtocolViolationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.bvwc(-1060773064), webResponse.ContentType, expectedResponseContentType, uri));

                // ContentLength is -1 when unknown, so only a positive value presizes the
                // MemoryStream. For example, 2048 gives an initial capacity of 2048, while -1 uses
                // a growing stream.
                int contentLength = (int)webResponse.ContentLength;

                byte[] result;
                using (System.IO.Stream responseStream = webResponse.GetResponseStream())
                using (MemoryStream memoryStream = contentLength > 0 ? new MemoryStream(contentLength) : new MemoryStream())
                {
                    responseStream.CopyTo(memoryStream);
                    result = memoryStream.ToArray();
                }

                string contentEncoding = webResponse.ContentEncoding;
                // When the content encoding equals a table string, ignoring case, the bytes are
                // read as ASCII text and Base64 decoded before returning.
                if (contentEncoding != null && contentEncoding.Equals(StringTable.bvwc(-1060883179), StringComparison.OrdinalIgnoreCase))
                    result = Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(result));

                return result;
            }
        }
        finally
        {
            // Disposal also runs when creating, sending or reading the request throws; the list
            // stays null when no certificates were given.
            if (list != null)
                list.ForEach((item) => item.Dispose());
        }
    }
}
