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

/// <summary>
/// Keeps every byte read from the source so the sequence can be replayed after Rewind. The last
/// buffered byte is always the source's current value.
/// </summary>
internal sealed class ReplayReader: DisposableBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int replayIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int lastIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<byte> buffer = new List<byte>(100);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool leaveOpen;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DisposableBase source;

    public ReplayReader(DisposableBase source, bool leaveOpen)
    {
        if (source == null)
            throw new ArgumentNullException(StringPool.GetString(-1530331673));
        if (source.GetSecondaryCode() < 0)
            throw new ArgumentException(StringPool.GetString(-1530314963), StringPool.GetString(-1530331654));
        this.source = source;
        this.leaveOpen = leaveOpen;
        AppendCurrent();
    }

    /// <summary>
    /// Mirrors the source's current value. A negative value means end of input and is not buffered.
    /// Both indexes then point at the newest entry, so the reader is no longer replaying.
    /// </summary>
    private void AppendCurrent()
    {
        SetSecondaryCode(source.GetSecondaryCode());
        if (GetSecondaryCode() >= 0)
            buffer.Add((byte) GetSecondaryCode());
        // With an empty buffer both indexes become -1, which Rewind and the read method treat as
        // nothing to replay.
        replayIndex = lastIndex = buffer.Count - 1;
    }

    protected override void ReleaseResources()
    {
        if (source != null)
        {
            if (!leaveOpen)
                source.Dispose();
            source = null;
        }
    }

    /// <summary>
    /// Buffered bytes are served before the source is advanced, so a rewound reader yields the same
    /// bytes again. Both paths raise the primary code by one per byte.
    /// </summary>
    public override bool __nb70fb233afed3fad58c02574()
    {
        if (replayIndex < lastIndex)
        {
            SetSecondaryCode(buffer[++replayIndex]);
            SetPrimaryCode(GetPrimaryCode() + 1);
            return true;
        }
        // The source is only advanced once this reader has not yet reached end, so a finished
        // reader never pulls from the source again.
        if ((GetSecondaryCode() >= 0) && source.__nb70fb233afed3fad58c02574())
        {
            AppendCurrent();
            SetPrimaryCode(GetPrimaryCode() + 1);
            return true;
        }
        if (GetSecondaryCode() >= 0)
            SetSecondaryCode(-1);
        return false;
    }

    /// <summary>
    /// Moves back to the first buffered byte and subtracts the replayed distance from the primary
    /// code. For example, a primary code of 10 with replayIndex 3 becomes 7. If replayIndex + 1
    /// exceeds the code, it clamps to 0 instead of going negative.
    /// </summary>
    public void Rewind()
    {
        if (replayIndex > -1)
        {
            SetPrimaryCode(((replayIndex + 1) > GetPrimaryCode()) ? 0 : GetPrimaryCode() - replayIndex);
            replayIndex = -1;
        }
        // With an empty buffer, replayIndex (-1) is not below lastIndex (-1), so the current value
        // is taken from the source. Otherwise it is the first buffered byte and replayIndex
        // becomes 0.
        SetSecondaryCode((replayIndex >= lastIndex) ? source.GetSecondaryCode() : buffer[++replayIndex]);
    }

    /// <summary>
    /// Drops the history but keeps the current byte as the new first entry. This is skipped at end
    /// of input, where there is no current byte to keep.
    /// </summary>
    public void RestartBuffer()
    {
        if (GetSecondaryCode() < 0)
            return;
        buffer.Clear();
        AppendCurrent();
    }

    /// <summary>
    /// The final buffered byte is left out of the range because it is the source's current value,
    /// which the source still supplies. With one byte or fewer there is nothing to prepend, and the
    /// source is returned as is.
    /// </summary>
    public DisposableBase ToReplaySource()
    {
        return (buffer.Count <= 1) ? source : new ChainedEnumerator(new ListRangeEnumerator(buffer, 0, buffer.Count - 1), source, leaveOpen);
    }

    public byte[] GetBytes()
    {
        return buffer.ToArray();
    }
}

internal sealed class ApiClient
{
    private readonly string baseUrl = StringPool.GetString(-1530322053);

    private string apiPath = StringPool.GetString(-1530322030);

    private readonly HttpClient httpClient;

    private readonly IWebProxy proxy;

    private readonly bool flag;

    private string token;

    private bool proxyLogged;

    private TextWriter logWriter;

    private string userAgent;

