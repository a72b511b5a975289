/*
 * Scans a token sequence with a state table to find runs that end in an accepting state, and
 * reports each run with the keywords of its final accepting state. State 1 is the start and state
 * 0 is the dead state. Dispatch feeds those matches to handlers looked up by keyword.
 */
using System;
using System.Collections.Generic;

internal sealed class KeywordMatcher
{
	private readonly int[][] transitions;

	private readonly bool[] accepting;

	private readonly string[][] outputs;

	public KeywordMatcher(int[][] transitions, bool[] accepting, string[][] outputs)
	{
		this.transitions = transitions;
		this.accepting = accepting;
		this.outputs = outputs;
	}

	public int[][] GetTransitions()
	{
		return this.transitions;
	}

	public bool[] GetAccepting()
	{
		return this.accepting;
	}

	public string[][] GetOutputs()
	{
		return this.outputs;
	}

	/// <summary>
	/// Returns inclusive start..end token ranges. Within one run, end keeps moving to the latest
	/// accepting position, so the longest accepted prefix is reported. For example, if the run
	/// accepts at token 2 and dies at token 3, the result is [0,2].
	/// </summary>
	public IEnumerable<KeywordMatch> FindMatches(ReadOnlySpan<int> tokens)
	{
		int state = 1;
		List<KeywordMatch> list = new List<KeywordMatch>(tokens.Length);
		int? start = default(int?);
		int? end = default(int?);
		int endState = 1;
		for (int i = 0; i < tokens.Length; i++)
		{
			int token = tokens[i];
			int previousState = state;
			state = this.GetTransitions()[state][token];
			if (state == 0)
			{
				// end is not cleared when a run restarts, so the end >= start check stops an older
				// accepting position from being reported with a newer start.
				if (start != null && end != null && end.GetValueOrDefault() >= start.GetValueOrDefault())
				{
					KeywordMatch match = new KeywordMatch();
					match.SetStart(start.Value);
					match.SetEnd(end.Value);
					// Keywords come from the last accepting state, where the match ends.
					match.SetKeywords(this.GetOutputs()[endState]);
					list.Add(match);
				}
				// The token that killed the run is fed again from the start state, so it can begin
				// the next match.
				state = this.GetTransitions()[1][token];
				start = null;
			}
			if (state != 0 && start == null)
			{
				start = new int?(i);
			}
			if (this.GetAccepting()[state])
			{
				end = new int?(i);
				endState = state;
			}
			// Resets to the start state if even the restart transition fails; accepting[0] was
			// already consulted above, so the table must have an entry for state 0.
			if (state == 0)
			{
				state = 1;
			}
		}
		if (start != null && end != null && end.GetValueOrDefault() >= start.GetValueOrDefault())
		{
			KeywordMatch match = new KeywordMatch();
			match.SetStart(start.Value);
			match.SetEnd(end.Value);
			// The trailing run also uses outputs of the last accepting state.
			match.SetKeywords(this.GetOutputs()[endState]);
			list.Add(match);
		}
		return list;
	}

	/// <summary>
	/// Every keyword of each match calls its handler, if one is registered, with the start, the
	/// inclusive end, and a slice of length end + 1 - start; keywords without a handler are
	/// skipped.
	/// </summary>
	public void Dispatch(int[] tokens, Dictionary<string, Action<int, int, ArraySlice<int>>> handlers)
	{
		foreach (KeywordMatch match in this.FindMatches(tokens))
		{
			foreach (string keyword in match.GetKeywords())
			{
				Action<int, int, ArraySlice<int>> handler;
				if (handlers.TryGetValue(keyword, out handler))
				{
					handler(match.GetStart(), match.GetEnd(), new ArraySlice<int>(tokens, match.GetStart(), match.GetEnd() + 1 - match.GetStart()));
				}
			}
		}
	}
}
