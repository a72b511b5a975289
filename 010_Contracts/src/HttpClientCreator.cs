using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Contracts.Data;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using Polly.Extensions.Http;

namespace Contracts
{
  /// <summary>
  /// Every call reads and adds to one shared service collection, so registrations build up across
  /// calls until ClearServices empties it.
  /// </summary>
  public static class HttpClientCreator
  {
    #region Public functions
    #region CreateHttpClient

      /// <summary>
      /// Creates an HttpClient. This approach is pre .NET Core 3.0.
      /// </summary>
      /// <param name="client_name">Name of the http client.</param>
      /// <param name="logger">Instance of a logger to be called in the client retry policy.</param>
      /// <returns>The new HttpClient instance.</returns>
      /// <param name="base_address">Base address for the client.</param>
      public static HttpClient CreateHttpClient(string client_name = "Default HttpClient", ILogger logger = null, Uri base_address = null)
      {
        // A null base address skips the check and leaves the client with no base address.
        if (base_address != null)
        {
          CheckBaseAddress(base_address);
        }

        // Build the service provider and get the client factory from it.
        IServiceProvider provider = _service_collection.BuildServiceProvider();
        // No factory is registered until the first AddHttpClient call, so the first call always
        // takes the registration path below.
        IHttpClientFactory httpClientFactory = provider.GetService<IHttpClientFactory>();

        // Return the HTTP client.
        HttpClient result = _registered_names.Contains(client_name) ? httpClientFactory?.CreateClient(client_name) : null;
        // Once a client with this name has been registered, later calls for it end here and only
        // set the header and base address.
        if (result != null)
        {
          result.DefaultRequestHeaders?.Add("User-Agent", "oblazoSynergy/6.0 (https://www.product-site.example/)");
          // This overwrites whatever the registration configured, including with null.
          result.BaseAddress = base_address;
          return result;
        }

        // This registration lives in the shared collection, so it applies to every later client
        // with this name.
        IHttpClientBuilder builder = _service_collection.AddHttpClient(client_name).
          ConfigureHttpClient(client =>
          {
            client.BaseAddress = base_address;
          });

        // If an alternative handler to be configured replace this with the suitable configure.
        if (_custom_handler != null)
        {
          // Every primary handler built for this name is the single instance given to
          // SetCustomHandler.
          builder.ConfigurePrimaryHttpMessageHandler(() => _custom_handler).
            SetHandlerLifetime(Timeout.InfiniteTimeSpan);
        }

        // Add the retry policy to the builder.
        builder.AddPolicyHandler((services, request) => HttpPolicyExtensions.HandleTransientHttpError().
          WaitAndRetryAsync(_default_retry));

        _registered_names.Add(client_name);

        // Build the service provider, then create and return the HTTP client.
        provider = _service_collection.BuildServiceProvider();
        // The provider built earlier does not include the registration just added, so it is built
        // again.
        httpClientFactory = provider.GetService<IHttpClientFactory>();
        return httpClientFactory.CreateClient(client_name);
      }

      /// <summary>
      /// Creates an HttpClient. This approach is .NET Core 3.0.
      /// </summary>
      /// <param name="logger">Instance of a logger to be called in the client retry policy.</param>
      /// <param name="base_address">Base address for the client.</param>
      /// <returns>> An HttpClient using the type of type T.</returns>
      public static T CreateHttpClient<T>(ILogger logger = null, Uri base_address = null, TimeSpan[] retry = null, Dictionary<string, string> cookies = null, object extra_data = null)
        where T : HttpClientBase
      {
        if (base_address != null)
        {
          CheckBaseAddress(base_address);
        }

        // Build the service provider and get the typed client from it.
        IServiceProvider provider = _service_collection.BuildServiceProvider();
        // A typed client resolves only after AddHttpClient<T> has registered T, so the first
        // request for each T returns null here.
        T result = provider.GetService<T>();
        if (result != null)
        {
          // Add required headers before returning the client.
          result.HttpClient.DefaultRequestHeaders?.Add("User-Agent", "oblazoSynergy/6.0 (https://www.product-site.example/)");
          // On this path the retry and cookies arguments are not applied; they only take effect
          // when T is first registered.
          result.HttpClient.BaseAddress = base_address;
          return result;
        }

        // Create the builder and configure the HTTP client and message handler.
        IHttpClientBuilder builder = _service_collection.AddHttpClient<T>().
          ConfigureHttpClient(client =>
          {
            client.BaseAddress = base_address;
          }).
          AddPolicyHandler((services, request) => HttpPolicyExtensions.HandleTransientHttpError().
            WaitAndRetryAsync(retry ?? _default_retry));

        // Without cookies the factory's default primary handler is used.
        if(cookies != null)
        {
          // Additional cookies that the caller wants to include (e.g. prompt details in Cognos case).
          builder.ConfigurePrimaryHttpMessageHandler(() =>
          {
            // The factory calls this for every handler it builds, so each handler gets its own
            // container filled with the same cookies.
            HttpClientHandler handler = new HttpClientHandler()
            {
              UseCookies = true,
              CookieContainer = new CookieContainer()
            };

            // Add these cookies for each request - will expire when connection closes.
            foreach(KeyValuePair<string, string> cookie in cookies)
            {
              // CookieContainer.Add throws on a null Uri, so cookies need a non-null base address.
              handler.CookieContainer.Add(base_address, new Cookie(cookie.Key, cookie.Value));
            }

            return handler;
          });
        }

        // Build the configured service provider and return the client.
        provider = _service_collection.BuildServiceProvider();
        // The factory builds T through its constructor, which gets the configured HttpClient with
        // the retry handler.
        return provider.GetService<T>();
      }
      #endregion CreateHttpClient
    #endregion Public functions

