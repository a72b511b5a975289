/*
 * Writes a whole document as a single section whose cross-reference data is itself a stream, so
 * objects can be packed into object streams. New objects without a collection id share
 * int.MaxValue. The encryption dictionary always gets 0, and the catalog also gets 0 when
 * encrypting. After ids are assigned, each object stream is filled and adds its entries, the
 * remaining new objects are written, and the trailer stream's own entry is added at the current
 * offset. Then the trailer dictionary is initialized and the section is written.
 */
using System.Linq;
using GemBox.Collections;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.IO.FileBuilders
{
	internal sealed class PdfFileFullStreamReferenceWriteBuilder: PdfFileFullWriteBuilder
	{
		internal PdfFileFullStreamReferenceWriteBuilder(PdfDocument document, PdfFile file): base(document, file)
		{
		}

		protected override PdfVersion CoerceFileHeaderVersion()
		{
			// Versions 1.5 and higher are required, due to the usage of XRefStm and ObjStm.
			return base.CoerceFileHeaderVersion().ToHigher(PdfVersion.PDF_1_5);
		}

		protected override void Initialize()
		{
			base.Initialize();

			// Only objects lacking a collection id are changed; ids set earlier are kept.
			this.NewObjects.Where(obj => !obj.HasCollectionId).Execute(obj => obj.CollectionId = int.MaxValue);
		}

		protected override void SetFileSecurity()
		{
			base.SetFileSecurity();

			if (this.File.EncryptionDictionary != null)
			{
				// The document catalog cannot be compressed inside an object stream when encryption is used. 
				this.Document.CatalogDictionary.IndirectParent!.CollectionId = 0;
			}
		}

		protected override PdfFileSection BuildSections()
		{
			var trailerFileSection = new PdfFileStreamReferenceSection(this.File, PdfFileSectionState.Writing);
			trailerFileSection.SetPreviousSection(null);
			trailerFileSection.Documents.Add(this.Document);

			var encryptIndirectObject = this.SetTrailerEncryption(trailerFileSection);

			if (encryptIndirectObject != null)
			{
				// The encryption dictionary gets collection id 0, the same value the catalog is
				// given when encryption is used.
				encryptIndirectObject.CollectionId = 0;
			}

			// Returns the objects the trailer adds, which are numbered after the document's new
			// objects, and the object streams to fill.
			var trailerObjects = GetTrailerObjects(trailerFileSection.Trailer, null, this.NewObjects, null, out var objectStreams);
			this.AssignIds(trailerObjects);

			// New section file objects records.
			var fileObjectEntries = this.CreateFileObjectEntries(trailerObjects.Count);

			// Object streams.
			foreach (var objectStreamWithObjects in objectStreams)
			{
				// Each object stream serializes its objects and appends one stream entry per
				// object to fileObjectEntries before the plain objects are written.
				objectStreamWithObjects.ObjectStream.Write(objectStreamWithObjects.Objects, fileObjectEntries, this.FileWriter!.Settings, this.File.Reader.Settings);
				trailerFileSection.ObjectStreams.Add(objectStreamWithObjects.ObjectStream);
			}

			// New indirect objects.
			this.WriteFileObjects(this.NewObjects.Concat(trailerObjects.Take(trailerObjects.Count - 1)).Where(obj => obj.FileObjectId.IsNew), encryptIndirectObject, fileObjectEntries);

			var fileWriter = this.FileWriter!;
			fileWriter.WriteEndOfLineIfNeeded();
			// The trailer stream's object, the last trailer object, is left out of the plain write
			// above and gets its table entry here at the writer's offset relative to the header.
			// For example, position 2048 with the header at 0 records 2048.
			fileObjectEntries.Add(trailerFileSection.Trailer.FileObjects.SetTableEntry(trailerFileSection.Trailer.Dictionary.ParentStream.IndirectParent!, fileWriter.Position - this.File.Header.Position));
			trailerFileSection.SetCrossReferenceInformation(new(fileObjectEntries), -1);

			// Trailer dictionary.
			InitializeTrailerDictionary(trailerFileSection.Trailer.Dictionary, this.Document.Dictionary, null);

			trailerFileSection.Write(fileWriter);
			return trailerFileSection;
		}
	}
}
