/*
 * Client for a remote signing service that signs hashes over HTTP. The constructor validates its
 * arguments, builds a credential string, turns each per-second limit into a millisecond delay and
 * then runs byue and byuf. Signing reaches the service as hex text: ComputeResponseBytes checks
 * algorithm names and goes through byum, while the nested Sha256DigestHandler hashes a stream and
 * goes through byun. Certificate chains and the digest handler are built on first request and
 * cached in fields. SendRequest carries every HTTP call, authenticating one fixed path with the
 * client certificates and every other path with accessToken.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Diagnostics;
using global::System.IO;
using global::System.Linq;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.Serialization;
using global::System.Runtime.Serialization.Json;
using global::System.Security.Cryptography;
using global::System.Security.Cryptography.X509Certificates;
using global::System.Text;
using global::GemBox.Spreadsheet;
using global::System.Net;

internal sealed partial class DssClient : SigningClientBase
{
    /// <summary>
    /// A UTF-8 encoding without byte-order mark, shared by request writing, response reading and
    /// JSON parsing.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Encoding Utf8NoBom = new UTF8Encoding(false);
    /// <summary>
    /// Attached as client certificates only on the one path SendRequest matches.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly X509Certificate2Collection certificates;
    /// <summary>
    /// Username and password joined between fixed labels in the constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string credentials;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string baseUrl;
    /// <summary>
    /// Optional JSON deserializer; when null, ParseResponse falls back to
    /// DataContractJsonSerializer.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<string, Type, object> responseParser;
    /// <summary>
    /// When positive, reported as the signature size without a trial signing call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int cachedSignatureSize;
    /// <summary>
    /// Milliseconds from 1000 / limit with integer division: a limit of 5 gives 200, 1 gives 1000,
    /// and any limit above 1000 gives 0.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int quotaDelay;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int requestDelay;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int signDelay;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IWebRequestCreate requestCreator;
    /// <summary>
    /// Sent as a header on every request except the path that uses client certificates.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string accessToken;
    /// <summary>
    /// Starts as jsonCertRequest; SetRequestBody replaces it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string requestBody;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string identity;
    /// <summary>
    /// Placed first among the signers of both chain bundles.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EncodedPayload signingCertificate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CertificateRef rootCertificate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CollectionBundle rootChain;
    /// <summary>
    /// Cache for BuildChainRequest; rootChain does the same for BuildRootChain.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CollectionBundle fullChain;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DigestHandlerBase digestHandler;

    /// <summary>
    /// Null or empty text arguments and a null or empty certificate collection throw
    /// ArgumentNullException; a limit of zero or less throws ArgumentOutOfRangeException.
    /// cachedQuotasSize is not checked, and zero or negative means no cached size.
    /// </summary>
    public DssClient(
        X509Certificate2Collection certificateCollection,
        string customerUsername,
        string customerPassword,
        string jsonCertRequest = "{\"subject_dn\":{}}",
        int cachedQuotasSize = 0,
        Func<string, Type, object>? responseParser = null,
        int quotasLimit = 1,
        int requestsLimit = 5,
        int signLimit = 5,
        string baseApiUrl = "https://emea.api.dss.globalsign.com:8443/v2",
        IWebRequestCreate? webReqCreate = null) : base(null!)
    {
        if (certificateCollection == null || certificateCollection.Count <= 0)
            throw new ArgumentNullException(StringTable.GetLabel(-535537473));
        if (string.IsNullOrEmpty(customerUsername))
            throw new ArgumentNullException(StringTable.GetLabel(-535537494));
        if (string.IsNullOrEmpty(customerPassword))
            throw new ArgumentNullException(StringTable.GetLabel(-535537499));
        if (string.IsNullOrEmpty(jsonCertRequest))
            throw new ArgumentNullException(StringTable.GetLabel(-535537456));
        if (quotasLimit <= 0)
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535537461));
        if (requestsLimit <= 0)
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535537466));
        if (signLimit <= 0)
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535537423));
        if (string.IsNullOrEmpty(baseApiUrl))
            throw new ArgumentNullException(StringTable.GetLabel(-535537428));

        this.certificates = certificateCollection;
        this.credentials = StringTable.GetLabel(-535537433) + customerUsername + StringTable.GetLabel(-535537654) + customerPassword + StringTable.GetLabel(-535537615);
        this.requestBody = jsonCertRequest;
        this.cachedSignatureSize = cachedQuotasSize;
        this.responseParser = responseParser;
        this.quotaDelay = 1000 / quotasLimit;
        this.requestDelay = 1000 / requestsLimit;
        this.signDelay = 1000 / signLimit;
        this.baseUrl = baseApiUrl;
        this.requestCreator = webReqCreate;

        // Called only after every field is assigned; SetRequestBody reruns byuf after changing
        // requestBody.
        this.byue();
        this.byuf();
    }

    public DigestHandlerBase GetDigestHandler()
    {
        // Created on first call and the same instance returned afterwards.
        return this.digestHandler ??= new Sha256DigestHandler(this);
    }

    /// <summary>
    /// Built once: the root reference comes from the Subject of byuo() only when none is set yet,
    /// then joins signingCertificate in a bundle that later calls return unchanged.
    /// </summary>
    public CollectionBundle BuildRootChain()
    {
        if (this.rootChain == null)
        {
            if (this.rootCertificate == null)
                this.rootCertificate = CertificateRef.caoa(this.byuo().Subject);

            this.rootChain = new CollectionBundle(new[] { this.rootCertificate }, null, new[] { this.signingCertificate });
        }

        return this.rootChain;
    }

    /// <summary>
    /// First call fetches through byup and lists signingCertificate followed by each base64-decoded
    /// intermediate, so two intermediates give three signers; each root string is converted with
    /// CertificateRef.caoa.
    /// </summary>
    public CollectionBundle BuildChainRequest()
    {
        if (this.fullChain == null)
        {
            var response = this.byup();
            var signers = new List<EncodedPayload>(1 + response.IntermediateCertificates.Length);
            signers.Add(this.signingCertificate);
            foreach (var certChain in response.IntermediateCertificates)
                signers.Add(DecodeCertificate(certChain));

            this.fullChain = new CollectionBundle(
                Array.ConvertAll(response.RootCertificates, static value => CertificateRef.caoa(value)),
                null,
                signers.ToArray());
        }

        return this.fullChain;
    }

    /// <summary>
    /// Rejects null or empty text, then replaces requestBody and reruns byuf as the constructor
    /// does.
    /// </summary>
    public void SetRequestBody(string tsaProfile)
    {
        if (string.IsNullOrEmpty(tsaProfile))
            throw new ArgumentNullException(StringTable.GetLabel(-535537625));

        this.requestBody = tsaProfile;
        this.byuf();
    }

    /// <summary>
    /// Only one digest name is accepted, and a given signature algorithm must match one name (null
    /// skips that check). The bytes go to byum as hex and the hex reply is decoded back to bytes.
    /// </summary>
    private protected override byte[] ComputeResponseBytes(
        byte[] toBeSigned, string digestAlgorithmName, object signatureAlgorithm)
    {
        if (digestAlgorithmName != StringTable.GetLabel(-535710682))
            throw new InvalidOperationException(StringTable.GetLabel(-535536659));

        string signatureAlgorithmName = signatureAlgorithm?.ToString();
        if (signatureAlgorithmName != null && signatureAlgorithmName != StringTable.GetLabel(-535780905))
            throw new InvalidOperationException(StringTable.GetLabel(-535536836));

        return FromHex(this.byum(ToHex(toBeSigned)));
    }

    /// <summary>
    /// One fixed path gets the client certificates, only when the request is an HttpWebRequest;
    /// every other path gets the accessToken header. A null body selects one method label;
    /// otherwise a second method label and a content type are set and the body is written.
    /// </summary>
    private System.Net.HttpStatusCode SendRequest(string path, string? data, out System.Net.WebResponse response)
    {
        var request = this.CreateRequest(new Uri(this.baseUrl + path));
        if (path == StringTable.GetLabel(-535537622))
        {
            if (request is HttpWebRequest httpsClientRequest)
                httpsClientRequest.ClientCertificates = this.certificates;
        }
        else
        {
            request.Headers.Add(StringTable.GetLabel(-535536979), this.accessToken);
        }

        if (data == null)
        {
            request.Method = StringTable.GetLabel(-535780526);
        }
        else
        {
            request.Method = StringTable.GetLabel(-535781152);
            request.ContentType = StringTable.GetLabel(-535536943);

            // Both streams are disposed before GetResponse, so the body is flushed and the request
            // stream closed first.
            using (var requestStream = request.GetRequestStream())
            using (var writer = new StreamWriter(requestStream, Utf8NoBom))
                writer.Write(data);
        }

        // For an HttpWebRequest, an error status makes GetResponse throw WebException rather than
        // return.
        response = request.GetResponse();
        return GetStatusCode(response);
    }

    private WebRequest CreateRequest(Uri uri)
    {
        // A supplied IWebRequestCreate takes precedence, which lets callers swap in their own
        // request type.
        if (this.requestCreator != null)
            return this.requestCreator.Create(uri);
        return WebRequest.Create(uri);
    }

    private TResponse ParseResponse<TResponse>(string json)
    {
        // The cast throws InvalidCastException if a custom parser returns an object of another
        // type.
        return (TResponse)(this.responseParser == null
            ? ParseResponse(json, typeof(TResponse))
            : this.responseParser(json, typeof(TResponse)));
    }

    private static object ParseResponse(string json, Type objectType)
    {
        using (var stream = new MemoryStream(Utf8NoBom.GetBytes(json)))
            return new DataContractJsonSerializer(objectType).ReadObject(stream);
    }

    /// <summary>
    /// Other response types are checked by reflection for a non-indexed property, named by a fixed
    /// label, of type HttpStatusCode; when none is found, OK is reported.
    /// </summary>
    private static System.Net.HttpStatusCode GetStatusCode(System.Net.WebResponse response)
    {
        if (response is HttpWebResponse httpResponse)
            return httpResponse.StatusCode;

        var getterInfo = response.GetType().GetProperty(StringTable.GetLabel(-535536924));
        return getterInfo != null && getterInfo.PropertyType == typeof(HttpStatusCode) && getterInfo.GetIndexParameters().Length == 0
            ? (HttpStatusCode)getterInfo.GetValue(response, null)
            : HttpStatusCode.OK;
    }

    private static string ReadResponse(WebResponse response)
    {
        using (var stream = response.GetResponseStream())
        using (var reader = new StreamReader(stream, Utf8NoBom, detectEncodingFromByteOrderMarks: false))
            return reader.ReadToEnd();
    }

    private static EncodedPayload DecodeCertificate(string cert)
    {
        return new EncodedPayload(Convert.FromBase64String(cert));
    }

    private static string ToHex(byte[] input)
    {
        // BitConverter.ToString gives uppercase byte pairs with separators; removing the fixed
        // label yields the hex text sent to the service.
        return BitConverter.ToString(input).Replace(StringTable.GetLabel(-535577421), string.Empty);
    }

    /// <summary>
    /// Reads two characters per byte in base 16: "0A1F" becomes {0x0A, 0x1F}. A trailing odd
    /// character is dropped by the integer division.
    /// </summary>
    private static byte[] FromHex(string input)
    {
        return Enumerable.Range(0, input.Length / 2)
            .Select(x => Convert.ToByte(input.Substring(x * 2, 2), 16))
            .ToArray();
    }

    /// <summary>
    /// Digest handler owned by one DssClient; it hashes data locally and asks the owner to sign the
    /// digest.
    /// </summary>
    private sealed class Sha256DigestHandler : DigestHandlerBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DssClient owner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int signatureSize;

        public Sha256DigestHandler(DssClient parent)
        {
            this.owner = parent;
            this.abbx(ConfigLoader.cefr());
            this.abbz(ConfigLoader.cefs());
        }
        /// <summary>
        /// Computed once and kept: cachedSignatureSize when positive, otherwise a trial signature
        /// over 32 zero bytes plus 32, so a 256-byte trial result gives 288.
        /// </summary>
        [SpecialName]
        protected internal override int __n7abbe209d640a0e93b38beca()
        {
            if (this.signatureSize == 0)
                this.signatureSize = this.owner.cachedSignatureSize > 0 ? this.owner.cachedSignatureSize : this.SignDigest(new byte[32]).Length + 32;

            return this.signatureSize;
        }

        /// <summary>
        /// Round-trips through the owner's byun as hex text, as ComputeResponseBytes does with
        /// byum.
        /// </summary>
        private byte[] SignDigest(byte[] dataDigestOrDigestedSignature)
        {
            return FromHex(this.owner.byun(ToHex(dataDigestOrDigestedSignature)));
        }

        /// <summary>
        /// Throws unless the configured algorithm is SHA256, then hashes the stream from its
        /// current position to the end and signs only that 32-byte digest.
        /// </summary>
        protected internal override byte[] ComputeHash(Stream packageStream)
        {
            if (this.abbs() != HashAlgorithm2.SHA256)
                throw new InvalidOperationException(StringTable.GetLabel(-535537312));

            using (SHA256 sha256 = SHA256.Create())
            {
                var dataPackageDigest = sha256.ComputeHash(packageStream);
                return this.SignDigest(dataPackageDigest);
            }
        }
    }

    /// <summary>
    /// JSON data contracts; a member marked IsRequired must be present when
    /// DataContractJsonSerializer reads it, or reading throws.
    /// </summary>
    [DataContract]
    private sealed class SubjectRequest
    {
        string subject;

        [DataMember(Name = "deit", IsRequired = true)]
        public string Subject
        {
            get => this.subject;
            set => this.subject = value;
        }
    }

    [DataContract]
    private sealed class ProfileRequest
    {
        string profile;

        [DataMember(Name = "deiu", IsRequired = true)]
        public string Profile
        {
            get => this.profile;
            set => this.profile = value;
        }
    }

    [DataContract]
    private sealed class TokenRequest
    {
        string token;

        [DataMember(Name = "deiv", IsRequired = true)]
        public string Token
        {
            get => this.token;
            set => this.token = value;
        }
    }

    [DataContract]
    private sealed class IndexRequest
    {
        int index;

        [DataMember(Name = "deiw", IsRequired = true)]
        public int Index
        {
            get => this.index;
            set => this.index = value;
        }
    }

    [DataContract]
    private sealed class KeyRequest
    {
        string keyId;

        [DataMember(Name = "deix", IsRequired = true)]
        public string KeyId
        {
            get => this.keyId;
            set => this.keyId = value;
        }
    }

    [DataContract]
    private sealed class SignRequest
    {
        string payload;
        string signature;

        [DataMember(Name = "deiy", IsRequired = true)]
        public string Payload
        {
            get => this.payload;
            set => this.payload = value;
        }

        /// <summary>
        /// Not required, so a reply without it still parses and leaves it null.
        /// </summary>
        [DataMember(Name = "deiz")]
        public string Signature
        {
            get => this.signature;
            set => this.signature = value;
        }
    }

    [DataContract]
    private sealed class CertificateRequest
    {
        string certificateId;
        string requestData;
        string profileName;

        [DataMember(Name = "deja", IsRequired = true)]
        public string CertificateId
        {
            get => this.certificateId;
            set => this.certificateId = value;
        }

        [DataMember(Name = "dejb", IsRequired = true)]
        public string RequestData
        {
            get => this.requestData;
            set => this.requestData = value;
        }

        [DataMember(Name = "dejc", IsRequired = true)]
        public string ProfileName
        {
            get => this.profileName;
            set => this.profileName = value;
        }
    }

    [DataContract]
    private sealed class ChainRequest
    {
        string[] rootCertificates;
        string[] intermediateCertificates;

        [DataMember(Name = "dejd", IsRequired = true)]
        public string[] RootCertificates
        {
            get => this.rootCertificates;
            set => this.rootCertificates = value;
        }

        [DataMember(Name = "deje", IsRequired = true)]
        public string[] IntermediateCertificates
        {
            get => this.intermediateCertificates;
            set => this.intermediateCertificates = value;
        }
    }
}
