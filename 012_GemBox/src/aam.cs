using System;
using System.Diagnostics;
using System.Collections.Generic;

/// <summary>
/// Transition-table matcher: state 0 rejects, state 1 is the start state, and finalStates marks
/// states where a match may end.
/// </summary>
internal sealed class PatternMatcher
{

	private readonly int[][] transitions;

	private readonly bool[] finalStates;

	private readonly string[][] labels;

	// Constructors

	public PatternMatcher(int[][] transitions, bool[] matches, string[][] outputs)
	{
		this.transitions = transitions;
		this.finalStates = matches;
		this.labels = outputs;
	}

	// Methods

	public int[][] GetTransitions()
	{
		return this.transitions;
	}

	public bool[] GetFinalStates()
	{
		return this.finalStates;
	}

	public string[][] GetLabels()
	{
		return this.labels;
	}

	/// <summary>
	/// Symbols index the transition rows directly, so each must lie within the row length or
	/// indexing throws.
	/// </summary>
	public IEnumerable<ees> Match(ReadOnlySpan<int> input)
	{
		int state = 1;

		List<ees> list = new(input.Length);

		int? start = null;

		int? end = null;

		int endState = 1;

		for (var i = 0; i < input.Length; ++i)
		{
			int symbol = input[i];

			int previousState = state;

			state = this.GetTransitions()[state][symbol];

			// On rejection the match so far is emitted with the labels of the state at its end,
			// then the symbol is retried from the start state.
			if (state == 0)
			{
				if (start.HasValue && end.HasValue && end.Value >= start.Value)
				{
					ees match = new ees();
					match.alkl(start.Value);
					match.alkn(end.Value);
					match.alkp(this.GetLabels()[endState]);
					list.Add(match);
				}
				// Without this retry, a symbol that begins a new match right after a failed one
				// would be lost.
				state = this.GetTransitions()[1][symbol];
				start = null;
			}

			if (state != 0 && !start.HasValue)
				start = i;

			// Only final states move the end, so the emitted span runs to the last accepting
			// position, not the failure point.
			if (this.GetFinalStates()[state])
			{
				end = i;
				endState = state;
			}

			if (state == 0)
				state = 1;
		}
		// A match still open at the end of input is emitted with the labels of the state at its end.
		if (start.HasValue && end.HasValue && end.Value >= start.Value)
		{
			ees match = new ees();
			match.alkl(start.Value);
			match.alkn(end.Value);
			match.alkp(this.GetLabels()[endState]);
			list.Add(match);
		}
		return list;
	}

	public void DispatchMatches(int[] input, Dictionary<string, Action<int, int, efe<int>>> outputs)
	{
		foreach (ees match in this.Match(input))
		{
			foreach (string output in match.alko())
			{
				if (!outputs.TryGetValue(output, out Action<int, int, efe<int>> value))
					continue;
				// The span passed on covers start to end inclusive: end 5 and start 2 give a
				// length of 4.
				value(match.alkk(), match.alkm(), new efe<int>(input, match.alkk(), match.alkm() + 1 - match.alkk()));
			}
		}
	}
}

internal sealed class LabelledText : ExpressionBase
{

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string text;

	// Constructors

	public LabelledText(string fieldName)
	{
		this.text = fieldName;
	}

	// Methods

	public string GetText()
	{
		return this.text;
	}

	public override GraphNode __na9166e73e18b27d508e1242d()
	{
		return new LabelledText(GetText());
	}
}
