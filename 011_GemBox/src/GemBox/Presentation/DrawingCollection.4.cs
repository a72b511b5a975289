/*
 * Exposes the drawings as a lazily filtered sequence of visual shapes to callers that use the
 * shape-collection interface.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GemBox.Presentation.DrawingML;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a collection of drawings.
	/// </summary>
	public sealed partial class DrawingCollection : Collection<Drawing>, IVisualShapeCollection
	{
		IEnumerable<VisualShape> IVisualShapeCollection.GetEnumerator()
		{
			foreach (var shape in this)
			{
				// Drawings that are not visual shapes become null here and are skipped.
				VisualShape visual = shape as VisualShape;
				if (visual != null)
					yield return visual;
			}
		}
	}
}
