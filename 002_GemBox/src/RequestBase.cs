/*
 * Abstract base for named requests whose subclasses turn a byte payload into a result through
 * Process. Create picks the concrete type from the URI's scheme: two schemes map to ProxyRequest
 * and one to ExchangeClient. Any other scheme throws InvalidOperationException naming the scheme
 * and URI.
 */
using System;
internal abstract class RequestBase : SignerIdentity
{
  private readonly string name;
  protected RequestBase(string name)
  {
    this.name = name;
  }
  public string GetName()
  {
    return this.name;
  }
  public static RequestBase Create(string uri)
  {
    string scheme = HttpRequestHelper.GetUriScheme(uri);
    if (scheme == ResourceStrings.ResolveString(1898324620) || scheme == ResourceStrings.ResolveString(1898324615))
      return new ProxyRequest(uri);
    if (scheme == ResourceStrings.ResolveString(1898324189))
      return new ExchangeClient(uri);
    throw new System.InvalidOperationException(string.Format((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898324183), (object) scheme, (object) uri));
  }
  public abstract byte[] Process(byte[] data);
}
