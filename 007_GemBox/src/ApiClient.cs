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
