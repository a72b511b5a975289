/*
 * Gives a document handle over a cross-reference table section and the trailer that follows it. In
 * write mode the constructor creates the trailer buffer, plus a nested cross-reference stream
 * unless the source is zero. In read mode the load override fills currentSpan and the buffer, and
 * may attach a nested stream view. GetElement looks an object number up in currentSpan first and
 * then in that nested view.
 */
using System;


internal sealed partial class ContentTableView : DocumentHandle
{

    internal ContentTableView(ResourceHolder2 resources, LockState lockState, DataSource source = DataSource.Table)
        : base(resources, lockState)
    {
        // Only a writing handle gets a buffer here; a reading handle gets its buffer and span when
        // the load override runs.
        if (lockState == LockState.Writing)
        {
            buffer = new PageNode(this);
            if (source != 0)
            {
                nestedView = new XRefStreamObject(buffer.cygp);
            }
        }
    }


    public override DataSource ContentKind()
    {
        return DataSource.Table;
    }


    public override XRefRangeTable CurrentSpan => currentSpan;

    protected override IXRefHost Store => Buffer;

    public PageNode Buffer => buffer;

    internal override System.Collections.Generic.ICollection<Utf8Sequence> Keys()
    {
        return PageNode.KnownKeys;
    }


    /// <summary>
    /// The parent comes from czfe only when a nested view and czfe both exist; otherwise the base
    /// rule applies.
    /// </summary>
    internal override DocumentHandle Parent()
    {
        if (nestedView == null || czfe == null)
        {
            return base.Parent();
        }
        return czfe.Parent();
    }


    protected override PdfDictionary __ne623b05a9d7fa1561afac22a()
    {
        return nestedView?.GetDictionary();
    }


    protected override DocumentHandle CreateView()
    {
        return new ContentTableView(comm(), LockState.Reading, DataSource.Table);
    }


    protected override void __n85edcd6b4dd1371f5af6255e()
    {
        // The section ranges are read before the trailer, so GetElement can find sections even if
        // the nested stream below fails to load.
        currentSpan = comm().GetSource().ReadXrefTableSections();
        PdfDocument document = new PdfDocument(this);
        using (StatefulBase.StateScope scope = comm().GetSource().ParseObjectAt(document))
        {
            using (CrossReferenceParser.RawScope rawScope = comm().GetSource().BeginRawScope())
            {
                buffer = new PageNode(comm().GetSource().ReadTrailer(), document);
                // crgp gives an offset relative to the cursor base, so the absolute position is
                // bbcy() plus that offset.
                long? streamOffset = buffer.crgp();
                if (streamOffset != null)
                {
                    try
                    {
                        nestedView = comj(comm().GetCursor().bbcy() + streamOffset.Value, document, false);
                        nestedView.Execute();
                    }
                    catch (aum)
                    {
                        // An aum failure while reading the nested stream drops it, and lookups
                        // then fall back to currentSpan alone.
                        nestedView = null;
                    }
                }
            }
        }
    }


    protected override long WriteTo(gro writer)
    {
        // The count and the relative czfe position must go into the buffer before it is executed
        // and its dictionary written below.
        buffer.SetCount(comw());
        if (czfe != null)
        {
            buffer.SetDuration(czfe.conb() - comm().GetCursor().bbcy());
        }
        // The result comes from writing the section table, not from the trailer dictionary written
        // after it.
        long result = writer.blbt(currentSpan);
        using (CrossReferenceParser.RawScope rawScope = comm().GetSource().BeginRawScope())
        {
            buffer.Execute();
        }
        using (gro.grq scope = writer.blbp(true))
        {
            writer.blbw(buffer.GetDictionary());
        }
        return result;
    }


    internal void SetSpan(XRefRangeTable span, int count, XRefRangeTable entries)
    {
        currentSpan = span;
        if (entries != null)
        {
            // A non-null entries argument requires nestedView to exist.
            nestedView.SetEntries(entries, -1);
        }
        // A negative count means "use the span total", so SetSpan(span, -1, null) takes the count
        // from span.GetTotalCount().
        conr(count >= 0 ? count : span.GetTotalCount());
    }


    protected override LayoutInfo2 GetElement(int objectNumber)
    {
        ObjectTable table;
        int index;
        if (currentSpan.TryFindSection(objectNumber, out table, out index))
        {
            ObjectEntry entry = table[index];
            // Entries are read lazily: an entry that is not yet loaded is read from a fixed
            // 20-byte stride, so index 3 in a section at offset 500 is read at 560 and cached back
            // into the table.
            if (!entry.agmc())
            {
                table.SetObject(index, entry = comm().GetSource().ReadXrefEntryAt(table.GetStreamOffset() + index * 0x14));
            }
            return new LayoutInfo2(this, objectNumber, entry);
        }
        // Numbers outside every section are looked up in the nested stream; with no nested view
        // they give null.
        if (nestedView != null)
        {
            ObjectEntry entry;
            if (!nestedView.TryGetEntry(objectNumber, out entry))
            {
                return null;
            }
            return new LayoutInfo2(this, objectNumber, entry);
        }
        return null;
    }


    internal override ItemCollectionBase __nfaf1546bdb5cf1d040d7c994(PdfDocument2 document, ResourceHolder2 resources)
    {
        return new ayf(document, resources);
    }

}
