/*
 * Links a cqd source to an optional FormatContext parent and a NamedItemCollection4 tracker that
 * refers back to this frame. CloneWith builds a copy under a new parent from a copied source, then
 * clones every tracker item into a tracker owned by the copy.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class Frame
{
    private FormatContext parent;
    private readonly cqd source;
    private NamedItemCollection4 tracker;

    internal Frame(cqd source)
    {
        this.source = source;
        // The tracker receives this frame, so it is created only after the source is stored.
        SetTracker(new NamedItemCollection4(this));
    }

    internal Frame(FormatContext parent, cqd source) : this(source)
    {
        SetParent(parent);
    }

    public FormatContext GetParent()
    {
        return parent;
    }

    public void SetParent(FormatContext value)
    {
        parent = value;
    }

    public cqd GetSource()
    {
        return source;
    }

    public NamedItemCollection4 GetTracker()
    {
        return tracker;
    }

    public void SetTracker(NamedItemCollection4 value)
    {
        tracker = value;
    }

    public Frame CloneWith(FormatContext newParent)
    {
        Frame copy = new Frame(newParent, GetSource().__nd877e7753c94ce28df2d920c());
        // The constructor's empty tracker is replaced here. Each item's CloneWith receives both
        // the original frame and the copy.
        copy.SetTracker(new NamedItemCollection4(copy, (IList<TextValue2>)GetTracker().Select(item => item.CloneWith(this, copy)).ToList()));
        return copy;
    }
}