    public ApiClient(): this(null, null, false)
    {

    }

    public ApiClient(string url, IWebProxy proxy, bool flag)
    {
        if (!string.IsNullOrEmpty(url))
        {
            baseUrl = url;
            // Only one trailing separator is removed, because CreateRequest always inserts its own
            // separator between the base URL and the API path.
            if (baseUrl.EndsWith(StringPool.GetString(-1530321742)) || baseUrl.EndsWith(StringPool.GetString(-1530312421)))
                baseUrl = baseUrl.Remove(baseUrl.Length - 1);
        }
        this.proxy = proxy;
        this.flag = flag;
        httpClient = CreateHttpClient();
    }

    public string GetBaseUrl()
    {
        return baseUrl;
    }

    public IWebProxy Proxy
    {
        get
        {
            return proxy;
        }
    }

    public string GetUserAgent()
    {
        return userAgent;
    }

    private void StoreUserAgent(string value)
    {
        userAgent = value;
    }

    public string GetToken()
    {
        return token;
    }

    /// <summary>
    /// The API path depends on the token. Clearing the token restores the default path, so requests
    /// built afterwards change route.
    /// </summary>
    public void SetToken(string value)
    {
        token = value;
        apiPath = string.IsNullOrEmpty(token) ? StringPool.GetString(-1530322030) : StringPool.GetString(-1530322005) + token;
    }

    public TextWriter LogWriter
    {
        get
        {
            return logWriter;
        }
        // The proxy is fixed at construction, so the proxy details are logged only once, the first
        // time a writer is set.
        set
        {
            logWriter = value;
            LogProxy();
        }
    }

    public void SetUserAgent(string value)
    {
        if (string.IsNullOrEmpty(value))
            throw new ArgumentException(StringPool.GetString(-1530321992));
        StoreUserAgent(value);
    }

    public T GetJson<T>(string path, UrlQuery query)
    {
        using (var req = CreateRequest(path, StringPool.GetString(-1530265935), query))
            return JsonSerializer.Deserialize<T>(SendAndRead(req));
    }

    public void PostNoResponse<T>(string path, T body)
    {
        using (var req = CreateRequest(path, StringPool.GetString(-1530269374), null))
        {
            SetContent(body, req);
            using (Send(req))
            {
            }
        }
    }

    public TResponse PostJson<TRequest, TResponse>(string path, TRequest body)
    {
        using (var req = CreateRequest(path, StringPool.GetString(-1530269374), null))
        {
            SetContent(body, req);
            var response = SendAndRead(req);
            // When TResponse is string, the raw body is returned without JSON parsing.
            if (typeof(TResponse) == typeof(string))
                return (TResponse) (object) response;
            return JsonSerializer.Deserialize<TResponse>(response);
        }
    }

    public TResponse PutJson<TRequest, TResponse>(string path, TRequest body)
    {
        using (var req = CreateRequest(path, StringPool.GetString(-1530321972), null))
        {
            SetContent(body, req);
            var response = SendAndRead(req);
            if (typeof(TResponse) == typeof(string))
                return (TResponse) (object) response;
            return JsonSerializer.Deserialize<TResponse>(response);
        }
    }

    public void DeleteRequest(string path)
    {
        using (var req = CreateRequest(path, StringPool.GetString(-1530321984), null))
        {
            using (Send(req))
            {
            }
        }
    }

    private HttpRequestMessage CreateRequest(string path, string method, UrlQuery query)
    {
        var requestUri = $"{GetBaseUrl()}{StringPool.GetString(-1530321742)}{apiPath}{StringPool.GetString(-1530321742)}{path}";
        if (query != null)
            requestUri += query.ToString();
        return new HttpRequestMessage(new HttpMethod(method), requestUri)
        {
            Headers =
            {
                {StringPool.GetString(-1530321963), GetUserAgent()},
                {StringPool.GetString(-1530321951), StringPool.GetString(-1530321930)}
            }
        };
    }

    private void SetContent<T>(T body, HttpRequestMessage request)
    {
        string mediaType;
        string content;
        // A string body is sent as plain text unchanged, not serialized to JSON. Other bodies
        // become JSON, with null properties omitted.
        if (body is string stringContent)
        {
            mediaType = MediaTypes.TextPlain;
            content = stringContent;
        }
        else
        {
            mediaType = MediaTypes.ApplicationJson;
            content = JsonSerializer.Serialize(body, new JsonSerializerOptions
            {
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            });
        }

        LogWriter?.WriteLine(StringPool.GetString(-1530322917));
        LogWriter?.WriteLine(content);

        request.Content = new StringContent(content, Encoding.UTF8, mediaType);
    }

