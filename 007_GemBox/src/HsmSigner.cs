/*
 * Signs data with a private key held on a PKCS#11 token through Pkcs11Interop. The constructor
 * records whether the key carries CKA_ALWAYS_AUTHENTICATE. SignWithKeyType then picks a mechanism
 * by key type: RSA PKCS#1 v1.5 or PSS, DSA, or ECDSA. Each mechanism path ends in Sign, which logs
 * in when needed and may supply a per-key PIN. pinRejected remembers a failed per-key PIN attempt
 * so that later calls on the same instance sign without one.
 */
using System;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;

internal sealed class HsmSigner : KeyObjectBase
{
    private readonly bool alwaysAuthenticate;
    private bool pinRejected;

    internal HsmSigner(IObjectHandle objectHandle, Pkcs11Token sessionSlot) : base(objectHandle, sessionSlot)
    {
        // An attribute that cannot be read, or whose value cannot be read as a boolean, counts as
        // false. Such keys take the plain signing path unless the caller passes a pin.
        using (var attributes = ReadAttributes(new CKA[] { CKA.CKA_ALWAYS_AUTHENTICATE }))
        {
            var attribute = attributes[0];

            try
            {
                alwaysAuthenticate = !attribute.CannotBeRead && attribute.GetValueAsBool();
            }
            catch (AttributeValueException)
            {
                alwaysAuthenticate = false;
            }
        }
    }

    /// <summary>
    /// Dispatches on the key's CKK type, and any type other than RSA, DSA or ECDSA throws
    /// NotSupportedException. Only the RSA path uses hashAlgorithmName and signatureAlgorithm.
    /// </summary>
    internal byte[] SignWithKeyType(byte[] data, string hashAlgorithmName, object signatureAlgorithm, string pin)
    {
        switch (GetKeyType())
        {
            case CKK.CKK_RSA:
            {
                return SignWithRsa(data, hashAlgorithmName, signatureAlgorithm, pin);
            }
            case CKK.CKK_DSA:
            {
                return SignWithDsa(data, pin);
            }
            case CKK.CKK_ECDSA:
            {
                return SignWithEcdsa(data, pin);
            }
            default:
            {
                throw new NotSupportedException(string.Format(null, StringPool.GetString(-1530268598), GetKeyType()));
            }

        }
    }

    private byte[] SignWithRsa(byte[] data, string hashAlgorithmName, object signatureAlgorithm, string pin)
    {
        Guard.ThrowIfNull(hashAlgorithmName, StringPool.GetString(-1530268575));
        KeyObjectBase.ValidateDataLength(data.Length, hashAlgorithmName);

        // A null signatureAlgorithm falls into the first branch, which makes PKCS#1 v1.5 the
        // default.
        var mechanismType = signatureAlgorithm?.ToString();

        if (mechanismType == null || mechanismType == StringPool.GetString(-1530268531))
        {
            // CKM_RSA_PKCS signs exactly the bytes it is given without hashing them. The hash in
            // data is therefore first wrapped in a DigestInfo structure naming hashAlgorithmName.
            var x509Data = KeyObjectBase.EncodeDigestInfo(data, hashAlgorithmName);

            using (var mechanism = GetSession().GetSession().Factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS))
                return Sign(mechanism, x509Data, pin);
        }
        else if (mechanismType == StringPool.GetString(-1530273530))
        {
            const CKM rsaPssMechanism = CKM.CKM_RSA_PKCS_PSS;

            var mechanismFactory = GetSession().GetSession().Factories.MechanismParamsFactory;

            // The PSS parameters are built from the same hash name, and the data goes to the
            // mechanism as is, without DigestInfo wrapping.
            using (var mechanismParams = Pkcs11Extensions.CreateRsaPssParams(mechanismFactory, hashAlgorithmName))
            using (var mechanism = GetSession().GetSession().Factories.MechanismFactory.Create(rsaPssMechanism, mechanismParams))
                return Sign(mechanism, data, pin);
        }
        else
        {
            throw new NotSupportedException(string.Format(null, StringPool.GetString(-1530268543), signatureAlgorithm));
        }
    }

    private byte[] SignWithDsa(byte[] data, string pin)
    {
        using (var mechanism = GetSession().GetSession().Factories.MechanismFactory.Create(CKM.CKM_DSA))
            return Sign(mechanism, data, pin);
    }

    private byte[] SignWithEcdsa(byte[] data, string pin)
    {
        using (var mechanism = GetSession().GetSession().Factories.MechanismFactory.Create(CKM.CKM_ECDSA))
            return Sign(mechanism, data, pin);
    }

    private byte[] Sign(IMechanism mechanism, byte[] data, string pin)
    {
        var session = GetSession().GetSession();

        // Login and a per-key PIN are attempted when the key demands re-authentication or the
        // caller supplies a pin.
        if (this.alwaysAuthenticate || pin != null)
        {
            // On a protected authentication path the PIN is entered on the token itself, so null
            // is passed instead of the stored PIN.
            if (!Pkcs11Extensions.IsLoggedIn(session))
                session.Login(CKU.CKU_USER, GetSession().GetTokenInfo().TokenFlags.ProtectedAuthenticationPath ? null : GetSession().GetPin());

            // Once a per-key PIN has been rejected, this instance signs without one for the rest
            // of its life.
            if (this.pinRejected)
            {
                return session.Sign(mechanism, GetObjectHandle(), data);
            }
            else
            {
                try
                {
                    // The caller's pin takes precedence over the stored PIN for the per-key login.
                    return session.Sign(mechanism, GetObjectHandle(),
                                        GetSession().GetTokenInfo().TokenFlags.ProtectedAuthenticationPath ? null :
                                        pin ?? GetSession().GetPin(), data);
                }
                catch (Pkcs11Exception ex) when (ex.Method == StringPool.GetString(-1530268494))
                {
                    this.pinRejected = true;

                    return session.Sign(mechanism, GetObjectHandle(), data);
                }
            }
        }
        else
        {
            // With no re-authentication flag and no pin, the key is used in the session's current
            // state without any login.
            return session.Sign(mechanism, GetObjectHandle(), data);
        }
    }
}
