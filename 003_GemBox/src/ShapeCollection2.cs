using System;
using System.Collections.Generic;
using System.Numerics;

/// <summary>
/// Defines a collection of geometrical elements.
/// </summary>
internal sealed class ShapeCollection2 : GeometryBase, System.Collections.Generic.IEnumerable<Canvas>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.IList<Canvas> elements;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FloatRect bounds;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeCollection2"/> class.
    /// </summary>
    /// <param name="geometricalElementsList">A list of geometrical elements.</param>
    public ShapeCollection2(System.Collections.Generic.IList<Canvas> geometricalElementsList)
    {
		// The list is kept as given; later changes to it are not reflected in the stored bounds.
		this.elements = geometricalElementsList ?? throw new System.ArgumentNullException(StringTable.GetLabel(-535607354));
        if (this.elements.Count == 0)
        {
            // An empty collection gets a zero rectangle at the origin.
            bounds = new FloatRect(0, 0, 0, 0);
            return;
        }

        float left, top;
        left = top = float.MaxValue;

        float right, bottom;
        right = bottom = float.MinValue;

        foreach (Canvas element in elements)
        {
            FloatRect elementBounds = element.__n50eedc9c05c86273183d5958();

            left = Math.Min(elementBounds.GetLeft(), left);
            top = Math.Min(elementBounds.GetTop(), top);
            right = Math.Max(elementBounds.GetRight(), right);
            bottom = Math.Max(elementBounds.GetBottom(), bottom);
        }

        // Union of all element bounds, e.g. (0,0,2,2) and (1,1,3,3) give (0,0,4,4).
        bounds = new FloatRect(left, top, right - left, bottom - top);
    }
	
    /// <summary>
    /// Applies a transform to every element of the collection.
    /// </summary>
    /// <param name="matrix">Transform to be applied.</param>
    /// <returns>A new collection of transformed elements.</returns>
    public GeometryBase Transform(System.Numerics.Matrix3x2 matrix)
    {
        Canvas[] transformed = new Canvas[elements.Count];
        for (int index = 0; index < elements.Count && index < transformed.Length; index++)
            transformed[index] = elements[index].__nb23a011fb60b90e04e966d8e(matrix);

        // Bounds are recomputed from the transformed elements, not transformed from the old
        // bounds.
        return new ShapeCollection2(transformed);
    }

    /// <summary>
    /// Gets a bounding rectangle that surrounds all elements of the collection.
    /// </summary>
    /// <returns>The bounding rectangle.</returns>
    public FloatRect __n50eedc9c05c86273183d5958()
    {
		return bounds;
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection of elements.
    /// </summary>
    /// <returns>A <see cref="System.Collections.Generic.IEnumerator{T}"/> that can be used to iterate through the collection of elements.</returns>
    public System.Collections.Generic.IEnumerator<Canvas> GetEnumerator()
    {
		return elements.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return elements.GetEnumerator();
    }
}
