/*
 * Implements a package on top of a zip archive, mapping each zip entry name to a part name by
 * adding a leading slash, and mapping back by removing it. Parts are found by first reading the
 * content-types entry and then keeping every other entry that has a valid part name and a known
 * content type other than the relationships type. Relationships for the package or a part are read
 * on request from the matching relationship entry. When a writable package is disposed, it writes
 * all relationship entries and then a newly built content-types entry before disposing the
 * archive.
 */
using GemBox.Packaging.Cryptography;
using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xml = GemBox.Packaging.Xml;

namespace GemBox.Packaging
{
    internal class ZipPackage : Package
    {
        /// <summary>
        /// These read-only name tables are built once from the content-types and relationships
        /// vocabularies, shared by all instances, and passed as the NameTable whenever those
        /// entries are parsed.
        /// </summary>
        protected static readonly XNameTable contentTypesNameTable =
            XNameTable.CreateReadOnly(Xml.ct.All);

        protected static readonly XNameTable relationshipsNameTable =
            XNameTable.CreateReadOnly(Xml.rels.All);

        protected readonly IZipArchive zipArchive;
        private readonly ICollection<GemBox.Cryptography.Xml.XmlSignatureProperties> xmlSignaturePropertiesCollection = new List<GemBox.Cryptography.Xml.XmlSignatureProperties>();

        public ZipPackage(IZipArchive zipArchive, bool isReadOnly, string displayName) : base(isReadOnly, displayName)
        {
            this.zipArchive = zipArchive;
        }

        protected override IEnumerable<Part> GetPartsCore()
        {
            var partContentTypes = new PartContentTypeCollection();
            var contentTypesEntry = zipArchive.GetEntry(PackageInfo.ContentTypes.NameHint); // Mandatory part.
            // Content types are loaded before the loop because each part's type is looked up by
            // part name in partContentTypes. Since this method is an iterator, that read happens
            // only when the caller starts enumerating.
            XNode.Read(contentTypesEntry.Open(), partContentTypes.Read, new XmlReaderSettings { NameTable = contentTypesNameTable }, null);

            foreach (var zipEntry in zipArchive.Entries)
            {
                string zipEntryName = zipEntry.FullName;

                // Skipping happens before any name conversion; for example, an entry named
                // "a/b.xml.piece" is dropped here.
                if (zipEntryName == PackageInfo.ContentTypes.NameHint || zipEntryName.EndsWith(".piece"))
                {
                    continue;
                }

                // Any "part" with the ".piece" extension does NOT appear in the [Content_Types].xml file.

                string partName = ConvertZipEntryNameToPartName(zipEntryName);
                // Entries whose converted name fails PartNameHelper's check are dropped silently,
                // without raising an error.
                if (!PartNameHelper.IsValid(partName))
                {
                    continue;
                }

                // A null content type means the collection has no mapping for this part name, so
                // the entry is not exposed as a part.
                string contentType = partContentTypes[partName];
                // Some invalid files contain relationship ("rel") file in the [Content_Types].xml file (we don't want those).
                if (contentType == null || contentType == PackageInfo.Relationships.ContentType)
                {
                    continue;
                }

                // Compression is inferred from the sizes: an entry with a CompressedLength of 120
                // and a Length of 400 is reported as compressed, while 400 and 400 is not.
                yield return new ZipPart(this, zipEntry, partName, contentType, zipEntry.CompressedLength < zipEntry.Length);
            }
        }

        /// <summary>
        /// The zip entry is created at once, without the leading slash; for example, part
        /// "/word/document.xml" becomes entry "word/document.xml".
        /// </summary>
        internal override Part CreatePartCore(string partName, string contentType, bool compressed) =>
            new ZipPart(this, zipArchive.CreateEntry(ConvertPartNameToZipEntryName(partName), compressed),
                partName, contentType, compressed);

        /// <summary>
        /// A missing relationship entry is not an error: the collection bound to packageOrPart is
        /// returned without reading anything into it.
        /// </summary>
        protected override RelationshipCollection GetRelationshipsCore(PackageOrPart packageOrPart)
        {
            var relationships = new RelationshipCollection(packageOrPart);
            string relationshipPartName = PartNameHelper.GetRelationshipPartName(packageOrPart.Name);
            string relationshipZipEntryName = ConvertPartNameToZipEntryName(relationshipPartName);
            var relationshipZipEntry = zipArchive.GetEntry(relationshipZipEntryName);
            if (relationshipZipEntry != null)
            {
                XNode.Read(relationshipZipEntry.Open(), relationships.Read, new XmlReaderSettings { NameTable = relationshipsNameTable }, null);
            }
            return relationships;
        }

