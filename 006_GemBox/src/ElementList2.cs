/*
 * A list of ContourPoint3 values whose ToString puts the same resource-string separator after
 * every element, the last one included; an empty list gives an empty string.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class ElementList2: List<ContourPoint3>
{
	private ElementList2() { }

	public ElementList2(int capacity = 0): base(capacity) { }

	public ElementList2(IEnumerable<ContourPoint3> collection): base(collection) { }

	public override string ToString()
	{
		string result = string.Empty;
		foreach (ContourPoint3 e in this)
			result += e.ToString() + ResourceStrings.GetString(-1865220374);

		return result;
	}
}
