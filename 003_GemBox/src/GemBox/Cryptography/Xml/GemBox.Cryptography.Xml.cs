/*
 * Declares the contract for an object that an XML signature references, and constants naming
 * signature algorithms and the XML-DSig namespace. An ISignatureObject reports whether it is empty
 * and gives the type and URI for its reference. It computes its digest with a named hash algorithm
 * and writes itself to an XmlWriter.
 */
namespace GemBox.Cryptography.Xml {
    using System.Xml;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Pkcs;
    using System.Security.Cryptography.X509Certificates;

    internal interface ISignatureObject {

        // Properties.
        bool IsEmpty {
            get;
        }
        string ReferenceType {
            get;
        }
        string ReferenceURI {
            get;
        }

        // Methods.
        byte[] CalculateDigest(string hashAlgorithm);
        void Write(XmlWriter writer);
    }

    // Summary:
    //     Specifies the signature method to use when calculating a Signature.
    internal static class SignatureMethods {

        // Fields.
        public const string RSAwithSHA1 = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
        /// <summary>
        /// These values are standard algorithm identifier URIs that are matched as exact strings,
        /// so even a small change in spelling makes them unrecognized.
        /// </summary>
        public const string RSAwithSHA256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        public const string RSAwithSHA512 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512";
        public const string ECDSAwithSHA1 = "http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha1";
        public const string ECDSAwithSHA256 = "http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha256";
        public const string ECDSAwithSHA512 = "http://www.w3.org/2001/04/xmldsig-more#ecdsa-sha512";
        public const string DSAwithSHA1 = "http://www.w3.org/2000/09/xmldsig#dsa-sha1";
        public const string DSAwithSHA256 = "http://www.w3.org/2009/xmldsig11#dsa-sha256";
    }

    /// <summary>
    /// Holds the XML-DSig namespace URI and the identifier used as the default signature Id.
    /// </summary>
    internal static class XmlSignatureConstants {

        // Fields.
        public const string XmlDsigNamespace = "http://www.w3.org/2000/09/xmldsig#";
        public const string DefaultSignatureId = "signatureId";
    }
}
