/*
 * Declares outcome codes for cryptographic service calls, a DSA signature encoding choice, and the
 * contract for a signing identity. An IDigitalId exposes a certificate source with its password
 * and key storage flags. It also has flags saying whether its private or public key is external,
 * and external keys are used through its hash sign and verify methods.
 */
namespace GemBox.Cryptography {
    using System.Security;
    using System.Security.Cryptography;
    using System.Runtime.ConstrainedExecution;
    using System.IO.Compression;
    using System.Security.Cryptography.X509Certificates;
    using Microsoft.Win32.SafeHandles;

    internal enum CryptoServiceOperationStatus {

        // Fields.
        NotSupported,
        NotAvailable,
        Error,
        Success,
    }

    internal enum DSASignatureFormat {

        // Fields.
        Plain,
        Standard,
    }

    internal interface IDigitalId {

        // Public properties.
        object Source {
            get;
        }
        object Password {
            get;
        }
        X509KeyStorageFlags KeyStorageFlags {
            get;
        }

        bool HasExternalPrivateKey {
            get;
        }
        bool HasExternalPublicKey {
            get;
        }
        bool GenerateDigestInfoForExternal {
            get;
        }
        bool IsExternalPrivateKeyForDelaySign {
            get;
        }

        /// <summary>
        /// Takes a hash that has already been computed rather than the signed data, names the hash
        /// algorithm as a string and passes the padding as an untyped object.
        /// </summary>
        byte[] ExternalSignHash(byte[] hash, string hashAlgorithm, object rsaSignaturePadding);
        bool ExternalVerifyHash(byte[] hash, byte[] signature, string hashAlgorithm, object rsaSignaturePadding);
    }
}
