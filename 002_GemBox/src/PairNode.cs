/*
 * Node holding two regions at slots 0 and 1 and combining them in sequence. It is nullable only
 * when both are, FirstSet adds Second's first set through bcv.wvm when First is nullable, and
 * FollowSet mirrors that from the other end. The __n8fe1bceac4d98520e59c7bfe override runs the
 * base step, then passes each member of First's follow set to bcv.wvn with Second's first set.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class PairNode : ISetBase,
    IRegion, CopyResult, IEnumerable<CopyResult>
{
    public PairNode(IRegion first, IRegion second)
    {
        // Both regions must also be CopyResult, or the cast throws InvalidCastException.
        bcqk().Add((CopyResult)first);
        bcqk().Add((CopyResult)second);
    }

    public IRegion First() => (IRegion)this[0];

    public IRegion Second() => (IRegion)this[1];

    [SpecialName]
    public override bool IsNullable() => First().IsNullable() && Second().IsNullable();

    [SpecialName]
    public HashSet<CopyResult> FirstSet()
    {
        var set = First().FirstSet();

        if (First().IsNullable())
            set = bcv.wvm(set, Second().FirstSet());

        return set;
    }

    [SpecialName]
    public HashSet<CopyResult> FollowSet()
    {
        var set = Second().FollowSet();

        if (Second().IsNullable())
            set = bcv.wvm(set, First().FollowSet());

        return set;
    }

    public override void __n8fe1bceac4d98520e59c7bfe()
    {
        base.__n8fe1bceac4d98520e59c7bfe();

        foreach (var node in First().FollowSet())
            bcv.wvn(node.__n970f792b6396f5da960cb4fe(), Second().FirstSet());
    }

    public override CopyResult Clone() => new PairNode((IRegion)First().Clone(), (IRegion)Second().Clone());
}
