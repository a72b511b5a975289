/*
 * Holds a jle array, a count and one visited flag per counted entry for subclasses that process
 * and apply runs between start and end indexes; Reset clears the flags.
 */
using System.Diagnostics.CodeAnalysis;

internal abstract class ChunkedStateBase
{
	protected internal jle[] segments;
	protected internal int count;
	protected internal bool[] visited;
	protected internal bool finished;

	public ChunkedStateBase(jle[] segments, int count)
	{
		this.segments = segments;
		this.count = count;
		// Sized by count, not by the array's length.
		this.visited = new bool[count];
	}

	public abstract bool ProcessRun(IntegerMatrix matrix, TreeNodeBase node, int start, int end);

	public abstract void ApplyRun(TreeNodeBase node, int start, int end);

	public virtual jle[] GetSegments()
	{
		return this.segments;
	}

	public virtual void Reset()
	{
		for (int i = 0; i < this.count; i++)
		{
			this.visited[i] = false;
		}
	}
}
