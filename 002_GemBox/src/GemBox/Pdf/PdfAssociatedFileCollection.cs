/*
 * Manages a PDF array of file specification dictionaries that each carry an associated-file
 * relationship, either stored under an entry of an existing object or attached to an annotation
 * host. The add helpers build a specification, give its embedded file a modification date and a
 * media type, optionally register it in an embedded-files name tree, set the relationship, and
 * finally call Add. Add runs OnValidating2, which rejects specifications that lack these values,
 * so each helper must fill them in before calling Add.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
	public sealed class PdfAssociatedFileCollection : PdfOptionalCollection<PdfFileSpecification>
	{
		/// <summary>
		/// Wraps the array kept under AssociatedFilesProperty in the given object; the descriptor
		/// marks that entry as optional and PDF 2.0.
		/// </summary>
		internal PdfAssociatedFileCollection(PdfObject value)
			: base(ObjectBackedArrayProperty.Create(value, AssociatedFilesProperty), ItemInfo)
		{
		}

		internal PdfAssociatedFileCollection(AnnotationHost collection)
			: base(collection, ItemInfo)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfEntryDescriptor AssociatedFilesProperty = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898140712), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(PdfRequirement?));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly ArrayElementInfo ItemInfo = new ArrayElementInfo(PdfObjectType2.Dictionary, 0, PdfRequirement.Required, default(PdfRequirement?));

		internal PdfFileSpecification CreateWithRelationship(PdfAssociatedFileRelationshipType associatedRelationshipType, string filePath)
		{
			var fileSpecification = PdfFileSpecification.CreateWithName(filePath);

			// The relationship must be set before Add, because OnValidating2 throws for an item
			// without one.
			fileSpecification.SetAssociatedRelationship(associatedRelationshipType);

			Add(fileSpecification);
			return fileSpecification;
		}

		public PdfFileSpecification AddEmpty(
			PdfAssociatedFileRelationshipType associatedRelationshipType,
			string fileSpecificationName,
			string? mediaType = null,
			PdfEmbeddedFileSpecificationTree? embeddedFiles = null)
		{
			var fileSpecification = PdfFileSpecification.CreateWithName(fileSpecificationName);

			var embeddedFile = fileSpecification.SetEmbeddedFile();
			// The date and media type are set before Add, since validation throws when either is
			// missing.
			embeddedFile.ModificationDate = DateTimeOffset.Now;
			embeddedFile.MediaType = mediaType ?? ResourceStrings.ResolveString(1898293527);

			if (embeddedFiles is not null)
			{
				// MakeUniqueKey returns a key that is not yet in the tree, so the Name and the
				// tree key stay the same.
				fileSpecification.Name = embeddedFiles.MakeUniqueKey(fileSpecificationName, false, 0, out var nameString);
				embeddedFiles.Add(nameString, fileSpecification);
			}

			fileSpecification.SetAssociatedRelationship(associatedRelationshipType);
			Add(fileSpecification);
			return fileSpecification;
		}

		public PdfFileSpecification Add(PdfAssociatedFileRelationshipType associatedRelationshipType, string filePath, string? mediaType = null, PdfEmbeddedFileSpecificationTree? embeddedFiles = null)
		{
			var fileSpecification = PdfFileSpecification.Create(filePath, embeddedFiles, true, 0, out var nameString);
			var embeddedFile = fileSpecification.EmbeddedFile!;

			// Values that Create already filled in are kept, and only missing ones get defaults.
			if (!embeddedFile.ModificationDate.HasValue)
			{
				embeddedFile.ModificationDate = DateTimeOffset.Now;
			}

			if (embeddedFile.MediaType == null)
			{
				embeddedFile.MediaType = mediaType ?? ResourceStrings.ResolveString(1898293527);
			}

			if (embeddedFiles is not null)
			{
				// nameString is only used when a tree was passed in, which is the case where
				// Create was given that tree.
				embeddedFiles.Add(nameString!, fileSpecification);
			}

			fileSpecification.SetAssociatedRelationship(associatedRelationshipType);

			Add(fileSpecification);
			return fileSpecification;
		}

		/// <summary>
		/// The array stores the specification's own dictionary.
		/// </summary>
		private protected override PdfBasicObject CreateBasicObject(PdfFileSpecification item) => item.GetDictionary();

		private protected override void OnValidating2(int index, PdfFileSpecification item, bool actionAddOrSet)
		{
			Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));

			if (!item.HasAssociatedRelationship())
				throw new ArgumentException(ResourceStrings.ResolveString(1898109318), ResourceStrings.ResolveString(1898109408));

			// A specification without an embedded file passes once it has a relationship.
			if (item.EmbeddedFile is { } embeddedFile)
			{
				if (!embeddedFile.ModificationDate.HasValue)
					throw new ArgumentException(ResourceStrings.ResolveString(1898110491), ResourceStrings.ResolveString(1898110576));
				if (String.IsNullOrEmpty(embeddedFile.MediaType))
					throw new ArgumentException(ResourceStrings.ResolveString(1898110571), ResourceStrings.ResolveString(1898110626));
			}
		}
	}
}
