/*
 * Keeps an endpoint, auth token, client id, a list of ICryptoProvider attachments and an optional
 * IWebProxy, and sends them with the given data in BuildPayload. The attachment list is created
 * once and returned by reference, so callers fill it in place.
 */
using System.Collections.Generic;

internal sealed class ProxyRequest : RequestBase
{
	private string? endpoint;

	private string? authToken;

	private string? clientId;

	private readonly IList<ICryptoProvider> attachments = new List<ICryptoProvider>();

	private System.Net.IWebProxy? proxy;

	internal ProxyRequest(string name)
		: base(name)
	{
	}

	public string? GetEndpoint()
	{
		return endpoint;
	}

	public void SetEndpoint(string? value)
	{
		endpoint = value;
	}

	public string? GetAuthToken()
	{
		return authToken;
	}

	public void SetAuthToken(string? value)
	{
		authToken = value;
	}

	public string? GetClientId()
	{
		return clientId;
	}

	public void SetClientId(string? value)
	{
		clientId = value;
	}

	public IList<ICryptoProvider> GetAttachments()
	{
		return attachments;
	}

	public System.Net.IWebProxy? GetProxy()
	{
		return proxy;
	}

	public void SetProxy(System.Net.IWebProxy? value)
	{
		proxy = value;
	}

	public override byte[] BuildPayload(byte[] data)
	{
		// Every setting is read at call time, so whatever the setters stored last is sent. The
		// result of SendHttpRequest is returned unchanged.
		return HttpRequestHelper.SendHttpRequest(axkb(), ResourceStrings.ResolveString(1898324573), ResourceStrings.ResolveString(1898324560), data, GetEndpoint(), GetAuthToken(), GetClientId(), GetAttachments(), GetProxy(), ResourceStrings.ResolveString(1898324594), false);
	}
}
