internal partial struct LayoutItem {
    public LayoutItem(ExprBase start, ExprBase end, double width, double height, int index, Style style, System.Collections.Generic.IList<Segment> segments, bool isFirst, SeparatorToken separator, bool isLast) {
        llo = start;
        llp = end;
        llq = width;
        llr = height;
        lls = index;
        llt = style;
        // The segments are copied into an array and wrapped read-only, so later changes to the
        // caller's list don't show here; a null list makes ToArray throw.
        llu = new System.Collections.ObjectModel.ReadOnlyCollection<Segment>((System.Collections.Generic.IList<Segment>)System.Linq.Enumerable.ToArray<Segment>((System.Collections.Generic.IEnumerable<Segment>)segments));
        llv = isFirst;
        // The separator goes into llx and isLast into llw.
        llx = separator;
        llw = isLast;
    }
}
