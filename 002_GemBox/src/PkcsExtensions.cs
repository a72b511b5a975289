/*
 * Helpers over the Pkcs11Interop high-level API. They decide from a session's state whether a user
 * is logged in, build an object attribute from a boxed value by its runtime type, and build
 * RSA-PSS parameters for a named hash. Any input outside the handled cases throws
 * NotSupportedException.
 */
using System;
using System.Runtime.CompilerServices;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.Factories;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;

static class PkcsExtensions
{
    public static bool IsUserLoggedIn(this ISession session)
    {
        var state = session.GetSessionInfo().State;

        switch (state)
        {
            // The security officer's read-write state also counts as logged in.
            case CKS.CKS_RO_USER_FUNCTIONS:
            case CKS.CKS_RW_USER_FUNCTIONS:
            case CKS.CKS_RW_SO_FUNCTIONS:
                return true;

            // Only the two public-session states return false; any other state throws with the
            // state in the message.
            case CKS.CKS_RO_PUBLIC_SESSION:
            case CKS.CKS_RW_PUBLIC_SESSION:
                return false;

            default:
                throw new NotSupportedException(string.Format(null, ResourceStrings.ResolveString(1898326179), state));
        }
    }

    public static IObjectAttribute CreateObjectAttribute(this IObjectAttributeFactory factory, CKA type, object value)
    {
        // The runtime type of value picks the matching factory overload; any other type, including
        // null, throws.
        switch (value)
        {
            case CKO v:
                return factory.Create(type, v);

            case CKC v:
                return factory.Create(type, v);

            case bool v:
                return factory.Create(type, v);

            case string v:
                return factory.Create(type, v);

            case byte[] v:
                return factory.Create(type, v);

            default:
                throw new NotSupportedException();
        }
    }

    public static ICkRsaPkcsPssParams CreateRsaPssParams(this IMechanismParamsFactory factory, string hashAlg)
    {
        // Names are compared with ordinal string equality. Each name picks the matching hash
        // mechanism, the MGF1 variant for that hash and a salt length equal to the digest size in
        // bytes: 20, 32, 48 or 64.
        if (hashAlg == ResourceStrings.ResolveString(1898328172))
            return factory.CreateCkRsaPkcsPssParams((ulong)CKM.CKM_SHA_1, (ulong)CKG.CKG_MGF1_SHA1, 20);

        if (hashAlg == ResourceStrings.ResolveString(1898331565))
            return factory.CreateCkRsaPkcsPssParams((ulong)CKM.CKM_SHA256, (ulong)CKG.CKG_MGF1_SHA256, 32);

        if (hashAlg == ResourceStrings.ResolveString(1898328167))
            return factory.CreateCkRsaPkcsPssParams((ulong)CKM.CKM_SHA384, (ulong)CKG.CKG_MGF1_SHA384, 48);

        if (hashAlg == ResourceStrings.ResolveString(1898328212))
            return factory.CreateCkRsaPkcsPssParams((ulong)CKM.CKM_SHA512, (ulong)CKG.CKG_MGF1_SHA512, 64);

        throw new NotSupportedException(string.Format(null, ResourceStrings.ResolveString(1898326263), hashAlg));
    }
}
