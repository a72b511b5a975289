/*
 * Holds a table and writes it through a hor writer. The constructor makes a writer only in
 * gim.Writing mode. Initialize then sets the table from a code read through crur().bwjh() and
 * replaces the writer. WriteBody and GetRow both rely on the table that Initialize assigns.
 */
using System;
using System.Collections.Generic;

internal sealed partial class TableStructure : U8
{
	private aov table;
	private hor writer;
	private bool isWriting;

	internal TableStructure(ibq source, gim mode, bool isWriting) : base(source, mode)
	{
		if (mode == gim.Writing)
		{
			writer = new hor(this);
			this.isWriting = isWriting;
		}
	}

	public override bq GetKind() => bq.Table;

	public override aov __ndfdef002ba5cbad640d36300() => table;

	protected override bnq Children => awms();

	internal override ICollection<iam> GetEmptyItems() => Array.Empty<iam>();

	internal override U8 GetParent() => null;

	protected override bzq GetDefaultSettings() => null;

	protected override U8 GetOwner()
	{
		throw new NotSupportedException();
	}

	protected override void Initialize()
	{
		var context = new K8((U8)this);

		switch (crur().bwjh().btyj())
		{
			// Code 37 builds the table with awmt, code 120 takes it from afju, and any other code
			// throws NotSupportedException.
			case 37:
				table = awmt(this, context);
				break;
			case 120:
				table = crur().bwjh().afju();
				break;
			default:
				throw new NotSupportedException();
		}

		using (crur().bwjh().afje(context))
		{
			writer = new hor(crur().bwjh().afkc(), context);
		}

		writer.btho(table.vgh());
	}

	protected override long WriteBody(jpb output)
	{
		// With isWriting set, the position comes from writing the table to output; otherwise it is
		// read through crur().bwjk().aqfv().
		long position = isWriting ? output.chwi(table) : crur().bwjk().aqfv();
		writer.__n746b5286dca4d3c83cd1e6b9();
		output.chwl(writer.__n096f67f75ec814ce9163e54f());
		return position;
	}

	protected override jna GetRow(int index)
	{
		if (table.vgj(index, out cay rows, out int rowIndex))
		{
			gks row = rows[rowIndex];
			// A row that fails blpp is read through afjw at rows.agbd() plus 20 per row index and
			// stored back in its place. For example, rowIndex 3 reads at base plus 60.
			if (!row.blpp())
				rows.agbg(rowIndex, row = crur().bwjh().afjw(rows.agbd() + rowIndex * 20));

			return new jna((U8)this, index, row);
		}

		return null;
	}

	internal override job CreateWriter(dnr output, ibq source)
	{
		throw new NotSupportedException();
	}
}
