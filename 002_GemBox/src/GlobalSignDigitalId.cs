/*
 * Connects a PDF digital ID to a remote signing service over HTTP, so that signatures and
 * timestamps are computed by the service instead of from a local private key. The constructor
 * validates its arguments, builds credentials and rate intervals, then calls FetchAccessToken and
 * FetchProfile before any signing can happen. Signing hashes and timestamp hashes go out as hex
 * strings, and the hex replies are turned back into bytes. The signing certificate, its status
 * response and the chain validation data are each requested once and cached in fields shared by
 * the public getters and the nested timestamper. All requests pass through SendHttpRequest, which
 * picks between client-certificate and access-token authentication.
 */
using GemBox.Pdf;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

internal sealed partial class GlobalSignDigitalId : PdfDigitalId
{
    /// <summary>
    /// A UTF-8 encoding with no byte order mark, used both for request bodies and for reading
    /// responses, so that no BOM bytes are written before the JSON.
    /// </summary>
    private static readonly Encoding Utf8EncodingWithoutBom = new UTF8Encoding(false);

    private readonly X509Certificate2Collection clientCertificates;
    private readonly string baseLocation, serviceUrl;
    /// <summary>
    /// Optional replacement for System.Text.Json; when set, DeserializeJson uses it for every
    /// response.
    /// </summary>
    private readonly Func<string, Type, object>? jsonDeserializer;
    private readonly int timestampTokenLength;
    private readonly int signingTimeoutMilliseconds, certificateStatusTimeoutMilliseconds, timestampTimeoutMilliseconds;
    /// <summary>
    /// Optional factory for web requests; when null, WebRequest.Create is used.
    /// </summary>
    private readonly IWebRequestCreate? client;
    /// <summary>
    /// profile first holds the subject metadata JSON and is replaced by SetSubjectDn; accessToken
    /// is sent as a header on every request except the certificate-authenticated one.
    /// </summary>
    private string? accessToken, profile, contentHash;
    private PdfOnlineCertificateStatusProtocolResponse? certificateStatusResponse;
    private PdfCertificate? signingCertificate;
    private PdfSignatureValidationInfo? signatureValidationInfo, timestampTokenValidationInfo;
    private PdfTimestamper? timestamper;

    #region Construction

