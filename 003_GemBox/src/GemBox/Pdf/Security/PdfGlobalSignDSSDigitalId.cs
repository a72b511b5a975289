/*
 * Signs PDF hashes and obtains timestamp tokens through a remote JSON-over-HTTP service, acting as
 * a digital ID whose certificate the service issues. The constructor logs in with the client
 * certificates and API credentials to get a bearer token, then creates an identity that supplies
 * the signing certificate, the id used in sign URLs and an OCSP response. Every request passes
 * through Get, which widens the process-wide TLS setting under a static lock, and then GetCore,
 * which builds the request and returns the status code even for error responses. Retry helpers log
 * in again on 401 and sleep on 429, and signing also recreates the identity on 404. ToResponse
 * turns OK bodies into typed objects and any other status into a WebException, while validation
 * info is built lazily and reset whenever a new identity is created.
 */
using GemBox.Pdf.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GemBox.Pdf.Security
{
    /// <summary>
    /// Represents GlobalSign Cloud <see cref="PdfDigitalId"/> that enables signing and timestamping with GlobalSign DSS service in a cloud.
    /// </summary>
    internal sealed class PdfGlobalSignDSSDigitalId : PdfDigitalId
    {
        /// <summary>
        /// TLS 1.2 is added to the process-wide protocol set only while a request to the service
        /// is made and is removed again afterwards.
        /// </summary>
        private const SecurityProtocolType securityProtocol = SecurityProtocolType.Tls12;

        /// <summary>
        /// Upper bound on attempts in the retry loops of Sign and GetRateLimited; after the last
        /// attempt the final status code goes to ToResponse, which throws unless it is OK.
        /// </summary>
        private const int maxRetryCount = 5;

        /// <summary>
        /// UTF-8 without a byte order mark, used both to write request bodies and to read
        /// responses, so no BOM precedes the JSON sent to the service.
        /// </summary>
        private static readonly Encoding utf8Encoding = new UTF8Encoding(false);

        /// <summary>
        /// Static, so every instance shares one lock and only one request at a time reads, widens
        /// and restores the process-wide protocol setting in Get.
        /// </summary>
        private static readonly object securityProtocolLock = new object();

        /// <summary>
        /// Attached only to the /login request in GetCore; all later requests authenticate with the
        /// bearer token instead.
        /// </summary>
        private readonly X509Certificate2Collection clientCertificates;

        /// <summary>
        /// Posted to /login by the constructor and again whenever a 401 response triggers a new
        /// login.
        /// </summary>
        private readonly string loginRequestJson;
        private readonly string baseUrl;
        /// <summary>
        /// Optional replacement for System.Text.Json; it receives the response text and target type
        /// and must return an instance of that type, because DeserializeJson casts its result.
        /// </summary>
        private readonly Func<string, Type, object> jsonDeserializer;

        /// <summary>
        /// Zero or negative lets the timestamper measure the length itself by requesting a real
        /// token.
        /// </summary>
        private readonly int estimatedTimestampTokenLength;

        /// <summary>
        /// Milliseconds slept after a 429 response, computed as 1000 divided by the allowed
        /// requests per second; 5 per second gives 200 ms, and 3 per second gives 333 ms by integer
        /// division.
        /// </summary>
        private readonly int identityMillisecondsTimeout, signMillisecondsTimeout, timestampMillisecondsTimeout;

        /// <summary>
        /// When null, CreateWebRequest falls back to WebRequest.Create.
        /// </summary>
        private readonly IWebRequestCreate webRequestCreate;

        /// <summary>
        /// Login replaces authorization, which holds the whole Authorization header value;
        /// CreateIdentity replaces id, and the public overload also replaces identityRequestJson.
        /// </summary>
        private string authorization, identityRequestJson, id;

        /// <summary>
        /// OCSP response delivered with the current identity's signing certificate; it goes first
        /// in both kinds of validation info.
        /// </summary>
        private PdfOnlineCertificateStatusProtocolResponse ocspResponse;

        /// <summary>
        /// Fetched from /certificate_path on first use and kept for the life of the instance.
        /// </summary>
        private PdfCertificate issuer;

        /// <summary>
        /// CreateIdentity clears both caches, so they are rebuilt for the current signing
        /// certificate.
        /// </summary>
        private PdfSignatureValidationInfo validationInfo;
        private PdfSignatureValidationInfo longTermValidationInfo;

        private PdfTimestamper timestamper;

        /// <summary>
        /// Validates arguments, prepares the login body and retry delays, then makes two network
        /// calls, so construction throws a WebException if the service rejects either the login or
        /// the identity request.
        /// </summary>
        public PdfGlobalSignDSSDigitalId(
            X509Certificate2Collection clientCertificates,
            string apiKey,
            string apiSecret,
            string identityRequestJson = "{\"subject_dn\":{}}",
            int estimatedTimestampTokenLength = 0,
            Func<string, Type, object> jsonDeserializer = null,
            int maxIdentityRequestsPerSec = 1,
            int maxSignRequestsPerSec = 5,
            int maxTimestampRequestsPerSec = 5,
            string baseUrl = "https://emea.api.dss.globalsign.com:8443/v2",
            IWebRequestCreate webRequestCreate = null) : base(null)
        {
            // An empty collection is rejected as well, although the exception type is
            // ArgumentNullException.
            if (clientCertificates == null || clientCertificates.Count <= 0)
                throw new ArgumentNullException(nameof(clientCertificates));
            if (string.IsNullOrEmpty(apiKey))
                throw new ArgumentNullException(nameof(apiKey));
            if (string.IsNullOrEmpty(apiSecret))
                throw new ArgumentNullException(nameof(apiSecret));
            if (string.IsNullOrEmpty(identityRequestJson))
                throw new ArgumentNullException(nameof(identityRequestJson));
            if (maxIdentityRequestsPerSec <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxIdentityRequestsPerSec));
            if (maxSignRequestsPerSec <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxSignRequestsPerSec));
            if (maxTimestampRequestsPerSec <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxTimestampRequestsPerSec));
            if (string.IsNullOrEmpty(baseUrl))
                throw new ArgumentNullException(nameof(baseUrl));

            this.clientCertificates = clientCertificates;
            this.loginRequestJson = "{\"api_key\":\"" + apiKey + "\",\"api_secret\":\"" + apiSecret + "\"}";
            this.identityRequestJson = identityRequestJson;

            this.estimatedTimestampTokenLength = estimatedTimestampTokenLength;
            this.jsonDeserializer = jsonDeserializer;

            this.identityMillisecondsTimeout = 1000 / maxIdentityRequestsPerSec;
            this.signMillisecondsTimeout = 1000 / maxSignRequestsPerSec;
            this.timestampMillisecondsTimeout = 1000 / maxTimestampRequestsPerSec;

            this.baseUrl = baseUrl;

            this.webRequestCreate = webRequestCreate;

            // Order matters: the identity request sends the Authorization header that Login sets.
            Login();
            CreateIdentity();
        }

        /// <summary>
        /// Created on first access; the timestamper calls back into this instance for its requests,
        /// re-login and rate-limit delay.
        /// </summary>
        public PdfTimestamper Timestamper => timestamper ?? (timestamper = new PdfGlobalSignDSSDTimestamper(this));

        /// <summary>
        /// Pairs the issuer certificate with the identity's OCSP response; no CRLs are supplied.
        /// </summary>
        public PdfSignatureValidationInfo GetValidationInfo()
        {
            if (validationInfo == null)
            {
                if (issuer == null)
                    issuer = PdfCertificate.FromPem(GetCertificatePath().path);

                validationInfo = new PdfSignatureValidationInfo(new[] { issuer }, null, new[] { ocspResponse });
            }

            return validationInfo;
        }

        /// <inheritdoc cref="PdfSignatureField.LongTermValidationInfo"/>
        public PdfSignatureValidationInfo GetLongTermValidationInfo()
        {
            // Built from /trustchain: each PEM certificate of the chain, plus the identity's OCSP
            // response followed by each Base64 OCSP response returned. Two chain certificates and
            // one revocation entry give 2 certificates and 2 OCSP responses.
            if (longTermValidationInfo == null)
            {
                var trustchain = GetTrustchain();
                var certificates = Array.ConvertAll(trustchain.trustchain, pem => PdfCertificate.FromPem(pem));
                var ocspResponses = new List<PdfOnlineCertificateStatusProtocolResponse>(1 + trustchain.ocsp_revocation_info.Length) { ocspResponse };
                foreach (var base64OcspResponse in trustchain.ocsp_revocation_info)
                    ocspResponses.Add(ToOnlineCertificateStatusProtocolResponse(base64OcspResponse));

                longTermValidationInfo = new PdfSignatureValidationInfo(certificates, null, ocspResponses.ToArray());
            }

            return longTermValidationInfo;
        }

        private void Login()
        {
            // Login calls Get directly, without retries; any non-OK status makes ToResponse throw.
            var statusCode = Get("/login", loginRequestJson, out var webResponse);
            // Stored with the Bearer prefix so GetCore can send it unchanged as the header value.
            authorization = "Bearer " + ToResponse<LoginResponse>(statusCode, webResponse).access_token;
        }

        /// <summary>
        /// Creates a new GlobalSign Cloud identity.
        /// </summary>
        /// <remarks>
        /// The <paramref name="identityRequestJson"/> must be a valid JSON that conforms to GlobalSign Cloud API specification.
        /// </remarks>
        /// <param name="identityRequestJson"><see langword="null"/>is not allowed.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="identityRequestJson"/> is <see langword="null"/>.
        /// </exception>
        public void CreateIdentity(string identityRequestJson = "{\"subject_dn\":{}}")
        {
            // Stores the new request before sending it, so a later identity recreation triggered
            // by a 404 in Sign reuses it.
            if (string.IsNullOrEmpty(identityRequestJson))
                throw new ArgumentNullException(nameof(identityRequestJson));

            this.identityRequestJson = identityRequestJson;
            CreateIdentity();
        }

        private void CreateIdentity()
        {
            // Posted with the identity request body and retried on 401 and 429.
            var response = GetRateLimited<IdentityResponse>("/identity", identityMillisecondsTimeout, identityRequestJson);
            id = response.id;
            // The certificate issued for this identity becomes the signing certificate of the
            // digital ID.
            SetCertificate(PdfCertificate.FromPem(response.signing_cert));
            ocspResponse = ToOnlineCertificateStatusProtocolResponse(response.ocsp_response);

            // Cleared so validation info is rebuilt with the new OCSP response; the issuer
            // certificate stays cached.
            validationInfo = null;
            longTermValidationInfo = null;
        }

        /// <summary>
        /// Yields the raw response text, since ToResponse skips deserialization when TResponse is
        /// string.
        /// </summary>
        public string GetValidationPolicy() => GetAuthorized<string>("/validationpolicy");

        public int GetSignatureQuota() => GetAuthorized<QuotasResponse>("/quotas/signatures").value;

        public int GetTimestampQuota() => GetAuthorized<QuotasResponse>("/quotas/timestamps").value;

        [Obsolete("This endpoint ('/counters/identities') is not recommended for use and is subject to removal in future major releases.")]
        public int GetIdentityCount() => GetAuthorized<QuotasResponse>("/counters/identities").value;

        [Obsolete("This endpoint ('/counters/signatures') is not recommended for use and is subject to removal in future major releases. It is recommended to use the " + nameof(GetSignatureQuota) + "() instead.")]
        public int GetSignatureCount() => GetAuthorized<QuotasResponse>("/counters/signatures").value;

        [Obsolete("This endpoint ('/counters/timestamps') is not recommended for use and is subject to removal in future major releases. It is recommended to use the " + nameof(GetTimestampQuota) + "() instead.")]
        public int GetTimestampCount() => GetAuthorized<QuotasResponse>("/counters/timestamps").value;

        /// <summary>
        /// Only SHA-256 with PKCS#1 v1.5 padding is accepted; the padding is compared by its
        /// ToString text, and null passes. The hash travels to the service as uppercase hex, and
        /// the hex signature is converted back to bytes.
        /// </summary>
        private protected override byte[] SignHash(byte[] hash, string hashAlgorithm, object rsaSignaturePadding)
        {
            if (hashAlgorithm != "SHA256")
                throw new InvalidOperationException("Signature hash algorithm must be SHA256.");

            var padding = rsaSignaturePadding?.ToString();
            if (padding != null && padding != "Pkcs1")
                throw new InvalidOperationException("RSA signature padding must be RSASSA-PKCS1-v1.5.");

            return FromHexString(Sign(ToHexString(hash)));
        }

        private string Sign(string digest)
        {
            // The hex digest is part of the URL path, which must be rebuilt whenever the identity
            // id changes.
            var endpoint = "/identity/" + id + "/sign/" + digest;
            var statusCode = default(HttpStatusCode);
            WebResponse webResponse = null;
            for (var retryCount = 0; retryCount < maxRetryCount; retryCount++)
            {
                statusCode = Get(endpoint, null, out webResponse);
                // On 401 log in again, on 429 wait signMillisecondsTimeout, on 404 create a new
                // identity (which also replaces the signing certificate) and rebuild the URL with
                // the new id; any other status ends the loop.
                if (statusCode == HttpStatusCode.Unauthorized)
                    Login();
                else if (statusCode == HttpStatusCode.TooManyRequests)
                    Thread.Sleep(signMillisecondsTimeout);
                else if (statusCode == HttpStatusCode.NotFound)
                {
                    CreateIdentity();
                    endpoint = "/identity/" + id + "/sign/" + digest;
                }
                else
                    break;
            }

            return ToResponse<SignResponse>(statusCode, webResponse).signature;
        }

        private string Timestamp(string digest) => GetRateLimited<TimestampResponse>("/timestamp/" + digest, timestampMillisecondsTimeout).token;

        private CertificatePathResponse GetCertificatePath() => GetAuthorized<CertificatePathResponse>("/certificate_path");

        private TrustchainResponse GetTrustchain() => GetAuthorized<TrustchainResponse>("/trustchain");

        /// <summary>
        /// Retry loop shared by identity creation and timestamping: re-login on 401, sleep on 429,
        /// stop on anything else, with at most maxRetryCount attempts.
        /// </summary>
        private TResponse GetRateLimited<TResponse>(string endpoint, int millisecondsTimeout, string requestBodyJson = null)
        {
            var statusCode = default(HttpStatusCode);
            WebResponse webResponse = null;
            for (var retryCount = 0; retryCount < maxRetryCount; retryCount++)
            {
                statusCode = Get(endpoint, requestBodyJson, out webResponse);
                if (statusCode == HttpStatusCode.Unauthorized)
                    Login();
                else if (statusCode == HttpStatusCode.TooManyRequests)
                    Thread.Sleep(millisecondsTimeout);
                else
                    break;
            }

            return ToResponse<TResponse>(statusCode, webResponse);
        }

        private TResponse GetAuthorized<TResponse>(string endpoint, string requestBodyJson = null)
        {
            // Retries once after a fresh login on 401; any other non-OK status, including 429,
            // reaches ToResponse and throws.
            var statusCode = Get(endpoint, requestBodyJson, out var webResponse);
            if (statusCode == HttpStatusCode.Unauthorized)
            {
                Login();
                statusCode = Get(endpoint, requestBodyJson, out webResponse);
            }

            return ToResponse<TResponse>(statusCode, webResponse);
        }

        /// <summary>
        /// Every request (login, identity, sign, timestamp and the others) is made with TLS 1.2
        /// added; the process-wide setting is put back afterwards, even when the request throws.
        /// </summary>
        private HttpStatusCode Get(string endpoint, string requestBodyJson, out WebResponse webResponse)
        {
            // The read, widen and restore steps must not interleave with another thread's, or one
            // request could restore the setting while another is still in progress.
            lock (securityProtocolLock)
            {
                var currentSecurityProtocol = ServicePointManager.SecurityProtocol;
                // Bitwise OR keeps whichever protocols are already enabled and adds TLS 1.2.
                ServicePointManager.SecurityProtocol = currentSecurityProtocol | securityProtocol;
                try
                {
                    return GetCore(endpoint, requestBodyJson, out webResponse);
                }
                finally
                {
                    ServicePointManager.SecurityProtocol = currentSecurityProtocol;
                }
            }
        }

        private HttpStatusCode GetCore(string endpoint, string requestBodyJson, out WebResponse webResponse)
        {
            var request = CreateWebRequest(new Uri(baseUrl + endpoint));
            // Only the login request carries client certificates, and only when the factory
            // returns an HttpWebRequest; all other requests send the bearer token.
            if (endpoint == "/login")
            {
                if (request is HttpWebRequest httpWebRequest)
                    httpWebRequest.ClientCertificates = clientCertificates;
            }
            else
            {
                request.Headers.Add("Authorization", authorization);
            }

            // No body means GET; a body is posted as UTF-8 JSON, and the writer is disposed before
            // GetResponse so the body is flushed and the request stream is closed.
            if (requestBodyJson == null)
            {
                request.Method = "GET";
            }
            else
            {
                request.Method = "POST";
                request.ContentType = "application/json;charset=utf-8";
                using (var requestStream = request.GetRequestStream())
                using (var requestStreamWriter = new StreamWriter(requestStream, utf8Encoding))
                    requestStreamWriter.Write(requestBodyJson);
            }

            try
            {
                webResponse = request.GetResponse();
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.ProtocolError && ex.Response != null)
            {
                webResponse = ex.Response;
            }

            return GetStatusCode(webResponse);
        }

        private TResponse ToResponse<TResponse>(HttpStatusCode statusCode, WebResponse webResponse)
        {
            var responseBodyJson = GetResponseBodyJson(webResponse);
            // OK bodies are deserialized into TResponse, or returned as they are when TResponse is
            // string; any other status must carry a JSON problem object whose description and the
            // raw body form the exception message.
            if (statusCode == HttpStatusCode.OK)
            {
                return typeof(TResponse) != typeof(string) ? DeserializeJson<TResponse>(responseBodyJson) : (TResponse)(object)responseBodyJson;
            }

            var problemResponse = DeserializeJson<ProblemResponse>(responseBodyJson);
            throw new WebException(problemResponse.description + " JSON: " + responseBodyJson, null, WebExceptionStatus.ProtocolError, webResponse);
        }

        private WebRequest CreateWebRequest(Uri requestUri) => webRequestCreate != null ? webRequestCreate.Create(requestUri) : WebRequest.Create(requestUri);

        private TResponse DeserializeJson<TResponse>(string json) => (TResponse)(jsonDeserializer == null ? DeserializeJson(json, typeof(TResponse)) : jsonDeserializer(json, typeof(TResponse)));

        private static object DeserializeJson(string json, Type returnType) => JsonSerializer.Deserialize(json, returnType);

        /// <summary>
        /// Responses from a custom IWebRequestCreate need not be HttpWebResponse, so a public
        /// non-indexed StatusCode property of type HttpStatusCode is read by reflection; without
        /// one the response counts as OK.
        /// </summary>
        private static HttpStatusCode GetStatusCode(WebResponse webResponse)
        {
            if (webResponse is HttpWebResponse httpWebResponse)
                return httpWebResponse.StatusCode;

            var statusCodeProperty = webResponse.GetType().GetProperty("StatusCode");
            if (statusCodeProperty != null && statusCodeProperty.PropertyType == typeof(HttpStatusCode) && statusCodeProperty.GetIndexParameters().Length == 0)
                return (HttpStatusCode)statusCodeProperty.GetValue(webResponse, null);
            else
                return HttpStatusCode.OK;
        }

        private static string GetResponseBodyJson(WebResponse webResponse)
        {
            // Decoded as UTF-8, with byte order mark detection turned off.
            using (var responseStream = webResponse.GetResponseStream())
            using (var responseStreamReader = new StreamReader(responseStream, utf8Encoding, false))
                return responseStreamReader.ReadToEnd();
        }

        private static PdfOnlineCertificateStatusProtocolResponse ToOnlineCertificateStatusProtocolResponse(string base64EncodedOcspResponse) =>
            new PdfOnlineCertificateStatusProtocolResponse(Convert.FromBase64String(base64EncodedOcspResponse));

        /// <summary>
        /// BitConverter yields hyphen-separated uppercase pairs; removing the hyphens turns bytes
        /// 0x0A, 0xFF into "0AFF".
        /// </summary>
        private static string ToHexString(byte[] value) => BitConverter.ToString(value).Replace("-", string.Empty);

        /// <summary>
        /// Parses two characters at a time, so "0AFF" gives 0x0A, 0xFF; because of the integer
        /// division, an odd trailing character is ignored.
        /// </summary>
        private static byte[] FromHexString(string value) => Enumerable.Range(0, value.Length / 2).Select(i => Convert.ToByte(value.Substring(i * 2, 2), 16)).ToArray();

        /// <summary>
        /// Response shapes for the service's JSON; System.Text.Json, the default deserializer,
        /// matches these snake_case property names to the JSON keys and ignores the data-contract
        /// attributes.
        /// </summary>
        [DataContract]
        private sealed class LoginResponse
        {
            [DataMember(IsRequired = true)]
            public string access_token { get; set; }
        }

        [DataContract]
        private sealed class IdentityResponse
        {
            [DataMember(IsRequired = true)]
            public string id { get; set; }

            [DataMember(IsRequired = true)]
            public string signing_cert { get; set; }

            [DataMember(IsRequired = true)]
            public string ocsp_response { get; set; }
        }

        [DataContract]
        private sealed class SignResponse
        {
            [DataMember(IsRequired = true)]
            public string signature { get; set; }
        }

        [DataContract]
        private sealed class TimestampResponse
        {
            [DataMember(IsRequired = true)]
            public string token { get; set; }
        }

        [DataContract]
        private sealed class CertificatePathResponse
        {
            [DataMember(IsRequired = true)]
            public string path { get; set; }
        }

        [DataContract]
        private sealed class TrustchainResponse
        {
            [DataMember(IsRequired = true)]
            public string[] trustchain { get; set; }

            [DataMember(IsRequired = true)]
            public string[] ocsp_revocation_info { get; set; }
        }

        [DataContract]
        private sealed class QuotasResponse
        {
            [DataMember(IsRequired = true)]
            public int value { get; set; }
        }

        /// <summary>
        /// Body of non-OK responses; only description is used, in the exception message.
        /// </summary>
        [DataContract]
        private sealed class ProblemResponse
        {
            [DataMember(IsRequired = true)]
            public string description { get; set; }

            [DataMember]
            public string id { get; set; }
        }

        /// <summary>
        /// Timestamper that hashes content with SHA-256 and asks the owning digital ID for a token,
        /// sharing its login and rate-limit handling.
        /// </summary>
        private sealed class PdfGlobalSignDSSDTimestamper : PdfTimestamper
        {
            private readonly PdfGlobalSignDSSDigitalId id;

            private int estimatedTimestampTokenLength;

            public PdfGlobalSignDSSDTimestamper(PdfGlobalSignDSSDigitalId id)
            {
                this.id = id;
                this.ApplicationName = ComponentInfo.Title;
                this.ApplicationVersion = ComponentInfo.Version;
            }

            protected internal override int EstimatedTimestampTokenLength
            {
                get
                {
                    // Computed once: the configured estimate if positive, otherwise one timestamp
                    // request for a 32-byte dummy hash, plus 32 bytes of slack; a 5000-byte token
                    // gives 5032.
                    if (estimatedTimestampTokenLength == 0)
                        estimatedTimestampTokenLength = id.estimatedTimestampTokenLength > 0 ? id.estimatedTimestampTokenLength : GetTimestampToken(new byte[32]).Length + 32;

                    return estimatedTimestampTokenLength;
                }
            }

            /// <summary>
            /// Hex round trip: hash bytes become hex for the URL, and the hex token becomes bytes
            /// again.
            /// </summary>
            private byte[] GetTimestampToken(byte[] hash) => FromHexString(id.Timestamp(ToHexString(hash)));

            protected internal override byte[] GetTimestampToken(Stream content)
            {
                // Only SHA-256 is supported, matching the requirement in SignHash.
                if (HashAlgorithm != PdfHashAlgorithm.SHA256)
                    throw new InvalidOperationException("Timestamp hash algorithm must be SHA256.");

                byte[] hash;
                // Hashes the content stream from its current position to its end.
                using (var sha256 = SHA256.Create())
                    hash = sha256.ComputeHash(content);

                return GetTimestampToken(hash);
            }
        }
    }
}
