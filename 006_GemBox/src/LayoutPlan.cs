internal partial struct LayoutPlan {
	public LayoutPlan(bvk start, bvk end, global::System.Double width, global::System.Double height, int count, fsj settings, global::System.Collections.Generic.IList<azg> items, bool isLast, ContentWrapper wrapper, bool keepTogether) {
		bbqs = start;
		bbqt = end;
		bbqu = width;
		bbqv = height;
		bbqw = count;
		bbqx = settings;
		// items is copied to an array before it is wrapped read-only, so later changes to the
		// caller's list do not reach bbqy. A null items makes ToArray throw ArgumentNullException.
		bbqy = new global::System.Collections.ObjectModel.ReadOnlyCollection<azg>(((global::System.Collections.Generic.IList<azg>) global::System.Linq.Enumerable.ToArray<azg>(((global::System.Collections.Generic.IEnumerable<azg>) items))));
		bbqz = isLast;
		bbrb = wrapper;
		bbra = keepTogether;
	}
}