    #region Private functions
      /// <summary>
      /// Checks the base address meets the required criteria.
      /// </summary>
      /// <param name="base_address">Base address to check.</param>
      private static void CheckBaseAddress(Uri base_address)
      {
        // This has to run before Scheme is read, because Uri.Scheme throws on a relative URI.
        if (!base_address.IsAbsoluteUri)
        {
          // throw an exception
          throw new ArgumentException("Base address must be an absolute URI");
        }

        string scheme = base_address.Scheme;
        if ((string.Compare("http", scheme, StringComparison.OrdinalIgnoreCase) != 0) &&
            (string.Compare("https", scheme, StringComparison.OrdinalIgnoreCase) != 0))
        {
          // throw an exception
          throw new ArgumentException("Base address must be an HTTP or HTTPS address");
        }
      }

      /// <summary>
      /// Logs the results of the end of each retry attempt.
      /// </summary>
      /// <param name="outcome">The results of the request call.</param>
      /// <param name="retry_attempt">Attempt number for this retry.</param>
      /// <param name="logger">Logger object to do the actual logging.</param>
      private static void LogOutcome(DelegateResult<HttpResponseMessage> outcome, int retry_attempt, ILogger logger)
      {
        string exception = string.Empty;
        if(outcome.Exception != null)
        {
          // Log the exception.
          exception = LogExceptions(outcome.Exception);
        }

        if(outcome.Result?.StatusCode != null)
        {
          // Log the status code.
          exception += $"Status Code: {outcome.Result.StatusCode}";
        }

        if(logger != null)
        {
          // And log the above.
          logger.LogMessage($"Request failed with error :- {exception} (attempt {retry_attempt}/3)", LogLevel.General);
        }
      }

      /// <summary>
      /// Log any exceptions (including inner exceptions).
      /// </summary>
      /// <param name="e">Exception to log.</param>
      /// <returns>A string that contains the exception messages.</returns>
      private static string LogExceptions(Exception e)
      {
        string result = e.Message;
        Exception inner = e.InnerException;
        while (inner != null)
        {
          // The outer message is always kept first, so outer "A" with inner "B" gives "A Aggregate
          // Inner Exception: B ".
          result = result == string.Empty ? $"Inner Exception: {inner.Message} " : $"{result} Aggregate Inner Exception: {inner.Message} ";
          inner = inner.InnerException;
        }

        return result;
      }
    #endregion Private functions

  #region Public functions
    /// <summary>
    /// This affects only named clients registered after the call; clients that are already
    /// registered keep their handler.
    /// </summary>
    public static void SetCustomHandler(HttpMessageHandler custom_handler)
    {
      _custom_handler = custom_handler;
    }
  #endregion Public functions

  #region Internal functions
    /// <summary>
    /// After this the factory is gone too, so the next call registers its client and retry policy
    /// again.
    /// </summary>
    internal static void ClearServices()
    {
      // Clear the stored services in order to create and process a new request
      _service_collection.Clear();
      _registered_names.Clear();
    }
  #endregion Internal functions

  #region Private members
    private static readonly ServiceCollection _service_collection = new ServiceCollection();
    /// <summary>
    /// Three retries after 2, 4 and 8 seconds, up to 14 seconds of waiting on top of the first try.
    /// </summary>
    private static readonly TimeSpan[] _default_retry = { TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(4), TimeSpan.FromSeconds(8) };
    private static HttpMessageHandler _custom_handler = null;
    private static readonly HashSet<string> _registered_names = new HashSet<string>();
  #endregion Private members
}
}
