/*
 * Builds the table storage part for saving. It creates a part for writing, registers it, gathers
 * and prepares the writable records, and computes their offsets together with the existing
 * objects. It then attaches the results, the document properties and the writer.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class TableContentBuilder : PartSaveOperation
{
	internal TableContentBuilder(WorkbookModel book, ExecutionState shareCache)
		: base(book, shareCache)
	{
	}

	protected override EmfStreamPartBase CreateContent()
	{
		DocumentPart part = new DocumentPart(GetContext(), StreamState.Writing, StorageKind.Table);
		part.SetSource(null);
		part.GetOwnerList().Register(GetContext2());
		PdfIndirectObject root = CreateRootObject(part);
		IList<PdfIndirectObject> records = SaveOperation.CollectWritableRecords(part.Properties, null, Objects, null, out var batches);
		PrepareRecords(records);
		List<OffsetEntry> list = CreateOffsetList(records.Count);
		// In the offset pass the existing objects come before the collected records, and the root
		// object is passed alongside them.
		AddRecordOffsets(Objects.Concat(records), root, list);
		part.SetResults(new ResultCollection(list));
		SaveOperation.AddDocumentProperties(part.Properties.GetProperties(), GetContext2().GetProperties());
		part.SetWriter(Writer);
		return part;
	}
}
