/*
 * Stores the constructor arguments as given, except segments, which are copied with ToArray into a
 * ReadOnlyCollection. Later edits to the caller's list therefore do not reach this value, and a
 * null list throws.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal partial struct TrackInfo
{
    public TrackInfo(dqs leftEdge, dqs rightEdge, double startOffset, double endOffset, int spanCount, duw direction, IList<abi> segments, bool isVisible, ContextWrapper anchor, bool isLocked)
    {
        this.leftEdge = leftEdge;
        this.rightEdge = rightEdge;
        this.startOffset = startOffset;
        this.endOffset = endOffset;
        this.spanCount = spanCount;
        this.direction = direction;
        this.segments = new ReadOnlyCollection<abi>(segments.ToArray());
        this.isVisible = isVisible;
        this.anchor = anchor;
        this.isLocked = isLocked;
    }
}
