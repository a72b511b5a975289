/*
 * Writes a whole document as one section with a classic cross-reference table. Ids are numbered
 * from 1, the document's new objects first and then the trailer's objects. All of these are
 * written in that order while their entries are collected, and then the table and trailer are
 * written.
 */
using System.Linq;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.IO.FileBuilders
{
	internal sealed class PdfFileFullTableReferenceWriteBuilder: PdfFileFullWriteBuilder
	{
		internal PdfFileFullTableReferenceWriteBuilder(PdfDocument document, PdfFile file): base(document, file)
		{
		}

		protected override PdfFileSection BuildSections()
		{
			var trailerFileSection = new PdfFileTableReferenceSection(this.File, PdfFileSectionState.Writing, PdfCrossReferenceType.Table);
			trailerFileSection.SetPreviousSection(null);
			trailerFileSection.Documents.Add(this.Document);

			var encryptIndirectObject = this.SetTrailerEncryption(trailerFileSection);
			var trailerObjects = GetTrailerObjects(trailerFileSection.Trailer, null, this.NewObjects, null, out var objectStreams);
			// Numbering follows the same order as the write below, so each entry matches the
			// object written at that point.
			this.AssignIds(trailerObjects);

			// New section file objects records.
			var fileObjectEntries = this.CreateFileObjectEntries(trailerObjects.Count);

			// New indirect objects.
			this.WriteFileObjects(this.NewObjects.Concat(trailerObjects), encryptIndirectObject, fileObjectEntries);

			trailerFileSection.SetCrossReferenceInformation(new(fileObjectEntries), -1, null);

			// Trailer dictionary.
			InitializeTrailerDictionary(trailerFileSection.Trailer.Dictionary, this.Document.Dictionary, null);

			trailerFileSection.Write(this.FileWriter!);
			return trailerFileSection;
		}
	}
}
