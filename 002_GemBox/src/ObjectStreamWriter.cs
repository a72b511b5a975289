/// <summary>
/// Writes a PDF document whose cross-references go into a cross-reference stream. The output
/// version is the base version combined with PDF 1.5 through bdoe. Before writing, every indirect
/// object without a cached index gets int.MaxValue. CreateWriter then serializes changed objects
/// into the stream, gathers their xref entries, adds an entry for the stream itself, and merges the
/// document trailer into the stream dictionary.
/// </summary>
internal sealed class ObjectStreamWriter : PdfDocumentWriterBase
{
    internal ObjectStreamWriter(GemBox.Pdf.PdfDocument document, DocumentContext context)
        : base(document, context)
    {
    }

    protected override GemBox.Pdf.PdfVersion GetOutputVersion()
    {
        return PdfVersionCodec.bdoe(base.GetOutputVersion(), GemBox.Pdf.PdfVersion.PDF_1_5);
    }

    protected override void PrepareIdentityAndInfo()
    {
        base.PrepareIdentityAndInfo();
        EnumerableExtensions.ForEachItem<GemBox.Pdf.Objects.PdfIndirectObject>(
            System.Linq.Enumerable.Where<GemBox.Pdf.Objects.PdfIndirectObject>(IndirectObjects, (GemBox.Pdf.Objects.PdfIndirectObject indirectObject) => !indirectObject.HasCachedIndex()),
            delegate(GemBox.Pdf.Objects.PdfIndirectObject indirectObject)
            {
                indirectObject.SetCachedIndex(int.MaxValue);
            }
        );
    }

    protected override void WriteTrailer()
    {
        base.WriteTrailer();
        if (antl().GetDictionary() != null)
        {
            GetDocument().bozz().GetIndirect().SetCachedIndex(0);
        }
    }

    protected override XrefSection CreateWriter()
    {
        CrossReferenceStream xrefStream = new CrossReferenceStream(antl(), PdfWriteMode.Writing);
        xrefStream.Link(null);
        xrefStream.GetTableCache().annh(GetDocument());
        GemBox.Pdf.Objects.PdfIndirectObject mainTrailerIndirectObject = AddClonedObject(xrefStream);
        // Index 0 is reserved for the cross-reference stream's own indirect object when
        // AddClonedObject returns one.
        mainTrailerIndirectObject?.SetCachedIndex(0);
        System.Collections.Generic.ICollection<PdfWriterBase.ObjectBatch> finishUpJobs;
        System.Collections.Generic.IList<GemBox.Pdf.Objects.PdfIndirectObject> list = PdfWriterBase.SerializeChangedObjects(xrefStream.Content, null, IndirectObjects, null, out finishUpJobs);
        AppendObjects(list);
        System.Collections.Generic.List<XrefEntry> list2 = CreateXrefEntries(list.Count);
        // Each finish-up job fills the entry list from its objects before its context is
        // registered with the stream cache.
        foreach (PdfWriterBase.ObjectBatch job in finishUpJobs)
        {
            job.GetContext().bcjy(job.GetObjects(), list2, Writer.aifa(), antl().GetContext().bezl());
            xrefStream.GetStreamCache().ahnr(job.GetContext());
        }
        // Leaves out the last serialized object. Take with a negative count returns nothing, so an
        // empty list adds nothing. Only objects whose Xref reports bbhu() as true are collected.
        CollectXrefEntries(System.Linq.Enumerable.ToList<GemBox.Pdf.Objects.PdfIndirectObject>(
            System.Linq.Enumerable.Where<GemBox.Pdf.Objects.PdfIndirectObject>(System.Linq.Enumerable.Concat<GemBox.Pdf.Objects.PdfIndirectObject>(IndirectObjects, System.Linq.Enumerable.Take<GemBox.Pdf.Objects.PdfIndirectObject>(list, list.Count - 1)),
            (GemBox.Pdf.Objects.PdfIndirectObject indirectObject) => indirectObject.Xref?.bbhu() ?? false)), mainTrailerIndirectObject, list2);
        Writer.pnw();
        // The stream's own entry uses the writer position after pnw(), minus bicx(), as its
        // offset.
        list2.Add(xrefStream.Content.DocumentContext.bhbo(xrefStream.Content.GetDictionary().bonp().GetIndirect(), (int)(Writer.pnh() - antl().GetInfo().bicx())));
        xrefStream.AddObjectEntry(new ObjectRangeList(list2), -1);
        PdfWriterBase.MergeTrailerDictionary(xrefStream.Content.GetDictionary(), GetDocument().GetDictionary(), null);
        // The entries and the merged trailer must already be in place when xrefStream.Read(Writer)
        // runs.
        xrefStream.Read(Writer);
        return xrefStream;
    }
}
