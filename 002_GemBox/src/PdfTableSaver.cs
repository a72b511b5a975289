/*
 * Writes an incremental cross-reference table update. An unmodified document returns the current
 * section without writing anything. Otherwise it builds a table-type cross-reference linked to the
 * current section, serializes the modified and referenced objects, collects their entries, merges
 * the trailer, writes the table to Writer and returns it as the new section.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class PdfTableSaver : PdfWriterCore
{
	internal PdfTableSaver(PdfDocument document, DocumentContext context) : base(document,
		context)
	{
	}

	protected override XrefSection WriteDocument2()
	{
		XrefSection currentSection = GetCurrentTable();
		if (!IsModified())
			return currentSection;

		var crossReference = new PdfCrossReferenceStream(antl(), PdfWriteMode.Writing, PdfCrossReferenceType.Table);
		crossReference.Link(currentSection);
		currentSection.GetTableCache().annj(GetDocument(), crossReference);

		bool found;
		// found decides where indirectObject goes: into the entry collection when it already
		// existed, otherwise into the trailer merge.
		PdfIndirectObject indirectObject = GetOrAddObject(crossReference, out found);

		ICollection<PdfWriterBase.ObjectBatch> batches;
		IList<PdfIndirectObject> writtenObjects = PdfWriterBase.SerializeChangedObjects(crossReference.CrossRefWriter, null,
			ModifiedObjects.Concat<PdfIndirectObject>(ReferencedObjects), currentSection, out batches);

		int count;
		int writeResult = WriteObjects(writtenObjects, crossReference, out count);
		List<XrefEntry> entries = CollectReferences(writtenObjects.Count, count, currentSection);
		RegisterStructure(currentSection);
		CollectXrefEntries(ModifiedObjects.Concat<PdfIndirectObject>(ReferencedObjects).Concat(writtenObjects),
			found ? indirectObject : null, entries);
		crossReference.Initialize(new ObjectRangeList(entries), writeResult, null);
		PdfWriterBase.MergeTrailerDictionary(crossReference.CrossRefWriter.__nfc50e34704e42f359d6ac449(),
			GetDocument().__nfc50e34704e42f359d6ac449(), found ? null : indirectObject);
		crossReference.Read(Writer);
		return crossReference;
	}
}
