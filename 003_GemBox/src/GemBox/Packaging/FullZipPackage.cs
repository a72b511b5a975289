/*
 * Lists a zip-backed package's parts lazily, so no work happens until enumeration starts. It first
 * loads the content-types entry into a lookup, then walks the archive entries. It skips the
 * content-types entry and ".piece" entries, and yields a part only when the converted name is
 * valid and has a content type.
 */
namespace GemBox.Packaging
{
	using System.Collections.Generic;
	using System.Xml;
	using GemBox;
	using GemBox.Packaging.Compatibility;
	using GemBox.Xml;

	internal class FullZipPackage : ZipPackage
	{
		#region Constructors (1) 

		public FullZipPackage(IZipArchive zipArchive, bool isReadOnly, string displayName) : base(zipArchive, isReadOnly, displayName)
		{
		}

		#endregion

		#region Methods (1) 

		#region Protected 

		protected override IEnumerable<Part> GetPartsCore()
		{
			IZipArchiveEntry contentTypesGemBoxZipEntry = zipArchive.GetEntry(PackageInfo.ContentTypes.NameHint);

			var partContentTypes = new PartContentTypeCollection();

			XNode.Read(contentTypesGemBoxZipEntry.Open(),
				partContentTypes.Read,
				new XmlReaderSettings { NameTable = contentTypesNameTable });

			foreach (IZipArchiveEntry entry in zipArchive.Entries)
			{
				string entryName = entry.FullName;

				if (entryName == PackageInfo.ContentTypes.NameHint || entryName.EndsWith(".piece"))
					continue;

				string uri = ConvertZipEntryNameToPartName(entryName);

				if (PartNameHelper.IsValid(uri))
				{
					// An entry whose name has no content type in the lookup is left out silently.
					string contentType = partContentTypes[uri];

					if (contentType != null)
					{
						yield return new ZipPart(this, entry, uri, contentType,
							entry.CompressedLength < entry.Length);
					}
				}
			}
		}

		#endregion

		#endregion
	}
}
