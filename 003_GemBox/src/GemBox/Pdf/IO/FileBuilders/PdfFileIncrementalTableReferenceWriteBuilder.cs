/*
 * Appends an incremental update with a classic cross-reference table. It follows the same steps as
 * the stream variant: truncate if needed, chain a new section, set encryption, assign ids, build
 * free-list entries, write objects, then write the table and trailer. No object streams are used,
 * so every changed, added and trailer object is written directly.
 */
using System.Linq;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.IO.FileBuilders
{
	internal sealed class PdfFileIncrementalTableReferenceWriteBuilder : PdfFileIncrementalWriteBuilder
	{
		internal PdfFileIncrementalTableReferenceWriteBuilder(PdfDocument document, PdfFile file) : base(document, file)
		{ }

		protected override PdfFileSection BuildSections()
		{
			// When only truncation was needed, the section from TruncateIfNecessary is returned
			// and nothing new is written.
			var prevFileSection = this.TruncateIfNecessary();

			if(!this.HasChangedContent)
			{
				return prevFileSection;
			}

			var fileSection = new PdfFileTableReferenceSection(this.File, PdfFileSectionState.Writing, PdfCrossReferenceType.Table);

			fileSection.SetPreviousSection(prevFileSection);
			prevFileSection.Documents.Move(this.Document, fileSection);

			var encryptionObject = this.SetTrailerEncryption(fileSection, out bool isEncryptionNew);

			// The object-stream grouping is discarded, because a table section cannot reference
			// compressed objects.
			var trailerObjects = PdfFileWriteBuilder.GetTrailerObjects(fileSection.Trailer, null, this.ChangedObjects.Concat(this.AddedObjects), prevFileSection, out _);

			int lastFileObjectIndex = this.AssignIds(trailerObjects, fileSection, out int previousFreeObjectNumber);

			var fileObjectEntries = this.CreateFileObjectEntriesWithFreeList(trailerObjects.Count, previousFreeObjectNumber, prevFileSection);

			this.PositionAtEnd(prevFileSection);
			// Every changed, added and trailer object is written uncompressed, in this order,
			// starting where the previous section ends.
			this.WriteFileObjects(this.ChangedObjects.Concat(this.AddedObjects).Concat(trailerObjects), isEncryptionNew ? encryptionObject : null, fileObjectEntries);

			fileSection.SetCrossReferenceInformation(new PdfCrossReferenceSection(fileObjectEntries), lastFileObjectIndex, null);

			PdfFileWriteBuilder.InitializeTrailerDictionary(fileSection.Trailer.Dictionary, this.Document.Dictionary, isEncryptionNew ? null : encryptionObject);

			fileSection.Write(this.FileWriter);

			return fileSection;
		}
	}
}
