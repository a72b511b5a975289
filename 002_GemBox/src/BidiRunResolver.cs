/*
 * Chooses a bidi direction for the run at a stored index from the nearest run of kind 0 on each
 * side in a BidiRunCollection. The paragraph's base direction breaks ties and fills in when no
 * neighbour is found.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Buffers;

internal readonly struct BidiRunResolver
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int index;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BidiParagraph paragraph;

	internal BidiRunResolver(int index, BidiParagraph paragraph)
	{
		this.index = index;
		this.paragraph = paragraph;
	}

	public int GetIndex() => index;

	public BidiParagraph GetParagraph() => paragraph;

	/// <summary>
	/// If both neighbours agree, their direction wins, or the base direction if neither exists. If
	/// they differ, a base direction of value 0 prefers the previous side and any other base
	/// prefers the next side, each falling back to the other when missing.
	/// </summary>
	internal BidiDirection ResolveDirection(BidiRunCollection runs)
	{
		var previous = FindPreviousDirection(runs);
		var next = FindNextDirection(runs);

		if (next == previous)
		{
			return (int)previous >= 0 ? previous : runs.GetContext().GetParagraphInfo().GetBaseDirection();
		}

		if ((int)runs.GetContext().GetParagraphInfo().GetBaseDirection() == default)
		{
			if ((int)previous < 0)
			{
				return next;
			}

			return previous;
		}

		if ((int)next < 0)
		{
			return previous;
		}

		return next;
	}

	private BidiDirection FindPreviousDirection(BidiRunCollection runs)
	{
		for (int i = GetIndex() - 1; i >= 0; --i)
		{
			var run = runs[i];
			if ((int)run.GetKind() == 0)
			{
				return run.GetGlyphRun().Properties.GetDirection();
			}
		}

		// -1 marks "no run of kind 0 found", which ResolveDirection detects with an (int) < 0
		// test.
		return (BidiDirection)(-1);
	}

	private BidiDirection FindNextDirection(BidiRunCollection runs)
	{
		for (int i = GetIndex() + 1; i < runs.GetCount(); ++i)
		{
			var run = runs[i];
			if ((int)run.GetKind() == 0)
			{
				return run.GetGlyphRun().Properties.GetDirection();
			}
		}

		return (BidiDirection)(-1);
	}
}
