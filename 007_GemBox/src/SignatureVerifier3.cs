/*
 * Verifies a signature over a precomputed hash using a key held behind a PKCS #11 session,
 * choosing the mechanism from the key type that ekw returns. RSA keys accept either no padding
 * name or one pooled name for PKCS #1 v1.5, or another pooled name for PSS. EC and DSA keys verify
 * the hash exactly as given. Each mechanism object, and any parameter object, is disposed once its
 * Verify call ends.
 */
using System;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;

internal sealed class SignatureVerifier3 : KeyObjectBase
{
    internal SignatureVerifier3(IObjectHandle handle, Pkcs11Token token)
        : base(handle, token)
    {
    }

    internal bool VerifySignature(byte[] hash, byte[] signature, string hashAlgorithm, object padding)
    {
        switch (ekw())
        {
        case CKK.CKK_RSA:
            return VerifyRsa(hash, signature, hashAlgorithm, padding);
        case CKK.CKK_EC:
            return VerifyEcdsa(hash, signature);
        case CKK.CKK_DSA:
            return VerifyDsa(hash, signature);
        default:
            // Any other key type is rejected rather than verified.
            throw new NotSupportedException(string.Format(null, StringPool.GetString(-1530268598), ekw()));
        }
    }

    private bool VerifyRsa(byte[] hash, byte[] signature, string hashAlgorithm, object padding)
    {
        Guard.ThrowIfNull(hashAlgorithm, StringPool.GetString(-1530268575));
        // Called with the hash length and algorithm name before either RSA path runs.
        KeyObjectBase.ela(hash.Length, hashAlgorithm);
        string paddingName = padding?.ToString();
        if (paddingName == null || paddingName == StringPool.GetString(-1530268531))
        {
            // CKM_RSA_PKCS does not hash its input, so the token checks the signature against the
            // bytes elb builds from the hash and algorithm name, not against the bare hash.
            byte[] digestInfo = KeyObjectBase.elb(hash, hashAlgorithm);
            IMechanism mechanism = emb().GetSession().Factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS);
            try
            {
                emb().GetSession().Verify(mechanism, ema(), digestInfo, signature, out var isValid);
                return isValid;
            }
            finally
            {
                if (mechanism != null)
                {
                    ((IDisposable)mechanism).Dispose();
                }
            }
        }
        if (paddingName == StringPool.GetString(-1530273530))
        {
            // The PSS parameters come from the hash algorithm name. The nested finally blocks
            // dispose the mechanism before the parameters it was created with.
            IMechanismParams mechanismParams = Pkcs11Extensions.CreateRsaPssParams(emb().GetSession().Factories.MechanismParamsFactory, hashAlgorithm);
            try
            {
                IMechanism pssMechanism = emb().GetSession().Factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS_PSS, mechanismParams);
                try
                {
                    emb().GetSession().Verify(pssMechanism, ema(), hash, signature, out var isPssValid);
                    return isPssValid;
                }
                finally
                {
                    if (pssMechanism != null)
                    {
                        ((IDisposable)pssMechanism).Dispose();
                    }
                }
            }
            finally
            {
                if (mechanismParams != null)
                {
                    ((IDisposable)mechanismParams).Dispose();
                }
            }
        }
        // Reached for any padding text other than the two accepted names.
        throw new NotSupportedException(string.Format(null, StringPool.GetString(-1530268543), padding));
    }

    private bool VerifyEcdsa(byte[] hash, byte[] signature)
    {
        using IMechanism mechanism = emb().GetSession().Factories.MechanismFactory.Create(CKM.CKM_ECDSA);
        emb().GetSession().Verify(mechanism, ema(), hash, signature, out var isValid);
        return isValid;
    }

    private bool VerifyDsa(byte[] hash, byte[] signature)
    {
        using IMechanism mechanism = emb().GetSession().Factories.MechanismFactory.Create(CKM.CKM_DSA);
        emb().GetSession().Verify(mechanism, ema(), hash, signature, out var isValid);
        return isValid;
    }

}
