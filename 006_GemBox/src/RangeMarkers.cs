/*
 * Records start and end boundary markers for elements in their document's ElementMarkers table,
 * and checks whether a marked element has a matching partner among its siblings. Marking a null
 * element does nothing.
 */
using System;
using GemBox.Document;

internal static class RangeMarkers
{
    public static ElementMarker GetMarker(Element a) => a.Document.ElementMarkers[a];

    public static void MarkStart(Element a, ElementMark b)
    {
        if (a == null)
            return;
        // Any existing marker is replaced by a start-only one.
        a.Document.ElementMarkers.Set(a, new ElementMarker(b, BoundaryFlags.Start));
    }

    public static void MarkEnd(Element a, ElementMark b)
    {
        if (a == null)
            return;
        ElementMarker obj = a.Document.ElementMarkers[a];
        // An existing marker keeps its mark and gains the End flag; otherwise a new end-only
        // marker is added.
        if (obj != null)
            obj.SetBoundary(obj.GetBoundary() | BoundaryFlags.End);
        else
            a.Document.ElementMarkers.Set(a, new ElementMarker(b, BoundaryFlags.End));
    }

    public static void CopyMarker(Element a, Element b)
    {
        ElementMarker obj = b.Document.ElementMarkers[b];
        if (obj == null)
            return;
        // A clone of b's marker is stored for a; nothing happens when b has no marker.
        a.Document.ElementMarkers.Set(a, obj.Clone());
    }

    public static bool HasMatchingMarker(Element a)
    {
        // An element outside any collection has no siblings to pair with, so it never matches.
        if (a.ParentCollection == null)
            return false;
        ElementMarker marker = RangeMarkers.GetMarker(a);
        if (marker == null)
            return false;
        switch (marker.GetBoundary())
        {
            case BoundaryFlags.Complete:
                return true;
            case BoundaryFlags.None:
                return false;
            case BoundaryFlags.Start:
                // A start marker searches forward from the next sibling, and an end marker
                // searches backward from the previous one.
                return RangeMarkers.FindEnd(a.ParentCollection, a.ParentCollection.IndexOf(a) + 1, marker.GetMark());
            case BoundaryFlags.End:
                return RangeMarkers.FindStart(a.ParentCollection, a.ParentCollection.IndexOf(a) - 1, marker.GetMark());
            default:
                return false;
        }
    }

    /// <summary>
    /// Only the first marked sibling counts: it matches when its boundary is End alone and its mark
    /// is equal, and any other marker ends the search. Siblings start m1, plain, end m1 give true;
    /// with start m2 between them the result is false.
    /// </summary>
    private static bool FindEnd(ElementCollection a, int b, ElementMark c)
    {
        for (int index = b; index < a.Count; ++index)
        {
            ElementMarker marker = RangeMarkers.GetMarker(a[index]);
            if (marker != null)
                return marker.GetBoundary() == BoundaryFlags.End && marker.GetMark() == c;
        }
        return false;
    }

    private static bool FindStart(ElementCollection a, int b, ElementMark c)
    {
        for (int index = b; index >= 0; --index)
        {
            ElementMarker marker = RangeMarkers.GetMarker(a[index]);
            if (marker != null)
                return marker.GetBoundary() == BoundaryFlags.Start && marker.GetMark() == c;
        }
        return false;
    }
}
