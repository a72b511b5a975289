/*
 * Lists XAdES commitment kinds, including None and a combined created-and-approved value.
 */
namespace GemBox.Cryptography.Xml.Xades {
    using System.Xml;
    using System.Xml.Serialization;

    internal enum CommitmentType {

        // Fields.
        None,
        Created,
        Approved,
        CreatedAndApproved,
    }
}
