/*
 * A parentless, childless table stream that loads its header and serializer when read and writes
 * the serializer's output when saved. Only Writing mode creates the serializer up front; otherwise
 * ReadBody must set Serializer and Header before other members use them.
 */
using System;

internal sealed partial class SerializedStream : K6
{
	internal SerializedStream(gkd parent, boi viewMode, bool format26) : base(parent, viewMode)
	{
		if (viewMode == boi.Writing)
		{
			Serializer = new fxz(this);
			UseSourceLength = format26;
		}
	}

	public override dec GetTableKind() => dec.Table;

	public override dgi GetRows() => Header;

	protected override jkt SourceTable => bspc();

	internal override System.Collections.Generic.ICollection<gky> GetChildren() => Array.Empty<gky>();

	internal override K6 GetParent() => null;
	protected override jxp GetOwner() => null;
	protected override K6 CreateCopy() => throw new NotSupportedException();

	protected override void ReadBody()
	{
		G8 paneProperties = new G8(this);
		// Codes 37 and 120 choose where Header comes from; any other code throws before a
		// serializer exists.
		switch (cxfu().bkod().bvql())
		{
			case 37:
				Header = bspd(this, paneProperties);
				break;
			case 120:
				Header = cxfu().bkod().cfye();
				break;
			default:
				throw new NotSupportedException();
		}
		// The serializer is built while the guard from cfxo is alive; the guard is disposed before
		// bgrs runs.
		using (dfq.dfs streamGuard = cxfu().bkod().cfxo(paneProperties))
		{
			Serializer = new fxz(cxfu().bkod().cfym(), paneProperties);
		}
		Serializer.bgrs(Header.annn());
	}

	protected override long WriteBody(ol stream)
	{
		var length = UseSourceLength ? stream.pmy(Header) : cxfu().bkog().ayvr();
		Serializer.__nfc68b9799cb8b97a32cc0a7c();
		stream.pnb(Serializer.__nbe2fc34c36c68745fc5e1e06());
		return length;
	}

	protected override qr FindEntry(int address)
	{
		if (Header.annp(address, out var span, out var span2))
		{
			bow bow = span[span2];
			if (!bow.adcq())
			{
				// An unloaded slot is read at cgoq() + index × 20, so index 3 reads at base + 60,
				// and the result is stored back into the span.
				span.cgot(span2, bow = cxfu().bkod().cfyg(span.cgoq() + span2 * 20));
			}
			return new qr(this, address, bow);
		}
		return null;
	}

	internal override apb OpenChild(L8 reference, gkd collection) => throw new NotSupportedException();
}
