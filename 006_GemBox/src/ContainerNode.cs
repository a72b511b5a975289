/*
 * Tracks the BlockSink that contains a node and lists the node together with content nested under
 * it. SetParent stores the sink; GetParent and GetParentLink both return that same field.
 * Descendants yields the node first. Then, by runtime type, it yields the elements of a
 * LayoutItem2, or, for a LayoutContainer, walks each row's cells and yields every node in each
 * cell's sink along with that node's own descendants.
 */
using System.Collections.Generic;

internal abstract class ContainerNode : ContentBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BlockSink parentSink;

	private protected ContainerNode()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	private protected sealed override ElementListBase GetParentLink()
	{
		return parentSink;
	}

	public BlockSink GetParent()
	{
		return parentSink;
	}

	internal void SetParent(BlockSink parent)
	{
		parentSink = parent;
	}

	public abstract DrawingOperation2 CreateInfo();

	public IEnumerable<ContentBase> Descendants()
	{
		yield return this;

		if (this is LayoutItem2 layoutItem)
		{
			ElementCollectionBase<Element6>.ElementCursor cursor = layoutItem.Elements.cckz();
			// The try/finally disposes the cursor even when the caller stops iterating early.
			try
			{
				while (cursor.MoveNext())
				{
					yield return cursor.Current;
				}
			}
			finally
			{
				cursor.Dispose();
			}
		}
		else if (this is LayoutContainer container)
		{
			foreach (LayoutItem row in container.cwxm())
			{
				foreach (Cell cell in row.GetCells())
				{
					BlockSink sink = cell.bslj().__n2733221af4f2660cc32054c8();
					// Cells without a sink are skipped.
					if (sink == null)
					{
						continue;
					}

					List<ContainerNode>.Enumerator children = sink.abll();
					try
					{
						while (children.MoveNext())
						{
							ContainerNode child = children.Current;
							yield return child;
							foreach (ContentBase descendant in child.Descendants())
							{
								yield return descendant;
							}
						}
					}
					finally
					{
						children.Dispose();
					}
				}
			}
		}
	}
}
