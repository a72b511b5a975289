/*
 * Adds XML digital signatures to a ZIP package whose parts have already been written to a
 * MemoryKeepingZipArchive. The static Sign creates one signer, which snapshots the names of
 * relationship parts, and then handles each XmlSignatureProperties in turn. For each one it finds
 * or creates the signature origin part, adds the next free sigN.xml part linked from the origin,
 * and builds a Signature. That signature's idPackageObject manifest holds a digest reference for
 * every part and every relationship set apart from the signature parts themselves, and
 * XmlSignatureWriter writes it out. The signatureLocation field is set while the parts are created
 * and must be set before the manifest is built, because part filtering reads it. Digests are taken
 * from the archive's kept copy of each entry, so the signed bytes are the ones already stored.
 */
using GemBox.Cryptography.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace GemBox.Packaging.Cryptography
{
	internal class PackageSigner
	{
		/// <summary>
		/// Joined with DefaultSignatureFolder this gives "/_xmlsignatures/origin.sigs", the origin
		/// path used when the package has no origin part yet.
		/// </summary>
		public const string SignatureOriginDefaultName = "origin.sigs";
		public const string DefaultSignatureFolder = "/_xmlsignatures/";
		/// <summary>
		/// Transform algorithm URI added to every relationship reference, so a verifier selects the
		/// same relationships before canonicalizing them.
		/// </summary>
		public const string RelationshipTransform = "http://schemas.openxmlformats.org/package/2006/RelationshipTransform";

		private readonly ZipPackage package;
		/// <summary>
		/// Source of each part's stored bytes; CreatePartReference hashes these entries instead of
		/// reading the parts again.
		/// </summary>
		private readonly MemoryKeepingZipArchive zipArchive;
		/// <summary>
		/// Snapshot taken at construction, so parts added later, such as signature parts, are not
		/// in it.
		/// </summary>
		private readonly ICollection<string> relationshipPartNames;
		/// <summary>
		/// Folder ending in '/' that holds the origin and signature parts; CreateSignatureParts
		/// sets it for each signature and ShouldPartBeAddedAsReference reads it.
		/// </summary>
		private string signatureLocation;

		private PackageSigner(ZipPackage package, MemoryKeepingZipArchive zipArchive)
		{
			this.package = package;
			this.zipArchive = zipArchive;
			this.relationshipPartNames = GetRelationshipPartNames(package);
		}

		private static ICollection<string> GetRelationshipPartNames(ZipPackage package)
		{
			var relationshipPartNames = new HashSet<string>();
			foreach (var part in package.Parts)
			{
				if (part.ContentType == PackageInfo.Relationships.ContentType)
					relationshipPartNames.Add(part.Name);
			}
			return relationshipPartNames;
		}

		public static void Sign(ZipPackage package, MemoryKeepingZipArchive zipArchive, ICollection<XmlSignatureProperties> xmlSignaturePropertiesCollection)
		{
			new PackageSigner(package, zipArchive).Sign(xmlSignaturePropertiesCollection);
		}

		private void Sign(ICollection<XmlSignatureProperties> xmlSignaturePropertiesCollection)
		{
			// Each properties object produces its own sigN.xml part; later signatures never cover
			// earlier ones, because signature parts are excluded from every manifest.
			foreach (var xmlSignatureProperties in xmlSignaturePropertiesCollection)
				Sign(xmlSignatureProperties);
		}

		private void Sign(XmlSignatureProperties xmlSignatureProperties)
		{
			// Must run before CreateSignature: it sets signatureLocation and adds the new parts,
			// which the manifest then leaves out.
			CreateSignatureParts(out var signatureOriginPart, out var signatureXmlPart);
			var signature = CreateSignature(xmlSignatureProperties);
			WriteSignature(signature, signatureXmlPart, xmlSignatureProperties.CryptographyProperties);
		}

		private void CreateSignatureParts(out Part signatureOriginPart, out Part signatureXmlPart)
		{
			signatureOriginPart = GetSignatureOrigin();

			if (signatureOriginPart == null)
			{
				signatureLocation = DefaultSignatureFolder;
				signatureOriginPart = package.Parts.Add(signatureLocation + SignatureOriginDefaultName, PackageInfo.DigitalSignatureOrigin.ContentType);
			}
			else
				signatureLocation = signatureOriginPart.Name.Substring(0, signatureOriginPart.Name.LastIndexOf('/') + 1);

			signatureXmlPart = CreateSignatureXmlPart(signatureLocation);

			// The origin part points to each signature part through a digital-signature
			// relationship.
			signatureOriginPart.Relationships.Add(PackageInfo.DigitalSignature.RelationshipType, signatureXmlPart);
		}

		private Part GetSignatureOrigin()
		{
			// Returns the first origin part found; any further origin parts are ignored.
			foreach (var part in package.Parts)
			{
				if (part.ContentType == PackageInfo.DigitalSignatureOrigin.ContentType)
					return part;
			}

			return null;
		}

		private Part CreateSignatureXmlPart(string location)
		{
			var counter = 1;

			// Picks the lowest free number: with sig1.xml and sig2.xml present, the new part is
			// sig3.xml.
			while (package.Parts.Contains(location + $"sig{counter}.xml"))
				counter++;

			return package.Parts.Add(location + $"sig{counter}.xml", PackageInfo.DigitalSignature.ContentType, true);
		}

		private Signature CreateSignature(XmlSignatureProperties xmlSignatureProperties)
		{
			var signature = new Signature();
			// The package object comes first, followed by the caller's additional objects; empty
			// objects are skipped.
			signature.Objects.Add(CreateIdPackageObject(xmlSignatureProperties.CryptographyProperties));

			foreach (var signatureObject in xmlSignatureProperties.AdditionalSignatureObjects)
			{
				if (!signatureObject.IsEmpty)
					signature.Objects.Add(signatureObject);
			}

			return signature;
		}

		private BasicSignatureObject CreateIdPackageObject(CryptographyProperties cryptographyProperties)
		{
			var idPackageObject = new BasicSignatureObject("idPackageObject");

			// First pass adds one reference per included part, including relationship parts that
			// exist as package parts.
			foreach (var part in package.Parts)
			{
				if (ShouldPartBeAddedAsReference(part))
					idPackageObject.Manifest.Add(CreatePartReference(part, cryptographyProperties.HashAlgorithm));
			}

			// Second pass adds references for the relationships of the package itself and of each
			// included part, built from the in-memory relationship collections; the package (part
			// == null) qualifies whenever it has relationships.
			foreach (var packageOrPart in package.GetSelfAndParts())
			{
				if (packageOrPart.HasRelationships)
				{
					var part = packageOrPart as Part;

					if (part == null || ShouldPartBeAddedAsReference(part))
						idPackageObject.Manifest.Add(CreatePartRelationshipReference(packageOrPart, cryptographyProperties.HashAlgorithm));
				}
			}

			// The time element is produced by a callback, so it is written only when the signature
			// properties are serialized.
			var signatureTimeWriter = new SignatureTimeWriter(cryptographyProperties.SignatureTime);
			// The time is written in UTC form with a literal Z; a local DateTime is converted to
			// UTC first.
			idPackageObject.SignatureProperties.Add(new SignatureProperty("idSignatureTime", "#signatureId", signatureTimeWriter.WriteSignatureTime));

			return idPackageObject;
		}

		/// <summary>
		/// Excludes origin and signature parts by content type, and any part under the signature
		/// folder, such as the origin's own "/_xmlsignatures/_rels/origin.sigs.rels".
		/// </summary>
		private bool ShouldPartBeAddedAsReference(Part part)
		{
			return part.ContentType != PackageInfo.DigitalSignatureOrigin.ContentType
				&& part.ContentType != PackageInfo.DigitalSignature.ContentType
				&& !part.Name.StartsWith(signatureLocation);
		}

		private Reference CreatePartReference(Part part, string hashAlgorithm)
		{
			var name = part.Name + "?ContentType=" + part.ContentType;
			var digestMethod = DigestMethods.FromFriendlyName(hashAlgorithm);
			// Zip entry names have no leading '/', hence Substring(1); the entry must exist and be
			// a MemoryKeepingZipWriteEntry, otherwise the cast throws or ContentCopy is read from
			// null.
			var zipEntry = (MemoryKeepingZipArchive.MemoryKeepingZipWriteEntry) zipArchive.GetEntry(part.Name.Substring(1));
			// The same friendly name feeds DigestMethods and HashAlgorithm.Create;
			// HashAlgorithm.Create returns null for a name it does not recognize.
			var hashers = HashAlgorithm.Create(hashAlgorithm);

			// Relationship parts are digested from their parsed relationships through the
			// relationship transform, not from their raw bytes.
			if (relationshipPartNames.Contains(part.Name))
			{
				var relationships = ReadRelationships(new MemoryStream(zipEntry.ContentCopy.ToArray()));
				return CreateRelationshipReference(relationships, name, digestMethod, hashers);
			}
			else
				return CreateSimpleReference(zipEntry, name, digestMethod, hashers);
		}

		private Reference CreatePartRelationshipReference(PackageOrPart packageOrPart, string hashAlgorithm)
		{
			var relationships = new List<Relationship>();
			foreach (var relationship in packageOrPart.Relationships)
				relationships.Add(new Relationship(relationship.Id, relationship.RelationshipType, relationship.Target, relationship.IsTargetModeExternal ? "External" : "Internal"));

			var name = PartNameHelper.GetRelationshipPartName(packageOrPart.Name) + "?ContentType=" + PackageInfo.Relationships.ContentType;
			var digestMethod = DigestMethods.FromFriendlyName(hashAlgorithm);
			var hashers = HashAlgorithm.Create(hashAlgorithm);
			return CreateRelationshipReference(relationships, name, digestMethod, hashers);
		}

		private Reference CreateSimpleReference(MemoryKeepingZipArchive.MemoryKeepingZipWriteEntry entry, string name, string digestMethod, HashAlgorithm hasher)
		{
			// The digest is the Base64 hash of the raw stored bytes.
			return new Reference(name, Convert.ToBase64String(hasher.ComputeHash(entry.ContentCopy.ToArray())), digestMethod);
		}

		private Reference CreateRelationshipReference(IList<Relationship> relationships, string name, string digestMethod, HashAlgorithm hasher)
		{
			// The digest covers canonical XML sorted by Id, while the transform lists SourceIds in
			// input order; a verifier applies the relationship transform and then C14N to reach
			// the same bytes.
			var digestValue = Convert.ToBase64String(DigestRelationships(relationships, hasher));
			var reference = new Reference(name, digestValue, digestMethod);
			var relationshipTransformWriter = new RelationshipTransformWriter(relationships);
			reference.Transforms.Add(new Transform(RelationshipTransform, relationshipTransformWriter.Write));
			reference.Transforms.Add(new Transform("http://www.w3.org/TR/2001/REC-xml-c14n-20010315", null));
			return reference;
		}

		private IList<Relationship> ReadRelationships(Stream stream)
		{
			var doc = new XmlDocument();
			// A null resolver stops Load from fetching external DTDs or entities.
			doc.XmlResolver = null;
			doc.Load(stream);
			// Takes the first Relationships element; if there is none, this is null and the next
			// line throws.
			var relationshipsElement = (XmlElement) doc.GetElementsByTagName("Relationships")[0];
			var relationshipElements = relationshipsElement.GetElementsByTagName("Relationship");
			var relationships = new List<Relationship>();

			foreach (XmlElement relationshipElement in relationshipElements)
			{
				// Id, Type and Target must be present or reading Value throws; a missing
				// TargetMode stays null and is written as "Internal" later.
				var relationship = new Relationship(
					relationshipElement.Attributes["Id"].Value,
					relationshipElement.Attributes["Type"].Value,
					relationshipElement.Attributes["Target"].Value,
					relationshipElement.Attributes["TargetMode"]?.Value);
				relationships.Add(relationship);
			}

			return relationships;
		}

		private byte[] DigestRelationships(IList<Relationship> relationships, HashAlgorithm hasher)
		{
			// The written bytes are decoded as UTF-8, canonicalized, and encoded again before
			// hashing.
			var relationshipsSection = XmlCanonicalizer.Canonicalize(Encoding.UTF8.GetString(WriteRelationships(relationships)));
			var bytes = Encoding.UTF8.GetBytes(relationshipsSection);
			return hasher.ComputeHash(bytes);
		}

		private byte[] WriteRelationships(IList<Relationship> relationships)
		{
			using (var memoryStream = new MemoryStream())
			using (var xmlWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false)))
			{
				xmlWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");

				// Ordinal order by Id, so "rId10" sorts before "rId2" because '1' < '2'.
				foreach (var relationship in relationships.OrderBy(rel => rel.Id, StringComparer.Ordinal))
				{
					xmlWriter.WriteStartElement("Relationship");
					xmlWriter.WriteAttributeString("Id", relationship.Id);
					xmlWriter.WriteAttributeString("Target", relationship.Target);
					// A null TargetMode is written as "Internal", so relationships read from XML
					// and those built in memory digest alike.
					xmlWriter.WriteAttributeString("TargetMode", relationship.TargetMode ?? "Internal");
					xmlWriter.WriteAttributeString("Type", relationship.Type);
					xmlWriter.WriteEndElement();
				}

				xmlWriter.WriteEndElement();
				// Flush pushes buffered output into the stream before ToArray copies it.
				xmlWriter.Flush();

				return memoryStream.ToArray();
			}
		}

		private void WriteSignature(Signature signature, Part signatureXmlPart, CryptographyProperties cryptographyProperties)
		{
			// The part stream is disposed as soon as the signature has been written.
			using (var stream = signatureXmlPart.GetStream())
			{
				var writer = new XmlSignatureWriter(signature, cryptographyProperties);
				writer.Write(stream);
			}
		}

		private class SignatureTimeWriter
		{
			private readonly DateTime signatureTime;

			public SignatureTimeWriter(DateTime signatureTime)
			{
				this.signatureTime = signatureTime;
			}

			/// <summary>
			/// Writes mdssi:SignatureTime with a Format child holding the literal format descriptor
			/// and a Value child holding the time.
			/// </summary>
			public void WriteSignatureTime(XmlWriter writer)
			{
				writer.WriteStartElement("mdssi", "SignatureTime", PackageInfo.DigitalSignature.NamespaceUri);

				writer.WriteStartElement("Format", PackageInfo.DigitalSignature.NamespaceUri);
				writer.WriteString("YYYY-MM-DDThh:mm:ssTZD");
				writer.WriteEndElement();

				writer.WriteStartElement("Value", PackageInfo.DigitalSignature.NamespaceUri);
				// Only Local values are converted; Utc and Unspecified values are written as
				// given.
				var utcTime = signatureTime.Kind == DateTimeKind.Local ? signatureTime.ToUniversalTime() : signatureTime;
				writer.WriteString(utcTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Holds one relationship; TargetMode may be null when the relationship was read from XML.
		/// </summary>
		private class Relationship
		{
			public string Id { get; }

			public string Type { get; }

			public string Target { get; }

			public string TargetMode { get; }

			public Relationship(string id, string type, string target, string targetMode)
			{
				Id = id;
				Type = type;
				Target = target;
				TargetMode = targetMode;
			}
		}

		private class RelationshipTransformWriter
		{
			private readonly IList<Relationship> relationships;

			public RelationshipTransformWriter(IList<Relationship> relationships)
			{
				this.relationships = relationships;
			}

			/// <summary>
			/// Writes one RelationshipReference per relationship, in input order; each element
			/// carries the prefix in its literal name and declares the mdssi namespace through an
			/// explicit xmlns attribute.
			/// </summary>
			public void Write(XmlWriter writer)
			{
				foreach (var relationship in relationships)
				{
					writer.WriteStartElement("mdssi:RelationshipReference");
					writer.WriteAttributeString("xmlns:mdssi", PackageInfo.DigitalSignature.NamespaceUri);
					writer.WriteAttributeString("SourceId", relationship.Id);
					writer.WriteEndElement();
				}
			}
		}
	}
}