    /// <summary>
    /// Blocking on Result wraps failures in AggregateException, which is why both exception types
    /// are handled. Callers always see InvalidOperationException.
    /// </summary>
    private HttpResponseMessage Send(HttpRequestMessage request)
    {
        try
        {
            var response = httpClient.SendAsync(request).Result;
            LogWriter?.WriteLine(StringPool.GetString(-1530322905));
            LogWriter?.WriteLine(StringPool.GetString(-1530322893) + response.StatusCode);

            // The 401 check comes first, so an unauthorized reply gets its own message instead of
            // the generic status text.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                throw new InvalidOperationException(StringPool.GetString(-1530322855));

            // Any status outside 200–299 throws. A parsed error body adds its code and message. If
            // the body cannot be read, only the status and reason are reported.
            if ((int) response.StatusCode < 200 || (int) response.StatusCode >= 300)
            {
                if (TryReadError(response, out var error))
                    throw new InvalidOperationException($"{StringPool.GetString(-1530322813)}{(int) response.StatusCode}{StringPool.GetString(-1530322764)}{response.ReasonPhrase}{StringPool.GetString(-1530322738)}{error.Code}{StringPool.GetString(-1530322764)}{error.Message}");
                throw new InvalidOperationException($"{StringPool.GetString(-1530322813)}{(int) response.StatusCode}{StringPool.GetString(-1530322764)}{response.ReasonPhrase}");
            }

            return response;
        }
        catch (HttpRequestException e)
        {
            LogWriter?.WriteLine(StringPool.GetString(-1530322730));
            LogWriter?.WriteLine(e.Message);

            throw new InvalidOperationException(e.Message, e);
        }
        catch (AggregateException e)
        {
            Exception ce = null;
            // If several inner errors exist, the last HttpRequestException becomes the reported
            // cause. Without one, the first inner exception is used, or the aggregate itself.
            foreach (var error in e.InnerExceptions)
            {
                if (error is HttpRequestException)
                {
                    ce = error;
                    LogWriter?.WriteLine(StringPool.GetString(-1530322730));
                }
                LogWriter?.WriteLine(error.Message);
            }
            if (ce == null)
                ce = e.InnerException ?? e;
            throw new InvalidOperationException(ce.Message, ce);
        }
    }

    private string SendAndRead(HttpRequestMessage request)
    {
        using (var response = Send(request))
        {
            var result = response.Content.ReadAsStringAsync().Result;
            LogWriter?.WriteLine(StringPool.GetString(-1530322717));
            LogWriter?.WriteLine(result);
            return result;
        }
    }

    /// <summary>
    /// Every failure while reading or parsing the error body is swallowed. An error without a
    /// message counts as unreadable.
    /// </summary>
    private bool TryReadError(HttpResponseMessage response, out ErrorDetail error)
    {
        try
        {
            var content = response.Content.ReadAsStringAsync().Result;
            LogWriter?.WriteLine(StringPool.GetString(-1530322679));
            LogWriter?.WriteLine(content);
            error = (JsonSerializer.Deserialize<ErrorResponse>(content))?.Error;
            return !string.IsNullOrEmpty(error?.Message);
        }
        catch
        {
            error = null;
            return false;
        }
    }

    private HttpClient CreateHttpClient()
    {
        var handler = new HttpClientHandler();

        if (proxy != null)
        {
            handler.UseProxy = true;
            handler.Proxy = proxy;
        }

        return new HttpClient(handler);
    }

