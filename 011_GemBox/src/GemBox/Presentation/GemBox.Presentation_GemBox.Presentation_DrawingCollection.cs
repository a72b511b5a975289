/*
 * Stores drawings in insertion order and lazily yields, in that order, each drawing that is a
 * visual shape.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GemBox.Presentation;

public sealed class DrawingCollection : Collection<Drawing>, baq
{

	public IEnumerable<VisualShape> IterateChartOrSmartArtShapes()
	{
		foreach (Drawing item in (Collection<Drawing>)this)
		{
			// Drawings of any other type are skipped.
			if (item is VisualShape)
			{
				yield return (VisualShape)item;
			}
		}
		yield break;
	}

}
