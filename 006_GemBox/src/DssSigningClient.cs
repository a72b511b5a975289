/*
 * Client for a remote signing service reached over HTTP with JSON bodies. The constructor
 * validates its arguments, builds a form-encoded login string and per-request millisecond
 * intervals, then runs calf and calg. SignHash and the nested DigestSigner both send a digest as
 * uppercase hex through an owner call (caln or calo) and decode the hex reply, so signing and
 * timestamping go through the same client instance. SendRequest attaches client certificates to
 * the login path and the stored token as an X-Token header to every other path. Replies are read
 * by an injected delegate when one is given, otherwise by DataContractJsonSerializer, and
 * certificate chains are fetched once and cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

internal sealed partial class DssSigningClient : ClientBase
{
	#region DataContract classes

	/// <summary>
	/// With the default deserializer, members marked IsRequired make DataContractJsonSerializer
	/// throw a SerializationException when a reply lacks them, so a missing field fails at read
	/// time rather than showing up later as a null.
	/// </summary>
	[DataContract]
	private sealed class CertificateBundleResponse
	{
		private string[] certificates;

		private string[] keyBlobs;

		[DataMember(IsRequired = true)]
		public string[] Certificates
		{
			get => this.certificates;
			set => this.certificates = value;
		}

		[DataMember(IsRequired = true)]
		public string[] KeyBlobs
		{
			get => this.keyBlobs;
			set => this.keyBlobs = value;
		}
	}

	[DataContract]
	private sealed class CertificateDataResponse
	{
		private string certificateData;

		[DataMember(IsRequired = true)]
		public string CertificateData
		{
			get => this.certificateData;
			set => this.certificateData = value;
		}
	}

	[DataContract]
	private sealed class SignRequest
	{
		private string payload;

		private string options;

		[DataMember(IsRequired = true)]
		public string Payload
		{
			get => this.payload;
			set => this.payload = value;
		}

		/// <summary>
		/// Options is the one member here not marked required, so it may be absent when read.
		/// </summary>
		[DataMember]
		public string Options
		{
			get => this.options;
			set => this.options = value;
		}
	}

	[DataContract]
	private sealed class TokenRequest
	{
		private string token;

		[DataMember(IsRequired = true)]
		public string Token
		{
			get => this.token;
			set => this.token = value;
		}
	}

	[DataContract]
	private sealed class StatusCodeResponse
	{
		private int statusCode;

		[DataMember(IsRequired = true)]
		public int StatusCode
		{
			get => this.statusCode;
			set => this.statusCode = value;
		}
	}

	[DataContract]
	private sealed class ErrorResponse
	{
		private string errorMessage;

		[DataMember(IsRequired = true)]
		public string ErrorMessage
		{
			get => this.errorMessage;
			set => this.errorMessage = value;
		}
	}

	[DataContract]
	private sealed class CertificateRequest
	{
		private string subjectName;

		private string profileId;

		private string keyType;

		[DataMember(IsRequired = true)]
		public string SubjectName
		{
			get => this.subjectName;
			set => this.subjectName = value;
		}

		[DataMember(IsRequired = true)]
		public string ProfileId
		{
			get => this.profileId;
			set => this.profileId = value;
		}

		[DataMember(IsRequired = true)]
		public string KeyType
		{
			get => this.keyType;
			set => this.keyType = value;
		}
	}

	[DataContract]
	private sealed class ResultResponse
	{
		private string result;

		[DataMember(IsRequired = true)]
		public string Result
		{
			get => this.result;
			set => this.result = value;
		}
	}

	#endregion

	#region HttpSss helper classes

	/// <summary>
	/// Adapts the owner to TimestampAuthorityClient: SignStream hashes the stream with SHA-256, and
	/// TimestampDigest sends that digest as hex through owner.calo and decodes the hex result into
	/// the returned bytes.
	/// </summary>
	private sealed class DigestSigner : TimestampAuthorityClient
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DssSigningClient owner;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int tokenSize;

		public DigestSigner(DssSigningClient a)
		{
			this.owner = a;
			this.SetClientName(Constants.bkuq());
			this.SetClientVersion(Constants.bkur());
		}

		[SpecialName]
		protected internal override int GetTokenSizeEstimate()
		{
			// A positive tokenSizeEstimate from the constructor wins; zero, the default, or a
			// negative value falls through to measuring a real token.
			if (this.owner.tokenSizeEstimate > 0) return this.owner.tokenSizeEstimate;

			// This is measured once and cached: a 32-byte zero array, the length of a SHA-256
			// digest, is timestamped and 32 bytes of slack are added, so a 3,000-byte reply gives
			// 3,032. A value of zero means not yet measured, and after measuring the value is
			// always at least 32.
			if (this.tokenSize == 0) this.tokenSize = this.TimestampDigest(new byte[32]).Length + 32;

			return this.tokenSize;
		}

		private byte[] TimestampDigest(byte[] a)
		{
			return DssSigningClient.FromHex(this.owner.calo(DssSigningClient.ToHex(a)));
		}

		protected internal override byte[] SignStream(Stream a)
		{
			// The check runs before hashing, so the stream is not read when any other algorithm is
			// configured.
			if (this.GetHashAlgorithm() != HashAlgorithm2.SHA256)
				throw new InvalidOperationException("Only SHA-256 timestamping algorithm is supported in HTTP TSS mode.");

			using var b = SHA256.Create();
			return this.TimestampDigest(b.ComputeHash(a));
		}
	}

	#endregion

	#region DssSigningClient class

	/// <summary>
	/// No byte-order mark is written, so POST bodies start directly with the JSON text; the same
	/// encoding decodes replies.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Encoding Utf8 = new UTF8Encoding(false);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly X509Certificate2Collection clientCertificates;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string loginCredentials;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string serviceBaseUrl;

	/// <summary>
	/// This is optional, and when null Deserialize falls back to DataContractJsonSerializer. It
	/// receives the reply text and target type, and its result is cast, so an object of the wrong
	/// type throws InvalidCastException.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<string, Type, object> responseDeserializer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int tokenSizeEstimate;

	/// <summary>
	/// These are milliseconds between requests, derived from requests per second by integer
	/// division in the constructor.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int globalRequestInterval;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int timestampRequestInterval;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int signingRequestInterval;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IWebRequestCreate webRequestCreator;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string token;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string claimedIdentity;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string identityId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontDataSource signingData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Certificate signingCertificate;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CertificateChain primaryChain;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CertificateChain fullChain;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TimestampAuthorityClient hashSigner;

	public DssSigningClient(
		X509Certificate2Collection a,
		string b,
		string c,
		string d = "{\"subject_dn\":{}}",
		int e = 0,
		Func<string, Type, object> f = null,
		int g = 1,
		int h = 5,
		int i = 5,
		string j = "https://emea.api.dss.globalsign.com:8443/v2",
		IWebRequestCreate k = null) : base(null)
	{
		// A null or empty collection is rejected, because SendRequest attaches these certificates
		// to the login request.
		if (a == null || a.Count <= 0)
			throw new ArgumentNullException("clientCertificates");
		if (string.IsNullOrEmpty(b))
			throw new ArgumentNullException("userName");
		if (string.IsNullOrEmpty(c))
			throw new ArgumentNullException("password");
		if (string.IsNullOrEmpty(d))
			throw new ArgumentNullException("defaultClaimedIdentity");
		if (g <= 0)
			throw new ArgumentOutOfRangeException("globalRequestsPerSecond");
		if (h <= 0)
			throw new ArgumentOutOfRangeException("timestampRequestsPerSecond");
		if (i <= 0)
			throw new ArgumentOutOfRangeException("signingRequestsPerSecond");
		if (string.IsNullOrEmpty(j))
			throw new ArgumentNullException("serviceBaseUrl");

		this.clientCertificates = a;
		// The values are joined as raw form fields and are not escaped here.
		this.loginCredentials = "login=" + b + "&password=" + c + "&RO=true";
		this.claimedIdentity = d;
		this.tokenSizeEstimate = e;
		this.responseDeserializer = f;
		// Integer division: 1 per second gives 1000 ms, 5 gives 200 ms, 3 gives 333 ms, and any
		// rate above 1000 gives 0.
		this.globalRequestInterval = 1000 / g;
		this.timestampRequestInterval = 1000 / h;
		this.signingRequestInterval = 1000 / i;
		this.serviceBaseUrl = j;
		this.webRequestCreator = k;

		// calf runs before calg; ResetState later repeats only calg.
		this.calf();
		this.calg();
	}

	/// <summary>
	/// The signer is created on first call and reused, so every caller shares one DigestSigner and
	/// its cached token size.
	/// </summary>
	public TimestampAuthorityClient GetHashSigner() => this.hashSigner ?? (this.hashSigner = new DigestSigner(this));

	public CertificateChain GetPrimaryChain()
	{
		if (this.primaryChain is null)
		{
			// The certificate is parsed from the service reply only when not already set; the
			// chain pairs this single certificate with signingData.
			if (this.signingCertificate is null)
				this.signingCertificate = Certificate.ParseCertificate(this.calp().CertificateData);

			this.primaryChain = new CertificateChain(new Certificate[] { this.signingCertificate }, null, new FontDataSource[] { this.signingData });
		}

		return this.primaryChain;
	}

	public CertificateChain GetFullChain()
	{
		if (this.fullChain is null)
		{
			// The key data list starts with signingData and then holds one decoded base-64 blob
			// per KeyBlobs entry, so two blobs give three entries whatever the number of
			// certificates returned.
			var a = this.calq();
			var b = Array.ConvertAll(a.Certificates, d => Certificate.ParseCertificate(d));
			var c = new List<FontDataSource>(1 + a.KeyBlobs.Length);
			c.Add(this.signingData);
			foreach (var e in a.KeyBlobs)
				c.Add(DecodeData(e));

			this.fullChain = new CertificateChain(b, null, c.ToArray());
		}

		return this.fullChain;
	}

	public void ResetState(string a)
	{
		if (string.IsNullOrEmpty(a))
			throw new ArgumentNullException("claimedIdentity");

		// Only the identity changes and calg reruns; cached chains and the hash signer are left as
		// they are.
		this.claimedIdentity = a;
		this.calg();
	}

	private protected override byte[] SignHash(byte[] a, string b, object c)
	{
		// The algorithm name must match exactly, including case.
		if (b != "RSA-SHA256")
			throw new InvalidOperationException("Only RSA-SHA256 signing algorithm is supported in HTTP SSS mode.");

		// c is judged by its text form: null passes, and anything whose ToString is not exactly
		// Sha256 is rejected.
		var d = c?.ToString();
		if ((d is not null) && (d != "Sha256"))
			throw new InvalidOperationException("Only SHA-256 hashing algorithm is supported in HTTP SSS mode.");

		return FromHex(caln(ToHex(a)));
	}

	private HttpStatusCode SendRequest(string a, string b, out WebResponse c)
	{
		// The path is appended to the base URL as-is.
		var d = this.CreateRequest(new Uri(this.serviceBaseUrl + a));
		// Client certificates go only on the login call, and only when the created request is an
		// HttpWebRequest; every other path carries the token header instead.
		if (a == "login")
		{
			if (d is HttpWebRequest e)
				e.ClientCertificates = this.clientCertificates;
		}
		else
			d.Headers.Add("X-Token", this.token);

		// A null body selects GET; any non-null body, even an empty one, selects POST with a JSON
		// content type.
		if (b == null)
			d.Method = "GET";
		else
		{
			d.Method = "POST";
			d.ContentType = "application/json";
			// The body is written and both streams are closed before GetResponse, which sends the
			// request.
			using (var f = d.GetRequestStream())
			using (var g = new StreamWriter(f, Utf8))
				g.Write(b);
		}

		// For HttpWebRequest, error statuses arrive as a WebException from GetResponse, not as a
		// returned code.
		c = d.GetResponse();
		return GetStatusCode(c);
	}

	private WebRequest CreateRequest(Uri a)
	{
		// An injected creator takes precedence; otherwise WebRequest.Create picks the request type
		// by URI scheme.
		if (this.webRequestCreator != null)
			return this.webRequestCreator.Create(a);

		return WebRequest.Create(a);
	}

	private TResponse Deserialize<TResponse>(string a)
	{
		return (TResponse)(this.responseDeserializer is null
			? Deserialize(a, typeof(TResponse))
			: this.responseDeserializer.Invoke(a, typeof(TResponse)));
	}

	private static object Deserialize(string a, Type b)
	{
		using (var c = new MemoryStream(Utf8.GetBytes(a)))
			return new DataContractJsonSerializer(b).ReadObject(c);
	}

	private static HttpStatusCode GetStatusCode(WebResponse a)
	{
		if (a is HttpWebResponse b)
			return b.StatusCode;

		// Other response types are probed by reflection for a public, non-indexed StatusCode
		// property of type HttpStatusCode; if there is none, the response counts as OK.
		var c = a.GetType().GetProperty("StatusCode");
		if ((c != null) && (c.PropertyType == typeof(HttpStatusCode)) && (c.GetIndexParameters().Length == 0))
			return (HttpStatusCode)c.GetValue(a, null);

		return HttpStatusCode.OK;
	}

	private static string ReadResponse(WebResponse a)
	{
		// The encoding is fixed to UTF-8, and byte-order marks are not used to detect another one.
		using (var b = a.GetResponseStream())
		using (var c = new StreamReader(b, Utf8, false))
			return c.ReadToEnd();
	}

	private static FontDataSource DecodeData(string a)
	{
		return new FontDataSource(Convert.FromBase64String(a));
	}

	private static string ToHex(byte[] a)
	{
		// BitConverter yields 0A-FF, and removing the dashes gives uppercase 0AFF.
		return BitConverter.ToString(a).Replace("-", string.Empty);
	}

	private static byte[] FromHex(string a)
	{
		// Each character pair is parsed in base 16. An odd trailing character is dropped, so 0AF
		// yields the single byte 0x0A, and a non-hex pair throws FormatException.
		return Enumerable.Range(0, a.Length / 2).Select(b => Convert.ToByte(a.Substring(b * 2, 2), 16)).ToArray();
	}

	#endregion
}