        /// <summary>
        /// Creates one compressed relationship entry for the package itself and for each part with
        /// HasRelationships set. It returns whether any entry was written, so that
        /// WriteContentTypes knows whether to register the relationships extension.
        /// </summary>
        private bool WriteRelationships()
        {
            bool hasAnyRelationship = false;
            // Add relationships from each Part.
            foreach (var packageOrPart in this.GetSelfAndParts())
            {
                if (packageOrPart.HasRelationships)
                {
                    hasAnyRelationship = true;
                    string relationshipPartName = PartNameHelper.GetRelationshipPartName(packageOrPart.Name);
                    string relationshipZipEntryName = ConvertPartNameToZipEntryName(relationshipPartName);
                    using (var writer = XWriter.Create(zipArchive.CreateEntry(relationshipZipEntryName, true).Open(), null))
                        packageOrPart.Relationships.Write(writer);
                }
            }
            return hasAnyRelationship;
        }

        /// <summary>
        /// Builds the content-types collection from scratch rather than reusing what was read. The
        /// AddCore calls register extension-keyed types, each part is added by name through Add,
        /// and the result goes to a compressed entry named by the content-types name hint.
        /// </summary>
        private void WriteContentTypes(bool hasAnyRelationship)
        {
            var partContentTypes = new PartContentTypeCollection();

            // Add required ContentType for .config file.
            partContentTypes.AddCore(new PartContentType(new PartContentTypeKey(true, PackageInfo.CustomXml.Extension), PackageInfo.CustomXml.ContentType));

            // Add required ContentType for .rels file (if needed).
            if (hasAnyRelationship)
            {
                partContentTypes.AddCore(new PartContentType(new PartContentTypeKey(true, PackageInfo.Relationships.Extension), PackageInfo.Relationships.ContentType));
            }

            // Add ContentType for each Part.
            foreach (var part in Parts)
            {
                partContentTypes.Add(part.Name, part.ContentType);
            }

            string contentTypesNamehint = PackageInfo.ContentTypes.NameHint;
            using (var writer = XWriter.Create(zipArchive.CreateEntry(contentTypesNamehint, true).Open(), null))
            {
                partContentTypes.Write(writer);
            }
        }

        /// <summary>
        /// Relationship and content-types entries are written only after base.Dispose and only for
        /// a writable package, and the zip archive is disposed last; when disposing is false,
        /// nothing after base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (xmlSignaturePropertiesCollection.Count > 0)
                PackageSigner.Sign(this, (MemoryKeepingZipArchive)zipArchive, xmlSignaturePropertiesCollection);

            base.Dispose(disposing);

            if (disposing)
            {
                if (!IsReadOnly)
                {
                    bool hasAnyRelationship = this.WriteRelationships();
                    // Relationships must be written first because their result decides whether the
                    // relationships content type gets registered.
                    this.WriteContentTypes(hasAnyRelationship);
                }
                this.zipArchive.Dispose();
            }
        }

        protected static string ConvertZipEntryNameToPartName(string entryName) =>
            "/" + entryName;

        /// <summary>
        /// Substring(1) drops the first character whatever it is, so the name is expected to start
        /// with a slash, and an empty string throws ArgumentOutOfRangeException.
        /// </summary>
        private static string ConvertPartNameToZipEntryName(string partName) =>
            partName.Substring(1);

        /// <summary>
        /// Part backed by a single zip entry: each GetStreamCore call opens that entry again, and
        /// PackageCore returns the owning ZipPackage.
        /// </summary>
        protected sealed class ZipPart : Part
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly ZipPackage package;
            private readonly IZipArchiveEntry zipEntry;

            internal ZipPart(ZipPackage package, IZipArchiveEntry zipEntry, string name, string contentType, bool isCompressed) :
                base(name, contentType, isCompressed)
            {
                this.package = package;
                this.zipEntry = zipEntry;
            }

            protected override Package PackageCore => package;
            protected override Stream GetStreamCore() => zipEntry.Open();
        }
    }
}
