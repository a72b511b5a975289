/*
 * When the document is modified, the PDF writer emits its cross-reference data as a
 * cross-reference stream object rather than returning the base class's table. Objects are tagged
 * through cached indices. PrepareIdentityAndInfo marks some objects with int.MaxValue, while the
 * stream's own object and one trailer object receive 0, and the xref method later filters on that
 * value. The xref method serializes the modified and referenced objects into the stream, records
 * their offsets and adds an entry for the stream itself. It then merges the document's trailer
 * entries into the stream dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class DocumentObjectWriter : PdfWriterCore
{
	internal DocumentObjectWriter(PdfDocument document, DocumentContext context) : base(document, context)
	{
	}

	protected override void PrepareIdentityAndInfo()
	{
		base.PrepareIdentityAndInfo();
		if (this.IsModified())
		{
			// Only objects that have no cached index yet are marked, so indices set earlier are
			// kept.
			EnumerableExtensions.ForEachItem<PdfIndirectObject>(this.ReferencedObjects.Where((PdfIndirectObject a) => !a.HasCachedIndex()), delegate(PdfIndirectObject a)
			{
				a.SetCachedIndex(int.MaxValue);
			});
			if (this.GetSaveOptions().bpqd())
			{
				EnumerableExtensions.ForEachItem<PdfIndirectObject>(this.ModifiedObjects.Where((PdfIndirectObject a) => !a.HasCachedIndex() || a.GetCachedIndex() == 0), delegate(PdfIndirectObject a)
				{
					a.SetCachedIndex(int.MaxValue);
				});
			}
		}
	}

	protected override void WriteTrailer()
	{
		base.WriteTrailer();
		if (this.antl().GetDictionary() != null)
		{
			this.GetDocument().bozz().GetIndirect().SetCachedIndex(0);
		}
	}

	protected override XrefSection __n223c0d966dbfb9a3943ac996()
	{
		XrefSection table = base.GetCurrentTable();
		// When nothing is modified, the base table is returned unchanged and no stream object is
		// created.
		if (!this.IsModified())
		{
			return table;
		}
		CrossReferenceStream xrefStream = new CrossReferenceStream(this.antl(), PdfWriteMode.Writing);
		xrefStream.Link(table);
		table.GetTableCache().annj(this.GetDocument(), xrefStream);
		bool isNew;
		PdfIndirectObject outputInformationDictionary = this.GetOrAddObject(xrefStream, out isNew);
		// Index 0 is set only when the object was newly added. The same isNew flag later decides
		// whether the object is passed to CollectXrefEntries or to MergeTrailerDictionary.
		if (outputInformationDictionary != null && isNew)
		{
			outputInformationDictionary.SetCachedIndex(0);
		}
		ICollection<PdfWriterBase.ObjectBatch> lastXrefStms;
		IList<PdfIndirectObject> serialized = PdfWriterBase.SerializeChangedObjects(xrefStream.Content, null, Enumerable.Concat<PdfIndirectObject>(this.ModifiedObjects, this.ReferencedObjects), table, out lastXrefStms);
		int offset;
		int entryIndex = this.WriteObjects(serialized, xrefStream, out offset);
		List<XrefEntry> entries = this.CollectReferences(serialized.Count, offset, table);
		foreach (PdfWriterBase.ObjectBatch batch in lastXrefStms)
		{
			batch.GetContext().bcjy(batch.GetObjects(), entries, this.Writer.aifa(), this.antl().GetContext().bezl());
			xrefStream.GetStreamCache().ahnr(batch.GetContext());
		}
		this.RegisterStructure(table);
		// Take(serialized.Count - 1) leaves out the last serialized object; for an empty list,
		// Take(-1) yields nothing.
		this.CollectXrefEntries(Enumerable.Concat<PdfIndirectObject>(Enumerable.Where<PdfIndirectObject>(this.ModifiedObjects, (PdfIndirectObject a) => a.GetCachedIndex() == 0), Enumerable.Where<PdfIndirectObject>(Enumerable.Concat<PdfIndirectObject>(this.ReferencedObjects, Enumerable.Take<PdfIndirectObject>(serialized, serialized.Count - 1)), (PdfIndirectObject a) => a.Xref.bbhu())), isNew ? outputInformationDictionary : null, entries);
		this.Writer.pnw();
		// The stream's own entry is appended after all other entries. Its offset is the writer's
		// current position minus a value taken from the document info.
		entries.Add(xrefStream.Content.DocumentContext.bhbo(xrefStream.Content.GetDictionary().bonp().GetIndirect(), this.Writer.pnh() - this.antl().GetInfo().bicx()));
		xrefStream.AddObjectEntry(new ObjectRangeList(entries), entryIndex);
		PdfWriterBase.MergeTrailerDictionary(xrefStream.Content.GetDictionary(), this.GetDocument().GetDictionary(), isNew ? null : outputInformationDictionary);
		xrefStream.Read(this.Writer);
		return xrefStream;
	}
}
