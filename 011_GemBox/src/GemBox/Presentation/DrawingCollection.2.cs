/*
 * Lazily yields the drawings in this collection that are VisualShape instances, in collection
 * order, and skips all the others.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace GemBox.Presentation
{
	public sealed partial class DrawingCollection : Collection<Drawing>, bky
	{
		private IEnumerable<VisualShape> EnumerateVisualShapes()
		{
			foreach (Drawing drawing in this)
			{
				// The `as` cast yields null for null entries and for drawings of any other type,
				// so those are skipped.
				VisualShape shape = drawing as VisualShape;
				if (shape == null)
				{
					continue;
				}
				yield return shape;
			}
		}
	}
}
