/*
 * Holds the credentials, proxy and client certificates for a SOAP call; Transform passes them with
 * the given bytes to WebRequestHelper and returns the bytes it yields.
 */
using System.Collections.Generic;
using System.Net;

internal sealed class SoapCallRequest : Codec
{
	private string m_username;
	private string m_password;
	private string m_domain;
	private IWebProxy m_proxy;
	/// <summary>
	/// Created once and handed out by reference from GetCertificates, so callers add certificates
	/// to this list directly.
	/// </summary>
	private readonly IList<ICertificateSource> m_certificates = new List<ICertificateSource>();

	internal SoapCallRequest(string uri) : base(uri)
	{
	}

	public string GetUsername()
	{
		return this.m_username;
	}

	public void SetUsername(string value)
	{
		this.m_username = value;
	}

	public string GetPassword()
	{
		return this.m_password;
	}

	public void SetPassword(string value)
	{
		this.m_password = value;
	}

	public string GetDomain()
	{
		return this.m_domain;
	}

	public void SetDomain(string value)
	{
		this.m_domain = value;
	}

	public IList<ICertificateSource> GetCertificates()
	{
		return this.m_certificates;
	}

	public IWebProxy GetProxy()
	{
		return this.m_proxy;
	}

	public void SetProxy(IWebProxy value)
	{
		this.m_proxy = value;
	}

	public override byte[] Transform(byte[] data)
	{
		// Every setting is read at call time, so changes made before Transform take effect; the
		// target comes from the base class's GetCodecName.
		return WebRequestHelper.SendWebRequest(GetCodecName(), StringPool.GetString(-1530269374), StringPool.GetString(-1530269355), data, GetUsername(), GetPassword(), GetDomain(), GetCertificates(), GetProxy(), StringPool.GetString(-1530269321), false);
	}
}
