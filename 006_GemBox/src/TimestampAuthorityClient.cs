/*
 * Requests timestamp tokens from a timestamp authority at a URL and describes the document
 * timestamp signature that holds them. Setters for the credentials, policy, certificate and proxy
 * store the value and also pass it on when the client is an irz. Setters for the hash and
 * certificate request instead clear the cached size estimate. The space the signature dictionary
 * reserves comes from a trial token requested over fixed sample data.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

internal class TimestampAuthorityClient : FontResources
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly aet _tsaClient;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string _url;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _username;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _password;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string _requestPolicy;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ClientBase _certificate;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IWebProxy _proxy;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _tokenSizeEstimate;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private HashAlgorithm2 _hashAlgorithm = HashAlgorithm2.SHA512;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _requestCertificates = true;

	private string _clientName = Constants.bkuq();

	private string _clientVersion = Constants.bkur();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly byte[] DummyData;

	protected TimestampAuthorityClient()
	{
		// This constructor leaves the URL and client null, so the token methods throw
		// NotImplementedException unless a derived class overrides them. It also replaces the
		// default client name and version with null.
		SetClientName(null);
		SetClientVersion(null);
	}

	public TimestampAuthorityClient(string tsaUrl)
	{
		// A null URL throws at once. The client created here from the URL serves every later
		// request.
		_url = tsaUrl ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864744982));
		_tsaClient = bfy.abta(_url);
	}

	public string GetUrl()
	{
		return _url;
	}

	public string GetUsername()
	{
		return _username;
	}

	public void SetUsername(string authenticationUsername)
	{
		_username = authenticationUsername;
		irz client = _tsaClient as irz;
		if (client != null)
		{
			client.byho(_username);
		}
	}

	public string GetPassword()
	{
		return _password;
	}

	public void SetPassword(string authenticationPassword)
	{
		_password = authenticationPassword;
		irz client = _tsaClient as irz;
		if (client != null)
		{
			client.byhq(_password);
		}
	}

	public string GetRequestPolicy()
	{
		return _requestPolicy;
	}

	public void SetRequestPolicy(string requestAuthorization)
	{
		_requestPolicy = requestAuthorization;
		irz client = _tsaClient as irz;
		if (client != null)
		{
			client.byhs(_requestPolicy);
		}
	}

	public ClientBase GetCertificate()
	{
		return _certificate;
	}

	public void SetCertificate(ClientBase certificate)
	{
		_certificate = certificate;
		irz client = _tsaClient as irz;
		if (client != null)
		{
			// The list is cleared first, so it holds at most the current certificate, and setting
			// null leaves it empty.
			client.byht().Clear();
			if (_certificate != null)
			{
				client.byht().Add(_certificate);
			}
		}
	}

	public IWebProxy GetProxy()
	{
		return _proxy;
	}

	public void SetProxy(IWebProxy proxy)
	{
		_proxy = proxy;
		irz client = _tsaClient as irz;
		if (client != null)
		{
			client.byhv(_proxy);
		}
	}

	public HashAlgorithm2 GetHashAlgorithm()
	{
		return _hashAlgorithm;
	}

	public void SetHashAlgorithm(HashAlgorithm2 hashAlgorithm)
	{
		_hashAlgorithm = hashAlgorithm;
		// Zero marks the estimate stale, so the next GetTokenSizeEstimate measures a token
		// requested with the new setting.
		_tokenSizeEstimate = 0;
	}

	internal bool GetRequestCertificates()
	{
		return _requestCertificates;
	}

	internal void SetRequestCertificates(bool requestCertificates)
	{
		_requestCertificates = requestCertificates;
		_tokenSizeEstimate = 0;
	}

	public string GetClientName()
	{
		return _clientName;
	}

	public void SetClientName(string reason)
	{
		_clientName = reason;
	}

	public string GetClientVersion()
	{
		return _clientVersion;
	}

	public void SetClientVersion(string contact)
	{
		_clientVersion = contact;
	}

	private SignatureDictionary CreateSignatureDictionary()
	{
		SignatureDictionary signatureDictionary = SignatureDictionary.Create();
		signatureDictionary.SetSignatureTypes(AccessFlags.DocTimeStamp);
		signatureDictionary.SetSubFilter(SignatureSubFilter.RFC3161);
		signatureDictionary.ReserveSignatureSpace(GetTokenSizeEstimate());
		signatureDictionary.SetTransformParams(GetClientName(), GetClientVersion());
		return signatureDictionary;
	}

	private static PdfVersion GetSignatureFormat(out Utf8Sequence signatureAppearanceFormatter, out int bytesOfZerosInSignatureAppearance)
	{
		// These values are fixed whatever the field: PDF 1.7, the ghk.bina formatter and 8 zero
		// bytes.
		signatureAppearanceFormatter = ghk.bina;
		bytesOfZerosInSignatureAppearance = 8;
		return PdfVersion.PDF_1_7;
	}

	protected internal virtual int GetTokenSizeEstimate()
	{
		// The first call requests a real token over DummyData and adds 32 to its length; for
		// example, a 4,000-byte token reserves 4,032 bytes. CreateSignatureDictionary therefore
		// contacts the authority when no estimate is cached.
		if (_tokenSizeEstimate == 0)
		{
			ValidateUrl();
			byte[] array = RequestTimestampToken(DummyData);
			_tokenSizeEstimate = array.Length + 32;
		}
		return _tokenSizeEstimate;
	}

	protected internal virtual byte[] GetTimestampToken(Stream stream)
	{
		ValidateUrl();
		return RequestTimestampToken(StreamExtensions3.ToBufferOrArray(stream));
	}

	private byte[] RequestTimestampToken(byte[] dataToBeSigned)
	{
		byte[] result = null;
		bool requestCertificates = _requestCertificates;
		// The hash is passed by its enum name; for example, the default gives "SHA512".
		result = DigestChain.Instance.__n4991e5fc478e488d2007ee20(_tsaClient, dataToBeSigned, _hashAlgorithm.ToString(), null, null, requestCertificates, null);
		return result;
	}

	private void ValidateUrl()
	{
		if (GetUrl() == null)
		{
			throw new NotImplementedException(StringFormatter.amez(typeof(TimestampAuthorityClient), ResourceStrings.GetString(-1864745010), ResourceStrings.GetString(-1864745441)));
		}
	}

	/// <summary>
	/// These explicit FontResources members only delegate, so their field arguments are ignored.
	/// </summary>
	SignatureDictionary FontResources.__n4ae2f7396ccd87d5cdd5fab0(SignatureField field)
	{
		return CreateSignatureDictionary();
	}

	PdfVersion FontResources.__n52425afe7bf2ca1b414af7ac(SignatureField field, out Utf8Sequence formatter, out int zeroByteCount)
	{
		return GetSignatureFormat(out formatter, out zeroByteCount);
	}

	byte[] FontResources.__n4eda892351a62c775e5f90c3(Stream stream)
	{
		return GetTimestampToken(stream);
	}

	static TimestampAuthorityClient()
	{
		// DummyData is built once per type and used only for the trial token behind the size
		// estimate.
		DummyData = Encoding.UTF8.GetBytes(ResourceStrings.GetString(-1864744993));
	}
}
