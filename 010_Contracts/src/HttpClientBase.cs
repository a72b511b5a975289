/*
 * Abstract base class that holds the HttpClient passed to its constructor and adds a fixed
 * User-Agent header to it.
 */
using System.Net.Http;

namespace Contracts
{
  public abstract class HttpClientBase
  {
    protected HttpClientBase(HttpClient http_client)
    {
      HttpClient = http_client;
      HttpClient.DefaultRequestHeaders.Add("User-Agent", "oblazoSynergy/6.0");
    }

    public HttpClient HttpClient { get; }
  }
}
