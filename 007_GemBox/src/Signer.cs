using System.IO;
using System.Security.Cryptography.X509Certificates;

#pragma warning disable SA1649
/// <summary>
/// Represents the data required for CMS signing.
/// </summary>
internal sealed class Signer
{
    /// <summary>
    /// The hash algorithm.
    /// </summary>
    private nl algorithm;

    /// <summary>
    /// The certificate credential.
    /// </summary>
    private readonly CertificateCredential credential;

    /// <summary>
    /// Initializes a new instance of the <see cref="Signer" /> class.
    /// </summary>
    /// <param name="data">The PKCS#12 data.</param>
    /// <param name="password">The PKCS#12 password.</param>
    internal Signer(byte[] data, string password)
    {
        credential = new CertificateCredential(data, password);

        // Goes through SetAlgorithm so the SHA-1 override applies to the default as well.
        SetAlgorithm(nl.SHA256);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Signer" /> class.
    /// </summary>
    /// <param name="certificate">The X509 certificate.</param>
    internal Signer(X509Certificate2 certificate)
    {
        credential = new CertificateCredential(certificate);

        SetAlgorithm(nl.SHA256);
    }

    /// <summary>
    /// Gets the certificate credential.
    /// </summary>
    /// <returns>The certificate credential.</returns>
    internal CertificateCredential GetSource()
    {
        return credential;
    }

    /// <summary>
    /// Gets the hash algorithm.
    /// </summary>
    /// <returns>The hash algorithm.</returns>
    internal nl GetAlgorithm()
    {
        return algorithm;
    }

    /// <summary>
    /// Initializes the hash algorithm.
    /// </summary>
    /// <param name="value">The hash algorithm.</param>
    internal void SetAlgorithm(nl value)
    {
        // When the credential's key value matches the fixed string below, SHA-1 is forced whatever
        // was asked for.
        if (value != nl.SHA1)
        {
            // The null-conditional guards the call from the constructor; a null credential keeps
            // the requested algorithm.
            if (GetSource()?.KeyValue == StringPool.GetString(-1530273726))
            {
                value = nl.SHA1;
            }
        }

        algorithm = value;
    }

    /// <summary>
    /// Encodes the required data to the output stream provided.
    /// </summary>
    /// <param name="stream">The output stream where to write the data to.</param>
    /// <param name="leaveOpen">Should the <paramref name="stream" /> be left open.</param>
    /// <returns>The signed hash bytes.</returns>
    public byte[] ComputeSignature(Stream stream, bool leaveOpen)
    {
        // Builds the record afresh on each call so a later algorithm change is picked up.
        RecordInfo record = CreateRecordInfo();

        return HashAlgorithmSet.Default.__nf43fcbe90c558e56868c0be4(record, stream, leaveOpen);
    }

    /// <summary>
    /// Initializes the <see cref="RecordInfo" /> object.
    /// </summary>
    /// <returns>The <see cref="RecordInfo" /> object.</returns>
    private RecordInfo CreateRecordInfo()
    {
        RecordInfo record = new RecordInfo();
        record.SetPrimaryEntry(GetSource());
        // The algorithm is passed by its enum name, so renaming an enum member changes what is
        // sent.
        record.SetTitle(algorithm.ToString());

        return record;
    }
}
