/*
 * Builds the Office-specific part of an XML signature, which carries optional signer comments,
 * signature text, a signature image and two address strings. The constructor wraps a
 * BasicSignatureObject with the id idOfficeObject and gives it one SignatureProperty, with
 * WriteSignatureProperty as that property's writer callback. Write, CalculateDigest, ReferenceType
 * and ReferenceURI all pass straight through to the wrapped object. The callback emits a
 * SignatureInfoV1 element when any of the first three values is non-null, and a SignatureInfoV2
 * element when either address is non-null.
 */
using GemBox.Cryptography.Xml;
using System;
using System.Xml;

namespace GemBox.Packaging.Cryptography
{
    internal class IdOfficeObject : ISignatureObject
    {
        public const string OfficeObjectId = "idOfficeObject";
        public const string OfficeSignaturePropertyId = "idOfficeV1Details";
        public const string OfficeSignatureNamespace = "http://schemas.microsoft.com/office/2006/digsig";

        private readonly string signatureComments;
        private readonly string signatureText;
        private readonly byte[] signatureImage;
        private readonly string address1;
        private readonly string address2;
        private BasicSignatureObject basicSignatureObject;

        public IdOfficeObject(
            string signatureComments,
            string signatureText,
            byte[] signatureImage,
            string address1,
            string address2)
        {
            this.signatureComments = signatureComments;
            this.signatureText = signatureText;
            this.signatureImage = signatureImage;
            this.address1 = address1;
            this.address2 = address2;

            this.basicSignatureObject = new BasicSignatureObject(OfficeObjectId);
            // The fields are assigned above before this registration because the callback reads
            // them from this instance, not from values captured here; the property targets the
            // reference "#signatureId".
            this.basicSignatureObject.SignatureProperties.Add(new SignatureProperty(OfficeSignaturePropertyId, "#signatureId", this.WriteSignatureProperty));
        }

        /// <summary>
        /// Only null counts as missing, so an empty string in any of the five fields still makes
        /// the object non-empty and produces its element.
        /// </summary>
        public bool IsEmpty => !this.HasSignatureInfoV1() && !this.HasSignatureInfoV2();

        public string ReferenceType => this.basicSignatureObject.ReferenceType;
        public string ReferenceURI => this.basicSignatureObject.ReferenceURI;

        public byte[] CalculateDigest(string hashAlgorithm)
        {
            return this.basicSignatureObject.CalculateDigest(hashAlgorithm);
        }

        public void Write(XmlWriter writer)
        {
            this.basicSignatureObject.Write(writer);
        }

        /// <summary>
        /// V1 is written before V2, and either, both or neither may appear; for example, with only
        /// address1 set, the output is just SignatureInfoV2 containing Address1.
        /// </summary>
        public void WriteSignatureProperty(XmlWriter writer)
        {
            if (this.HasSignatureInfoV1())
            {
                this.WriteSignatureInfoV1(writer);
            }

            if (this.HasSignatureInfoV2())
            {
                this.WriteSignatureInfoV2(writer);
            }
        }

        private void WriteSignatureInfoV1(XmlWriter writer)
        {
            writer.WriteStartElement("SignatureInfoV1", OfficeSignatureNamespace);

            if (this.signatureComments != null)
            {
                writer.WriteElement("SignatureComments", this.signatureComments);
            }

            if (this.signatureText != null)
            {
                writer.WriteElement("SignatureText", this.signatureText);
            }

            if (this.signatureImage != null)
            {
                writer.WriteElement("SignatureImage", Convert.ToBase64String(this.signatureImage));
            }

            // SignatureType is written with the value 1 whenever the V1 element exists, even if
            // only comments were supplied.
            writer.WriteElement("SignatureType", "1");

            writer.WriteEndElement();
        }

        private void WriteSignatureInfoV2(XmlWriter writer)
        {
            writer.WriteStartElement("SignatureInfoV2", OfficeSignatureNamespace);

            if (this.address1 != null)
            {
                writer.WriteElement("Address1", this.address1);
            }

            if (this.address2 != null)
            {
                writer.WriteElement("Address2", this.address2);
            }

            writer.WriteEndElement();
        }

        private bool HasSignatureInfoV1()
        {
            return this.signatureComments != null || this.signatureText != null || this.signatureImage != null;
        }

        private bool HasSignatureInfoV2()
        {
            return this.address1 != null || this.address2 != null;
        }
    }
}
