/*
 * Implements the cross-reference section that uses the table layout, either writing a fresh table
 * or reading an existing one. In writing mode the constructor creates the entry writer at once; in
 * reading mode Load parses the section and builds the writer from the reader. Entries are fetched
 * lazily by GetObjectEntry, and WriteContent emits the section and then the entries.
 */
using GemBox.Pdf;
using GemBox.Pdf.Font;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed partial class CrossReferenceTableWriter : CrossReferenceBase
{
	[SpecialName]
	public override PdfCrossReferenceType GetReferenceType()
	{
		return PdfCrossReferenceType.Table;
	}

	[SpecialName]
	public override CrossReferenceSection GetSection()
	{
		return qps;
	}

	protected override XRefEntryList EntryTable
	{
		get
		{
			return qpv();
		}
	}

	[SpecialName]
	internal override ICollection<PdfName> __n43ca09b8708ea1445b7ccda3()
	{
		return Array.Empty<PdfName>();
	}

	[SpecialName]
	internal override CrossReferenceBase GetPreviousSection()
	{
		return null;
	}

	[SpecialName]
	protected override PdfDictionary __n430dca569ecaa662061a8849()
	{
		return null;
	}

	protected override CrossReferenceBase __ndef078d8ebc7fc0f89bd1046()
	{
		throw new NotSupportedException();
	}

	protected override void Load()
	{
		TableContext context = new TableContext(this);
		// The value read here picks how the section is obtained: 37 parses it through qpw with the
		// table context, 120 takes it from ffw, and any other value raises NotSupportedException.
		int num = zvn().ikx().lwx();
		if (num == 37)
		{
			qps = qpw(this, context);
		}
		else if (num == 120)
		{
			qps = zvn().ikx().ffw();
		}
		else
		{
			throw new NotSupportedException();
		}
		using (ReaderFactory.ScopedReader reader = zvn().ikx().ffg(context))
		{
			qpt = new CrossReferenceWriter(zvn().ikx().fge(), context);
		}
		// This runs after the reader scope has been left, so qpt must already hold everything it
		// needs from the reader.
		qpt.hve(qps.oos());
	}

	protected override long WriteContent(PdfWriterStream writer)
	{
		// When writeSection was passed as true in writing mode, the section is written and its
		// returned position is used; otherwise the position comes from vgu.
		long num = (qpu ? writer.lmh(qps) : zvn().ila().vgu());
		qpt.__ncdff87cf90b6fa7e77360800();
		writer.lmk(qpt.__n232ed232dcdc231e8a5f1bae());
		return num;
	}

	protected override XRefEntry GetObjectEntry(int id)
	{
		XRefEntryTable table;
		int index;
		if (qps.oou(id, out table, out index))
		{
			XRefItem item = table[index];
			if (!item.ycd())
			{
				// Items not yet loaded are read on first access at a fixed stride of 20 from the
				// table start (index 3 is read at start + 60) and cached back into the table.
				table.fdt(index, item = zvn().ikx().ffy(table.fdq() + index * 20));
			}
			return new XRefEntry(this, id, item);
		}
		// Ids outside every subsection give null rather than an entry.
		return null;
	}

	internal override DocumentPart ReadFrom(PdfDocument document, ObjectContext context)
	{
		throw new NotSupportedException();
	}

	internal CrossReferenceTableWriter(ObjectContext context, AccessMode mode, bool writeSection)
		: base(context, mode)
	{
		// Only writing mode creates the writer here; for reading, qpt stays null until Load runs.
		if (mode == AccessMode.Writing)
		{
			qpt = new CrossReferenceWriter(this);
			qpu = writeSection;
		}
	}
}
