/*
 * Lists only those drawings that are visual shapes, in collection order, through the explicit
 * IListElements implementation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a collection of <see cref="Drawing">Drawings</see>.
	/// </summary>
	public sealed class DrawingCollection : Collection<Drawing>, IListElements
	{
		IEnumerable<VisualShape> IListElements.VisualElements
		{
			get
			{
				// Filtering is deferred, so each enumeration reflects the collection's current
				// contents.
				foreach (Drawing item in this)
					if (item is VisualShape element)
						yield return element;
			}
		}
	}
}
