/*
 * Appends an incremental update whose cross-reference data is written as a stream, so changed and
 * added objects can be packed into object streams. Initialize gives int.MaxValue as a collection
 * id to added objects that have none, and also to changed objects when CompressChangedObjects is
 * set. SetFileSecurity and BuildSections put encryption-related objects at id 0, which keeps them
 * out of compression. BuildSections truncates if needed and chains a new section after the
 * previous one. It then assigns ids, writes the object streams, writes the remaining objects, adds
 * the cross-reference stream's own entry and writes the trailer.
 */
using System.Linq;
using GemBox.Collections;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.IO.FileBuilders
{
	internal sealed class PdfFileIncrementalStreamReferenceWriteBuilder : PdfFileIncrementalWriteBuilder
	{
		internal PdfFileIncrementalStreamReferenceWriteBuilder(PdfDocument document, PdfFile file) : base(document, file)
		{ }

		protected override void Initialize()
		{
			base.Initialize();
			if(this.HasChangedContent)
			{
				// Objects that already carry a collection id keep it, so only objects still
				// without one are given int.MaxValue.
				this.AddedObjects.Where(obj => !obj.HasCollectionId).Execute(obj => obj.CollectionId = int.MaxValue);
				if(this.Options.CompressChangedObjects)
				{
					// Changed objects are marked only when the option is on. Here id 0 counts as
					// unassigned, so a changed object at 0 also becomes int.MaxValue; the
					// encryption ids are set to 0 after this step.
					this.ChangedObjects.Where(obj => !obj.HasCollectionId || obj.CollectionId == 0).Execute(obj => obj.CollectionId = int.MaxValue);
				}
			}
		}

		protected override void SetFileSecurity()
		{
			base.SetFileSecurity();
			if(this.File.EncryptionDictionary != null)
			{
				// Encryption dictionary must not be compressed, since other objects can't be decrypted.
				this.Document.CatalogDictionary.IndirectParent!.CollectionId = 0;
			}
		}

		protected override PdfFileSection BuildSections()
		{
			var prevFileSection = this.TruncateIfNecessary();

			if(!this.HasChangedContent)
			{
				return prevFileSection;
			}

			var fileSection = new PdfFileStreamReferenceSection(this.File, PdfFileSectionState.Writing);

			fileSection.SetPreviousSection(prevFileSection);
			prevFileSection.Documents.Move(this.Document, fileSection);

			// A reused encryption object is already in the file, so only a newly created one is
			// pinned to id 0.
			var encryptionObject = this.SetTrailerEncryption(fileSection, out bool isEncryptionNew);
			if(encryptionObject != null && isEncryptionNew)
			{
				// Encryption dictionary must not be compressed, since other objects can't be decrypted.
				encryptionObject.CollectionId = 0;
			}

			// The objectStreams output groups the objects to be compressed; each group is
			// serialized into its stream before anything is positioned in the file.
			var trailerObjects = PdfFileWriteBuilder.GetTrailerObjects(fileSection.Trailer, null, this.ChangedObjects.Concat(this.AddedObjects), prevFileSection, out var objectStreams);

			int lastFileObjectIndex = this.AssignIds(trailerObjects, fileSection, out int previousFreeObjectNumber);

			var fileObjectEntries = this.CreateFileObjectEntriesWithFreeList(trailerObjects.Count, previousFreeObjectNumber, prevFileSection);

			foreach(var group in objectStreams)
			{
				group.ObjectStream.Write(group.Objects, fileObjectEntries, this.FileWriter.Settings, this.File.Reader.Settings);
				fileSection.ObjectStreams.Add(group.ObjectStream);
			}

			this.PositionAtEnd(prevFileSection);
			// Changed objects are written here only when their collection id is 0, since the
			// others went into object streams. Added and trailer objects are filtered to new file
			// ids, and the last trailer object is held back because its entry needs the final
			// writer position.
			this.WriteFileObjects(this.ChangedObjects.Where(obj => obj.CollectionId == 0).Concat(this.AddedObjects.Concat(trailerObjects.Take(trailerObjects.Count - 1)).Where(obj => obj.FileObjectId.IsNew)), isEncryptionNew ? encryptionObject : null, fileObjectEntries);

			this.FileWriter.WriteEndOfLineIfNeeded();
			var prevFilePosition = this.FileWriter.Position;

			// The offset is measured from the header. For example, a header at 10 and a writer at
			// 5010 give an entry at 5000.
			fileObjectEntries.Add(fileSection.Trailer.FileObjects.SetTableEntry(fileSection.Trailer.Dictionary.ParentStream!.IndirectParent, prevFilePosition - this.File.Header.Position));

			fileSection.SetCrossReferenceInformation(new PdfCrossReferenceSection(fileObjectEntries), lastFileObjectIndex);

			// A new encryption object is passed as null because SetTrailerEncryption already
			// stored it in the trailer's Encrypt entry.
			PdfFileWriteBuilder.InitializeTrailerDictionary(fileSection.Trailer.Dictionary, this.Document.Dictionary, isEncryptionNew ? null : encryptionObject);

			fileSection.Write(this.FileWriter);

			return fileSection;
		}
	}
}