    private void LogProxy()
    {
        if ((LogWriter == null) || (proxy == null) || proxyLogged)
            return;
        proxyLogged = true;

        LogWriter.WriteLine(StringPool.GetString(-1530322647));

        if (proxy is WebProxy webProxy)
        {
            LogWriter.WriteLine(StringPool.GetString(-1530322575) + (webProxy.Address?.ToString() ?? StringPool.GetString(-1530322529)));
            LogWriter.WriteLine(StringPool.GetString(-1530322517) + ((webProxy.UseDefaultCredentials || (webProxy.Credentials != null)) ? StringPool.GetString(-1530322496) : StringPool.GetString(-1530322481)));
        }
    }
}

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

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class DateTimeOffsetParsing
{
    public static bool TryParseOffset(string input, IFormatProvider formatProvider, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParse(input, formatProvider, DateTimeStyles.None, out result);
    }

    public static bool TryParseOffset(ReadOnlySpan<char> input, IFormatProvider formatProvider, out DateTimeOffset result)
    {
        // These overloads turn spans into strings and call the string-based DateTimeOffset
        // parsers. A null provider means the current culture.
        return DateTimeOffset.TryParse(input.ToString(), formatProvider, DateTimeStyles.None, out result);
    }

    public static bool TryParseOffset(ReadOnlySpan<char> input, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParse(input.ToString(), null, DateTimeStyles.None, out result);
    }

    public static bool TryParseOffset(ReadOnlySpan<char> input, IFormatProvider formatProvider, DateTimeStyles styles, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParse(input.ToString(), formatProvider, styles, out result);
    }

    public static bool TryParseOffsetExact(ReadOnlySpan<char> input, string format, IFormatProvider formatProvider, DateTimeStyles styles, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParseExact(input.ToString(), format, formatProvider, styles, out result);
    }

    public static bool TryParseOffsetExact(ReadOnlySpan<char> input, ReadOnlySpan<char> format, IFormatProvider formatProvider, DateTimeStyles styles, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParseExact(input.ToString(), format.ToString(), formatProvider, styles, out result);
    }
}

internal sealed class CertificateWrapper: ICertificateSource, IEquatable<CertificateWrapper>, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ICertificateSource source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private X509Certificate2 certificate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool ownsCertificate;

    public CertificateWrapper(ICertificateSource item)
    {
        source = item;
    }

    /// <summary>
    /// The certificate is created on first use and cached. Equals, GetHashCode and ToString
    /// therefore also create it, and all of them throw after Dispose.
    /// </summary>
    public X509Certificate2 GetCertificate()
    {
        if (disposed)
            throw new ObjectDisposedException(StringPool.GetString(-1530268056));
        // ownsCertificate records whether this wrapper created the instance. Only then does
        // Dispose reset it.
        if (certificate == null)
            certificate = CreateCertificate(source.__nea576b658e3274be8f561f88(), source.__n27e2c702f0bf5a8f22802bb5(), source.__n5a7d07f43226de30d869101b(), out ownsCertificate);
        return certificate;
    }

    public AsymmetricAlgorithm GetPrivateKey()
    {
        if (disposed)
            throw new ObjectDisposedException(StringPool.GetString(-1530268038));
        return null;
    }

    public override bool Equals(object obj)
    {
        return (obj is CertificateWrapper other) && Equals(other);
    }

    public bool Equals(CertificateWrapper other)
    {
        return (other != null) && GetCertificate().Equals(other.GetCertificate());
    }

    public override int GetHashCode()
    {
        return GetCertificate().GetHashCode();
    }

    public override string ToString()
    {
        return GetCertificate().ToString();
    }

    public void Dispose()
    {
        if (disposed)
            return;
        disposed = true;
        if (certificate != null)
        {
            if (ownsCertificate)
                certificate.Reset();
            certificate = null;
        }
    }

    private static X509Certificate2 CreateCertificate(object certificateData, object passwordData, X509KeyStorageFlags storageFlags, out bool ownsResult)
    {
        ownsResult = true;
        switch (certificateData)
        {
            case X509Certificate2 x509Certificate:
                // A certificate passed in directly belongs to the caller, so it is not reset on
                // Dispose.
                ownsResult = false;
                return x509Certificate;
            case CspParameters cspParameters:
                return CryptoProvider.ManagedProvider.__n95100b5ace9e6f3153f24eb0(cspParameters);
            case byte[] certBlob:
                switch (passwordData)
                {
                    case char[] passwordArray:
                        {
                            // The char array is copied into a SecureString that is disposed right
                            // after the constructor returns.
                            using (var password = new SecureString())
                            {
                                for (int i = 0; i < passwordArray.Length; ++i)
                                    password.AppendChar(passwordArray[i]);
                                return new X509Certificate2(certBlob, password, storageFlags);
                            }
                        }
                    case string passwordString:
                        return new X509Certificate2(certBlob, passwordString, storageFlags);
                    case SecureString password:
                        return new X509Certificate2(certBlob, password, storageFlags);
                    case null:
                        return new X509Certificate2(certBlob);
                    // An unsupported password type yields null rather than an exception, and so do
                    // unsupported certificate data types.
                    default:
                        return null;
                }
            case string certFileName:
                switch (passwordData)
                {
                    case char[] passwordArray:
                        {
                            using (var password = new SecureString())
                            {
                                for (int i = 0; i < passwordArray.Length; ++i)
                                    password.AppendChar(passwordArray[i]);
                                return new X509Certificate2(certFileName, password, storageFlags);
                            }
                        }
                    case string passwordString:
                        return new X509Certificate2(certFileName, passwordString, storageFlags);
                    case SecureString password:
                        return new X509Certificate2(certFileName, password, storageFlags);
                    case null:
                        return new X509Certificate2(certFileName);
                    default:
                        return null;
                }
            default:
                return null;
        }
    }

    object ICertificateSource.__nea576b658e3274be8f561f88()
    {
        return source.__nea576b658e3274be8f561f88();
    }

    object ICertificateSource.__n27e2c702f0bf5a8f22802bb5()
    {
        return source.__n27e2c702f0bf5a8f22802bb5();
    }

    X509KeyStorageFlags ICertificateSource.__n5a7d07f43226de30d869101b()
    {
        return source.__n5a7d07f43226de30d869101b();
    }

    bool ICertificateSource.__n1eb69dcb1272c4849cb6d1ef()
    {
        return source.__n1eb69dcb1272c4849cb6d1ef();
    }

    bool ICertificateSource.__n9badbed74c9fa47ebae06e1c()
    {
        return source.__n9badbed74c9fa47ebae06e1c();
    }

    bool ICertificateSource.__nc92b9887171d8fd6c506ef1d()
    {
        return source.__nc92b9887171d8fd6c506ef1d();
    }

    bool ICertificateSource.__n95bab5e6968ea053958d5c03()
    {
        return source.__n95bab5e6968ea053958d5c03();
    }

    bool ICertificateSource.__n5efa81cc7c98ac250e9f84d6()
    {
        return source.__n5efa81cc7c98ac250e9f84d6();
    }

    byte[] ICertificateSource.__n6181d79f49bbaee4c63fa810(byte[] data, string hashAlgorithm, object options)
    {
        return source.__n6181d79f49bbaee4c63fa810(data, hashAlgorithm, options);
    }

    bool ICertificateSource.__na9bcca6c6d79cfb0d989b19d(byte[] data, byte[] signature, string hashAlgorithm, object options)
    {
        return source.__na9bcca6c6d79cfb0d989b19d(data, signature, hashAlgorithm, options);
    }
}

