/*
 * Adapts colours from one white point to another. It maps the colour and both whites through a
 * matrix-based conversion, scales the converted colour component-wise by target white over source
 * white, and converts the result back. The single-value and span methods do the same arithmetic,
 * and the explicit interface Blend methods forward to them. When the two white points are equal,
 * the input is returned or copied unchanged.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class ShapeCollection : IShapeCollection
{
	private readonly MatrixDefaults _matrix;

	public ShapeCollection()
		: this(new MatrixDefaults())
	{
	}

	public ShapeCollection(Matrix4x4 matrix)
		: this(new MatrixDefaults(matrix))
	{
	}

	internal ShapeCollection(MatrixDefaults matrix)
	{
		_matrix = matrix;
	}

	/// <summary>
	/// Example: if a component of the converted source white is 0.9 and the target's is 0.95, the
	/// scale is about 1.056, so a converted component of 0.45 becomes about 0.475. A zero component
	/// in the converted source white makes the float division give infinity or NaN.
	/// </summary>
	public Point3D AdaptColor(in Point3D value, in Point3D sourceWhite, in Point3D targetWhite)
	{
		if (sourceWhite.Equals(targetWhite))
		{
			return value;
		}
		ColorTriple converted = _matrix.Convert(in value);
		ColorTriple sourceColor = _matrix.Convert(in sourceWhite);
		ColorTriple targetColor = _matrix.Convert(in targetWhite);
		Vector3 scale = targetColor.ToVector() / sourceColor.ToVector();
		ColorTriple adapted = new ColorTriple(Vector3.Multiply(scale, converted.ToVector()));
		return _matrix.Convert(in adapted);
	}

	public void AdaptColors(ReadOnlySpan<Point3D> source, Span<Point3D> destination, Point3D sourceWhite, in Point3D targetWhite)
	{
		// Checks destination against the source length before anything is written; only the first
		// source.Length destination slots are written.
		Guard.CheckDestinationLength<Point3D, Point3D>(source, destination, StringTable.GetLabel(-535613602));
		int length = source.Length;
		if (sourceWhite.Equals(targetWhite))
		{
			source.CopyTo(destination.Slice(0, length));
			return;
		}
		// Elements are reached by reference offsets from each span's start, which do no bounds
		// checking, so the length check above is what keeps writes inside destination.
		ref Point3D sourceStart = ref MemoryMarshal.GetReference(source);
		ref Point3D destinationStart = ref MemoryMarshal.GetReference(destination);
		for (int i = 0; i < length; i++)
		{
			ref Point3D item = ref Unsafe.Add(ref sourceStart, i);
			ref Point3D result = ref Unsafe.Add(ref destinationStart, i);
			ColorTriple converted = _matrix.Convert(in item);
			ColorTriple sourceColor = _matrix.Convert(in sourceWhite);
			ColorTriple targetColor = _matrix.Convert(in targetWhite);
			Vector3 scale = targetColor.ToVector() / sourceColor.ToVector();
			ColorTriple adapted = new ColorTriple(Vector3.Multiply(scale, converted.ToVector()));
			result = _matrix.Convert(in adapted);
		}
	}

	Point3D IShapeCollection.Blend(in Point3D value, in Point3D sourceWhite, in Point3D targetWhite)
	{
		return AdaptColor(in value, in sourceWhite, in targetWhite);
	}

	void IShapeCollection.Blend(ReadOnlySpan<Point3D> source, Span<Point3D> destination, Point3D sourceWhite, in Point3D targetWhite)
	{
		AdaptColors(source, destination, sourceWhite, in targetWhite);
	}
}
