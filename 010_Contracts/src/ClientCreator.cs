using System;
using System.Net.Http;
using Contracts.Data;

namespace Contracts
{
  /// <summary>
  /// Interface to hide external HTTP client creation (don't want to have to reference Contracts outside of this API).
  /// </summary>
  public class ClientCreator : IClientCreator
  {
    /// <summary>
    /// Creates the http client.
    /// </summary>
    /// <param name="client_name">Name of the client.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="base_address">The base address.</param>
    /// <returns>A newly created HTTP client.</returns>
    public HttpClient Create(string client_name, ILogger logger, Uri base_address)
    {
      // Internal creator handler.
      return HttpClientCreator.CreateHttpClient(client_name, logger, base_address);
    }

    /// <summary>
    /// Clears the services.
    /// </summary>
    public void ClearServices()
    {
      // The next Create registers its named client and retry policy again.
      HttpClientCreator.ClearServices();
    }
  }
}
