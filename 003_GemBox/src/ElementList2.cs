/*
 * List of ElementId whose ToString appends each element's text followed by one fixed label, so the
 * label also trails the last element, and an empty list yields an empty string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class ElementList2 : List<ElementId>
{
	private ElementList2()
	{
	}

	public ElementList2(int capacity = 0) : base(capacity)
	{
	}

	public ElementList2(IEnumerable<ElementId> collection) : base(collection)
	{
	}

	public override string ToString()
	{
		string corruptCs = string.Empty;
		foreach (ElementId app in this)
		{
			corruptCs = corruptCs + app.ToString() + StringTable.GetLabel(-535622646);
		}
		return corruptCs;
	}
}
