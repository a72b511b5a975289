/*
 * Table part that is either created fresh with its own builder, or read from a source where a kind
 * code picks how the header is obtained. It reports no parent, owner or flags. Attaching or
 * creating unsupported parts throws. Entries are fetched by index on demand and cached back into
 * their header block.
 */
using System;
using System.Collections.Generic;

internal sealed partial class LookupTable : O
{
    internal LookupTable(adk owner, bsb mode, bool useBuilder) : base(owner, mode)
    {
        // The builder and the useBuilder flag are set only in create mode; otherwise ReadBody
        // creates the builder.
        if (mode == bsb.Create)
        {
            tableBuilder = new cjk(this);
            this.useBuilder = useBuilder;
        }
    }

    public override asn GetKindValue()
    {
        return asn.None;
    }

    public override dtx GetHeader()
    {
        return header;
    }

    protected override bab Body
    {
        get
        {
            return hnh();
        }
    }

    internal override ICollection<sg> GetFlagList()
    {
        return coq<sg>.acyb;
    }

    internal override O GetParentOrNull()
    {
        return null;
    }

    protected override ebc GetOwnerOrNull()
    {
        return null;
    }

    protected override O CreateUnsupported()
    {
        throw new NotSupportedException();
    }

    protected override void ReadBody()
    {
        var context = new X(this);
        int kind = atok().nbk().aeig();
        // Only kinds 37 and 120 are accepted; any other kind throws NotSupportedException.
        if (kind == 37)
            header = hni(this, context);
        else if (kind == 120)
            header = atok().nbk().hwp();
        else
            throw new NotSupportedException();

        // The scope from hwb is disposed right after the builder is made, before abmv runs on the
        // header data.
        using (dvi.dvj scope = atok().nbk().hwb(context))
        {
            tableBuilder = new cjk(atok().nbk().hwx(), context);
        }
        tableBuilder.abmv(header.amqr());
    }

    protected override long WriteBody(cla writer)
    {
        // With useBuilder, the returned position comes from writing the header; otherwise it comes
        // from svm().
        long position = useBuilder ? writer.accl(header) : atok().nbn().svm();
        tableBuilder.__nd1af4e67a2caf939d5a31767();
        writer.acco(tableBuilder.__nc39870989331f88262492bdf());
        return position;
    }

    protected override cjo __nedf981454797603f56b5d14e(int index)
    {
        kt block;
        int slot;
        // When amqt finds no block for the index, null is returned.
        if (header.amqt(index, out block, out slot))
        {
            bqr entry = block[slot];
            // An entry that does not report xil() is read through hwr and stored back in its slot,
            // so later lookups reuse it.
            if (!entry.xil())
                block.hob(slot, entry = atok().nbk().hwr(block.hod(slot)));
            return new cjo(this, index, entry);
        }
        return null;
    }

    internal override blq Attach(xp source, adk owner)
    {
        throw new NotSupportedException();
    }
}