    /// <summary>
    /// The base is given no certificate, because the signing certificate comes from the service
    /// later, in GetValidationInfo.
    /// </summary>
    public GlobalSignDigitalId(X509Certificate2Collection clientCertificates, string? customer, string? password, string subjectMetadata = "{\"subject_dn\":{}}",
        int timestampTokenLength = 0, Func<string, Type, object>? jsonDeserializer = null, int requestsPerSecond = 1,
        int signingRequestsPerSecond = 5, int certificateStatusRequestsPerSecond = 5, string serviceUrl = "https://emea.api.dss.globalsign.com:8443/v2",
        IWebRequestCreate? client = null) : base(default(PdfCertificate))
    {
        // Validate arguments.
        if (clientCertificates == null || clientCertificates.Count <= 0)
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898116079));
        // An empty client certificate collection is rejected along with null, since the token
        // request needs a certificate for authentication.
        if (string.IsNullOrEmpty(customer))
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898116066));
        if (string.IsNullOrEmpty(password))
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898115093));
        if (string.IsNullOrEmpty(subjectMetadata))
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898115080));
        if (requestsPerSecond <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898115075));
        if (signingRequestsPerSecond <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898115126));
        if (certificateStatusRequestsPerSecond <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898115113));
        if (string.IsNullOrEmpty(serviceUrl))
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898115164));

        this.clientCertificates = clientCertificates;
        // customer and password are joined into a single location string between resolved
        // fragments; nothing else in the constructor keeps them.
        this.baseLocation = ResourceStrings.ResolveString(1898115159) + customer + ResourceStrings.ResolveString(1898115138) + password + ResourceStrings.ResolveString(1898115177);
        this.profile = subjectMetadata;
        this.timestampTokenLength = timestampTokenLength;
        this.jsonDeserializer = jsonDeserializer;
        // Each interval is 1000 ms divided by one rate argument, using integer division: a rate of
        // 5 gives 200 ms and a rate above 1000 gives 0.
        this.signingTimeoutMilliseconds = 1_000 / requestsPerSecond;
        this.certificateStatusTimeoutMilliseconds = 1_000 / signingRequestsPerSecond;
        this.timestampTimeoutMilliseconds = 1_000 / certificateStatusRequestsPerSecond;
        this.serviceUrl = serviceUrl;
        this.client = client;
        // The access token is fetched before the profile, so the token field is already filled
        // when the profile is fetched.
        this.FetchAccessToken();
        this.FetchProfile();
    }

    #endregion

    #region Methods

    public PdfTimestamper GetTimestamper()
    {
        // Created on first use and reused, so every caller shares one timestamper and its cached
        // token-length estimate.
        return this.timestamper ??= new RemoteTimestamper(this);
    }

    public PdfSignatureValidationInfo? GetValidationInfo()
    {
        if (this.signatureValidationInfo == null)
        {
            // The certificate is loaded from the service's PEM reply only if no earlier call has
            // set it; the whole validation info is built once and then reused.
            this.signingCertificate ??= PdfCertificate.FromPem(this.RequestCertificate().path);
            // The status response is whatever certificateStatusResponse holds at this point, and
            // it may be null.
            this.signatureValidationInfo = new(new[] { this.signingCertificate }, default, new[] { this.certificateStatusResponse });
        }
        return this.signatureValidationInfo;
    }

    public PdfSignatureValidationInfo? GetChainValidationInfo()
    {
        if (this.timestampTokenValidationInfo == null)
        {
            var validationData = this.RequestValidationInfo();
            var trustChain = Array.ConvertAll(validationData.trustchain, pem => PdfCertificate.FromPem(pem));
            // Capacity is one entry for the signing certificate's status plus one per OCSP item
            // returned by the service.
            var certificateStatusResponses = new List<PdfOnlineCertificateStatusProtocolResponse?>(1 + validationData.ocsp_revocation_info.Length);
            certificateStatusResponses.Add(this.certificateStatusResponse);
            // Each OCSP item arrives as Base64 and is decoded into a response object; it is added
            // after the signing certificate's own status.
            foreach (var item in validationData.ocsp_revocation_info)
                certificateStatusResponses.Add(new(Convert.FromBase64String(item)));

            this.timestampTokenValidationInfo = new(trustChain, default, certificateStatusResponses.ToArray());
        }
        return this.timestampTokenValidationInfo;
    }

    public void SetSubjectDn(string subjectDn)
    {
        if (string.IsNullOrEmpty(subjectDn))
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898115223));

        // Replaces the stored subject metadata and fetches the profile again, so that later
        // signatures use the new subject.
        this.profile = subjectDn;
        this.FetchProfile();
    }

    private protected override byte[] ComputeSignature3(byte[] hash, string hashAlgorithm, object padding)
    {
        // Only one hash algorithm name is accepted; any other fails before a request is sent.
        if (hashAlgorithm != ResourceStrings.ResolveString(1898331565))
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898115421));

        // A null padding is accepted; a non-null padding must match one specific name.
        var paddingName = padding?.ToString();
        if (paddingName != null && paddingName != ResourceStrings.ResolveString(1898326368))
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898115436));

        // The hash is sent as hex, and the returned hex signature is converted back into raw
        // bytes.
        return HexStringToBytes(this.RequestSignature(BytesToHexString(hash)));
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// Returns the HTTP status and gives the response object to the caller, who must read and
    /// dispose it.
    /// </summary>
    private HttpStatusCode SendHttpRequest(string location, string? body, out WebResponse response)
    {
        var webRequest = this.CreateWebRequest(new(this.serviceUrl + location));

        // One location authenticates with the client certificates, and only when the request is an
        // HttpWebRequest; every other location sends the access token as a header instead.
        if (location == ResourceStrings.ResolveString(1898115170))
        {
            if (webRequest is HttpWebRequest httpWebRequest)
                httpWebRequest.ClientCertificates = this.clientCertificates;
        }
        else
        {
            webRequest.Headers.Add(ResourceStrings.ResolveString(1898116637), this.accessToken);
        }

        // A non-null body makes the request a JSON-style upload written without BOM; a null body
        // gives a bodiless request with a different method.
        if (body != null)
        {
            webRequest.Method = ResourceStrings.ResolveString(1898324573);
            webRequest.ContentType = ResourceStrings.ResolveString(1898116617);
            // The stream and writer are disposed at the end of this block, which flushes the body
            // before GetResponse is called.
            using var dataStream = webRequest.GetRequestStream();
            using var writer = new StreamWriter(dataStream, Utf8EncodingWithoutBom);
            writer.Write(body);
        }
        else
        {
            webRequest.Method = ResourceStrings.ResolveString(1898324879);
        }

        // A protocol error that carries a response is not rethrown; its response is returned so
        // the caller can read the status code and error body. Any other WebException still
        // propagates.
        try
        {
            response = webRequest.GetResponse();
        }
        catch (WebException ex) when (ex.Status == WebExceptionStatus.ProtocolError && ex.Response != null)
        {
            response = ex.Response;
        }
        return GetStatusCode(response);
    }

    private WebRequest CreateWebRequest(Uri uri)
    {
        if (this.client != null)
            return this.client.Create(uri);
        return WebRequest.Create(uri);
    }

    private TResponse DeserializeJson<TResponse>(string responseText)
    {
        // A Type-based call is needed because the custom deserializer takes a Type argument and
        // returns object.
        return (TResponse)(this.jsonDeserializer == null ? JsonDeserialize(responseText, typeof(TResponse)) : this.jsonDeserializer(responseText, typeof(TResponse)));
    }

    private static object JsonDeserialize(string value, Type type)
    {
        return JsonSerializer.Deserialize(value, type, default(JsonSerializerOptions))!;
    }

    /// <summary>
    /// Falls back to reflection for responses from a custom IWebRequestCreate: a public,
    /// non-indexed property of the resolved name with type HttpStatusCode is read. If there is
    /// none, OK is assumed.
    /// </summary>
    private static HttpStatusCode GetStatusCode(WebResponse response)
    {
        var httpWebResponse = response as HttpWebResponse;
        if (httpWebResponse != null)
            return httpWebResponse.StatusCode;

        var statusCodeProperty = response.GetType().GetProperty(ResourceStrings.ResolveString(1898116692));
        if (statusCodeProperty != null && statusCodeProperty.PropertyType == typeof(HttpStatusCode) && statusCodeProperty.GetIndexParameters().Length == 0)
            return (HttpStatusCode)statusCodeProperty.GetValue(response, default)!;

        return HttpStatusCode.OK;
    }

    private static string ReadResponseStream(WebResponse response)
    {
        // The stream and reader are disposed when the method returns; the WebResponse itself is
        // not.
        using var dataStream = response.GetResponseStream()!;
        using var reader = new StreamReader(dataStream, Utf8EncodingWithoutBom, false);
        return reader.ReadToEnd();
    }

    private static PdfOnlineCertificateStatusProtocolResponse DeserializeCertificateStatusResponse(string value) => new(Convert.FromBase64String(value));

    /// <summary>
    /// BitConverter.ToString gives hyphen-separated byte pairs, such as "0A-FF", and the resolved
    /// string is then removed from that text.
    /// </summary>
    private static string BytesToHexString(byte[] bytes) => BitConverter.ToString(bytes).Replace(ResourceStrings.ResolveString(1898408509), string.Empty);

    private static byte[] HexStringToBytes(string hex)
    {
        // Reads two hex characters per byte, so "0AFF" gives { 0x0A, 0xFF }; because of the
        // integer halving, an odd trailing character is ignored.
        return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
    }
    #endregion

    #region Nested classes

    /// <summary>
    /// The reply shapes below use member names that match the JSON keys; IsRequired marks which
    /// keys a data-contract reader must find.
    /// </summary>
    [DataContract]
    private sealed class ValidationInfoResponse
    {
        [DataMember(IsRequired = true)]
        public string[]? trustchain { get; set; }

        [DataMember(IsRequired = true)]
        public string[]? ocsp_revocation_info { get; set; }
    }

    [DataContract]
    private sealed class CertificateResponse
    {
        [DataMember(IsRequired = true)]
        public string? path { get; set; }
    }

    /// <summary>
    /// Gets timestamp tokens through the owning digital ID, so it shares that ID's access token and
    /// service URL.
    /// </summary>
    private sealed class RemoteTimestamper : PdfTimestamper
    {
        private readonly GlobalSignDigitalId digitalId;
        /// <summary>
        /// Zero means not yet computed; the getter fills it on first read.
        /// </summary>
        private int estimatedTimestampTokenLength;

        public RemoteTimestamper(GlobalSignDigitalId digitalId)
        {
            this.digitalId = digitalId;
            this.ApplicationName = ComponentInfo.Title;
            this.ApplicationVersion = ComponentInfo.Version;
        }

        protected internal override int EstimatedTimestampTokenLength
        {
            get
            {
                if (this.estimatedTimestampTokenLength == 0)
                    this.estimatedTimestampTokenLength = this.digitalId.timestampTokenLength > 0 ? this.digitalId.timestampTokenLength : this.RequestTimestampToken(new byte[32]).Length + 32;
                return this.estimatedTimestampTokenLength;
            }
        }

        private byte[] RequestTimestampToken(byte[] hash)
        {
            return HexStringToBytes(this.digitalId.RequestTimestamp(BytesToHexString(hash)));
        }

        protected internal override byte[] GetTimestampToken(Stream stream)
        {
            // Only SHA-256 is supported, because the hash is computed locally with SHA256 before
            // being sent.
            if (this.HashAlgorithm != PdfHashAlgorithm.SHA256)
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898116056));

            byte[] hash;
            // The whole remaining stream is hashed, from its current position to the end.
            using (var sha256 = SHA256.Create())
                hash = sha256.ComputeHash(stream);

            return this.RequestTimestampToken(hash);
        }
    }

    [DataContract]
    private sealed class SignatureResponse
    {
        [DataMember(IsRequired = true)]
        public string? signature { get; set; }
    }

    [DataContract]
    private sealed class TokenResponse
    {
        [DataMember(IsRequired = true)]
        public string? token { get; set; }
    }

    [DataContract]
    private sealed class SigningCertificateResponse
    {
        [DataMember(IsRequired = true)]
        public string? id { get; set; }

        [DataMember(IsRequired = true)]
        public string? signing_cert { get; set; }

        [DataMember(IsRequired = true)]
        public string? ocsp_response { get; set; }
    }

    [DataContract]
    private sealed class ValueResponse
    {
        [DataMember(IsRequired = true)]
        public int value { get; set; }
    }

    [DataContract]
    private sealed class ErrorResponse
    {
        [DataMember(IsRequired = true)]
        public string? description { get; set; }

        [DataMember()]
        public string? id { get; set; }
    }

    [DataContract]
    private sealed class AccessTokenResponse
    {
        [DataMember(IsRequired = true)]
        public string? access_token { get; set; }
    }
    #endregion
}