internal sealed class PositionTrackingReader: CharSourceBase, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stream stream;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int nextByte;

    /// <summary>
    /// Starting as a line feed makes the first Read begin line 0 at column 1.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int currentByte = '\n';

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long position;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int lineNumber = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int columnNumber = -1;

    public PositionTrackingReader(Stream stream, bool leaveOpen)
    {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
        nextByte = this.stream.ReadByte();
    }

    public Stream BaseStream
    {
        get
        {
            return stream;
        }
    }

    public long Position
    {
        get
        {
            return position;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public int LineNumber
    {
        get
        {
            return lineNumber;
        }
    }

    public int ColumnNumber
    {
        get
        {
            return columnNumber;
        }
    }

    public int __n10692b3ba72f200dcded9057()
    {
        return nextByte;
    }

    /// <summary>
    /// Line breaks are detected on the value being left behind. A CR followed by LF counts once, at
    /// the LF, so CR, LF and CRLF each advance the line by one. For example, "a\r\nb" puts 'a' on
    /// line 0 and 'b' on line 1, column 1.
    /// </summary>
    public int Read()
    {
        // At end of input, the negative look-ahead value is returned, and position and line stay
        // unchanged.
        if (nextByte >= 0)
        {
            var value = currentByte;
            currentByte = nextByte;
            nextByte = stream.ReadByte();
            if ((value == '\n') || ((value == '\r') && (currentByte != '\n')))
            {
                ++lineNumber;
                columnNumber = 0;
            }
            ++position;
            columnNumber++;
            return currentByte;
        }
        return nextByte;
    }

    /// <summary>
    /// Replacing the look-ahead value changes what the next Read returns and whether it treats the
    /// input as ended.
    /// </summary>
    public void SetPeekByte(int value)
    {
        nextByte = value;
    }

    public new void Dispose()
    {
        if (!leaveOpen && (stream != null))
        {
            stream.Dispose();
            stream = null;
        }
    }
}
