/*
 * Holds PathSegment3 items for a CellGrid2 owner. Adding an item sets the item's owner to this
 * container, and removing it sets that owner to null. The owning grid is also returned as the
 * parent.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ElementContainer : OwnedCollection<PathSegment3>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CellGrid2 owner;

    internal ElementContainer(CellGrid2 value)
    {
        owner = value;
    }

    public CellGrid2 GetOwner() => owner;

    [SpecialName]
    private protected override StyleBase2 GetParent() => GetOwner();

    private protected override void Attach(PathSegment3 element)
        => element.SetOwner(this);

    private protected override void Detach(PathSegment3 element)
        => element.SetOwner(null);
}
