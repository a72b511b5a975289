/*
 * A List of ValueHolder items whose CountItems returns the inherited Count.
 */
using System.Collections.Generic;

internal sealed class ValueList : List<ValueHolder> {

	public ValueList() {}


	public int CountItems() {

		return base.Count;
	}
}
