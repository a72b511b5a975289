using System;
using System.Collections.Generic;

/// <summary>
/// Represents a Finite State Machine.
/// </summary>
internal sealed class PatternTable
{
	/// <summary>
	/// Row index is the state and column index is the event. State 0 is the dead state and state 1
	/// is the start.
	/// </summary>
	private readonly int[][] nextState;
	private readonly bool[] acceptState;
	private readonly string[][] markupTags;

	public PatternTable(int[][] nextState, bool[] acceptState, string[][] markupTags)
	{
		this.nextState = nextState;
		this.acceptState = acceptState;
		this.markupTags = markupTags;
	}

	/// <summary>
	/// Gets the next state transition table.
	/// </summary>
	public int[][] GetTransitions()
	{
		return this.nextState;
	}

	/// <summary>
	/// Gets the boolean array indicating accept states.
	/// </summary>
	public bool[] GetFinalStates()
	{
		return this.acceptState;
	}

	/// <summary>
	/// Gets the list of markup tags.
	/// </summary>
	public string[][] GetTags()
	{
		return this.markupTags;
	}

	/// <summary>
	/// Given a sequence of events, matches as many tokens as possible.
	/// </summary>
	public IEnumerable<LookupKey2> FindMatches(ReadOnlySpan<int> events)
	{
		// Matching begins in state 1, the start state.
		int state = 1;

		// Top is the start index of the current candidate token and bottom is the index of the
		// last accept state reached.
		int? top = null, bottom = null;
		int bottomState = 1;

		var matchesList = new List<LookupKey2>(events.Length);

		for (int i = 0; i < events.Length; ++i)
		{
			int ch = events[i];
			// Get the current state.
			int lastState = state;
			// Apply the matching character transition.
			state = GetTransitions()[state][ch];
			// Try to determine whether it's still in a valid state.
			if (state == 0)
			{
				// Applied the last character transition.
				if (top.HasValue && bottom.HasValue && bottom >= top)
				{
					var match = new LookupKey2();
					match.SetFirstIndex(top.Value);
					match.SetSecondIndex(bottom.Value);
					match.SetTags(GetTags()[bottomState]);
					matchesList.Add(match);
				}

				// Apply the first character transition instead.
				state = GetTransitions()[1][ch];
				// Clear the interval.
				top = null;
			}

			if (state != 0 && !top.HasValue) {
				top = i;
			}

			if (GetFinalStates()[state]) {
				// Mark the end of the current token.
				bottom = i;
				bottomState = state;
			}

			// Reset the state if necessary.
			if (state == 0) {
				state = 1;
			}
		}

        // A token still open at the end of the input is emitted with the tags of the state at its
        // end.
        if (top.HasValue && bottom.HasValue && bottom >= top)
		{
			var match = new LookupKey2();
			match.SetFirstIndex(top.Value);
			match.SetSecondIndex(bottom.Value);
			match.SetTags(GetTags()[bottomState]);
			matchesList.Add(match);
		}

		return matchesList;
	}

	public void InvokeHandlers(int[] events, Dictionary<string, Action<int, int, ValueSlice<int>>> actions)
	{
		foreach (var match in FindMatches(events))
		{
			foreach (var name in match.GetTags())
			{
				if (actions.TryGetValue(name, out var action))
				{
					// The slice spans both ends, so its length is bottom + 1 - top. For example,
					// top 2 and bottom 4 give 3 events.
					action.Invoke(match.GetFirstIndex(), match.GetSecondIndex(), new ValueSlice<int>(events, match.GetFirstIndex(), match.GetSecondIndex() + 1 - match.GetFirstIndex()));
				}
			}
		}
	}
}
