/*
 * Text-matrix state. Reset sets all three matrices to Matrix.byir(); Push moves current and
 * isFirst into previous and wasFirst before taking the new matrix. Neither changes depth, and Push
 * keeps start.
 */
using System.Collections.Generic;

internal sealed class TextState
{
	internal Matrix current;

	internal Matrix previous;

	internal Matrix start;

	internal readonly IList<double> values = new List<double>();

	internal int depth;

	internal bool isFirst = true;

	internal bool wasFirst = true;

	public TextState()
	{
	}

	internal void Reset()
	{
		values.Clear();
		current = (previous = (start = Matrix.byir()));
		isFirst = (wasFirst = true);
	}

	internal void Push(in Matrix matrix)
	{
		previous = current;
		wasFirst = isFirst;
		values.Clear();
		current = matrix;
		isFirst = true;
	}
}
