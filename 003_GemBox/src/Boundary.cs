/*
 * Resolves a TextDirection4 for one index of an AxisCollection. It scans outward for the nearest
 * entry of kind 0 before and after that index, and falls back to a value read from the collection
 * root.
 */
#pragma warning disable
internal readonly struct Boundary
{
	internal Boundary(int axis, ICellStyle layoutTarget)
	{
		this.index = axis;
		this.range = layoutTarget;
	}

	public int Index()
	{
		return this.index;
	}

	public ICellStyle GetRange()
	{
		return this.range;
	}

	internal TextDirection4 ResolveBound(AxisCollection root)
	{
		// A side with no such entry yields -1. Equal sides are returned unless negative, and then
		// the root value is used. Unequal sides prefer previous when the root value is 0 and next
		// otherwise, taking the other side when the preferred one is negative. Example: previous
		// 1, next -1 and root 2 give 1.
		TextDirection4 previous = this.FindPrevious(root);
		TextDirection4 next = this.FindNext(root);
		if (next == previous)
		{
			if ((int)previous >= 0)
			{
				return previous;
			}
			return root.__n353d6c60acc6313ef32745f9().bvah().casj();
		}
		else
		{
			if ((int)root.__n353d6c60acc6313ef32745f9().bvah().casj() == 0)
			{
				if ((int)previous >= 0)
				{
					return previous;
				}
				return next;
			}
			if ((int)next < 0)
			{
				return previous;
			}
			return next;
		}
	}

	private TextDirection4 FindPrevious(AxisCollection root)
	{
		for (int i = this.Index() - 1; i >= 0; i--)
		{
			TextRunEntry entry = root[i];
			if ((int)entry.GetKind() == 0)
			{
				return entry.GetGlyphRun().deig.Status();
			}
		}
		return (TextDirection4)(-1);
	}

	private TextDirection4 FindNext(AxisCollection root)
	{
		for (int i = this.Index() + 1; i < root.argh(); i++)
		{
			TextRunEntry entry = root[i];
			if ((int)entry.GetKind() == 0)
			{
				return entry.GetGlyphRun().deig.Status();
			}
		}
		return (TextDirection4)(-1);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int index;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ICellStyle range;
}
