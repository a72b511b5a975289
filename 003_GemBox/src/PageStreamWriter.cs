/*
 * Stream whose content lives in a page table: writing mode creates the table at construction,
 * while other modes get it from ReadPages, which builds it from a page source. Document, Storage
 * and Items all read through that table, and Document returns null until it exists. Commit adjusts
 * and finalizes the table, writes it inside a write scope, then returns the commit context's
 * result.
 */
using System.Collections.Generic;

internal sealed class PageStreamWriter : CacheStreamBase
{
	private PageTable pageTable;

	/// <summary>
	/// Initializes a new instance of the <see cref="PageStreamWriter"/> class.
	/// </summary>
	internal PageStreamWriter(StreamSettings settings, AccessMode mode)
		: base(settings, mode)
	{
		// Only writing mode gets a table here, so reading instances stay without one until
		// ReadPages runs.
		if (mode == AccessMode.Writing)
		{
			this.pageTable = new PageTable(this);
		}
	}

	public override ContentKind GetContentKind()
	{
		return ContentKind.Stream;
	}

	public override PageDocument Document
	{
		get
		{
			// The null check covers instances that have not yet read their pages.
			return this.pageTable == null ? null : this.pageTable.qyv();
		}
	}

	protected override StorageContext Storage
	{
		get { return this.PageTable; }
	}

	public PageTable PageTable
	{
		get { return this.pageTable; }
	}

	internal override ICollection<PageItem> Items()
	{
		return PageTable.qyn;
	}

	protected override CacheStreamBase __n52e22c98a0ebce74ef45c14b()
	{
		// The new instance is always opened for reading, so it has no table until its own
		// ReadPages runs.
		return new PageStreamWriter(this.afzt(), AccessMode.Reading);
	}

	protected override void ReadPages()
	{
		PageSource source = new PageSource(this);

		using (SourceScope sourceScope = this.afzt().bevw().aaqf(source))
		using (WriteScope writeScope = this.afzt().bevw().aaqg())
		{
			this.pageTable = this.afzq(this.afzt().bevw().alnb(), source, true);
		}
	}

	protected override long Commit(CommitContext context)
	{
		// The adjustment is skipped when ddkr is null; the value passed is the difference of the
		// two readings.
		if (this.ddkr != null)
		{
			this.pageTable.qyz(this.ddkr.agah() - this.afzt().bevz().bxtk());
		}

		this.pageTable.qzh();

		using (WriteScope writeScope = this.afzt().bevw().aaqg())
		{
			this.pageTable.__nc36b0abb44ea75d405c94a29();
		}

		using (CommitScope commitScope = context.nhn(true))
		{
			return context.nhp(this.pageTable.__nbe63fcbf2483589bf9d4c8be().ddvw.ddxk);
		}
	}

	internal void AddEntry(PageDocument document, int index)
	{
		// A negative index is replaced by one taken from the document, so callers can pass -1 to
		// use it.
		if (index < 0)
		{
			index = document.apte();
		}

		this.pageTable.qzi(document, index);
		this.agax(index);
	}

	protected override PageEntry GetEntry(int index)
	{
		EntryLocation location;
		// An index the table cannot locate gives null instead of an entry.
		if (!this.pageTable.qzj(index, out location))
		{
			return null;
		}

		return new PageEntry(this, index, location);
	}

	internal override ReaderAdapter __n8807997374dfac2f5ef64f82(AdapterContext context, StreamSettings settings)
	{
		return new ReaderAdapterImpl(context, settings);
	}
}
