/// <summary>
/// Gives glyphs of a joining script their positional forms. ApplyNoOp adds the base and positional
/// features for a run. ApplyMarkPositioning first runs the base step and then walks the run once.
/// It feeds each non-transparent code point's joining type through StateTable, which picks a form
/// for that entry and may revise the form of the entry before it. Last, it sets the matching
/// feature flag on each entry. The static feature tags and the table are shared by all instances.
/// </summary>
internal sealed class JoiningShaper : ShapingPlanBase
{
	private static readonly MatchScope LastFeature;

	private static readonly MatchScope FinalFeature;

	private static readonly MatchScope Final2Feature;

	private static readonly MatchScope Final3Feature;

	private static readonly MatchScope IsolatedFeature;

	private static readonly MatchScope InitialFeature;

	private static readonly MatchScope MedialFeature;

	private static readonly MatchScope Medial2Feature;

	/// <summary>
	/// Indexed [state, column]. Each triple is {action for the previous non-transparent entry,
	/// action for the current entry, next state}. Actions 1–7 map to feature flags in
	/// ApplyMarkPositioning, and 0 means no change.
	/// </summary>
	private static readonly byte[,][] StateTable;

	public JoiningShaper(ScriptCode script, Context context)
		: base(script, GposPhase.PostGpos, context)
	{
	}

	static JoiningShaper()
	{
		LastFeature = MatchScope.FromTag(StringResources.GetString(1104341380));
		FinalFeature = MatchScope.FromTag(StringResources.GetString(1104341385));
		Final2Feature = MatchScope.FromTag(StringResources.GetString(1104341426));
		Final3Feature = MatchScope.FromTag(StringResources.GetString(1104341415));
		IsolatedFeature = MatchScope.FromTag(StringResources.GetString(1104341416));
		InitialFeature = MatchScope.FromTag(StringResources.GetString(1104341469));
		MedialFeature = MatchScope.FromTag(StringResources.GetString(1104341446));
		Medial2Feature = MatchScope.FromTag(StringResources.GetString(1104341451));
		// In every row, column 0 is all zeros, so a non-joining character gets no flag and sends
		// the machine back to state 0.
		StateTable = new byte[7, 6][]
		{
			{ new byte[3], new byte[3] { 0, 1, 2 }, new byte[3] { 0, 1, 1 }, new byte[3] { 0, 1, 2 }, new byte[3] { 0, 1, 1 }, new byte[3] { 0, 1, 6 } },
			{ new byte[3], new byte[3] { 0, 1, 2 }, new byte[3] { 0, 1, 1 }, new byte[3] { 0, 1, 2 }, new byte[3] { 0, 3, 5 }, new byte[3] { 0, 1, 6 } },
			{ new byte[3], new byte[3] { 0, 1, 2 }, new byte[3] { 7, 2, 1 }, new byte[3] { 7, 2, 3 }, new byte[3] { 7, 2, 4 }, new byte[3] { 7, 2, 6 } },
			{ new byte[3], new byte[3] { 0, 1, 2 }, new byte[3] { 5, 2, 1 }, new byte[3] { 5, 2, 3 }, new byte[3] { 5, 2, 4 }, new byte[3] { 5, 2, 6 } },
			{ new byte[3], new byte[3] { 0, 1, 2 }, new byte[3] { 6, 1, 1 }, new byte[3] { 6, 1, 2 }, new byte[3] { 6, 3, 5 }, new byte[3] { 6, 1, 6 } },
			{ new byte[3], new byte[3] { 0, 1, 2 }, new byte[3] { 1, 1, 1 }, new byte[3] { 1, 1, 2 }, new byte[3] { 1, 3, 5 }, new byte[3] { 1, 1, 6 } },
			{ new byte[3], new byte[3] { 0, 1, 2 }, new byte[3] { 0, 1, 1 }, new byte[3] { 0, 1, 2 }, new byte[3] { 0, 4, 5 }, new byte[3] { 0, 1, 6 } }
		};
	}

	/// <summary>
	/// PrimaryFeature, SecondaryFeature and LastFeature pass first: true, while the seven
	/// positional forms between them pass first: false.
	/// </summary>
	protected override void ApplyNoOp(EntryListBase2 entries, int start, int count)
	{
		AddFeature(entries, start, count, ShapingPlanBase.PrimaryFeature, first: true, null, null);
		AddFeature(entries, start, count, ShapingPlanBase.SecondaryFeature, first: true, null, null);
		AddFeature(entries, start, count, IsolatedFeature, first: false, null, null);
		AddFeature(entries, start, count, FinalFeature, first: false, null, null);
		AddFeature(entries, start, count, Final2Feature, first: false, null, null);
		AddFeature(entries, start, count, Final3Feature, first: false, null, null);
		AddFeature(entries, start, count, MedialFeature, first: false, null, null);
		AddFeature(entries, start, count, Medial2Feature, first: false, null, null);
		AddFeature(entries, start, count, InitialFeature, first: false, null, null);
		AddFeature(entries, start, count, LastFeature, first: true, null, null);
	}

	protected override void ApplyMarkPositioning(EntryListBase2 entries, int start, int count)
	{
		base.ApplyMarkPositioning(entries, start, count);
		// Holds the index, relative to start, of the last non-transparent entry. It stays -1 until
		// one is seen, so the first letter's previous action is dropped.
		int previous = -1;
		int state = 0;
		// Holds one action per entry, with indices relative to start; 0 means the entry gets no
		// flag.
		byte[] actions = new byte[count];
		int index;
		for (int i = 0; i < count; i++)
		{
			ArabicJoiningType joiningType = CodePointSource.Lookup(entries[i + start].GetCodePoint()).GetJoiningType();
			// Transparent entries get no action and leave state and previous as they were, so
			// joining is decided across them.
			if (joiningType == ArabicJoiningType.Transparent)
			{
				actions[i] = 0;
				continue;
			}
			int column = GetJoiningColumn(joiningType);
			// Example with two dual-joining letters from state 0: [0,3] gives {0,1,2}, so the
			// first is isolated. Then [2,3] gives {7,2,3}, which turns the first into initial and
			// the second into final. A third letter would hit [3,3] = {5,2,3}, making the second
			// medial.
			byte[] transition = StateTable[state, column];
			byte previousAction = transition[0];
			byte currentAction = transition[1];
			state = transition[2];
			if (previousAction != 0 && previous != -1)
			{
				actions[previous] = previousAction;
			}
			actions[i] = currentAction;
			previous = i;
		}
		// Maps the actions to flags: 1 isolated, 2 final, 3 Final2, 4 Final3, 5 medial, 6 Medial2,
		// 7 initial. Action 0 sets nothing.
		for (index = 0; index < actions.Length; index++)
		{
			switch (actions[index])
			{
			case 2:
				entries.SetTagFlag(index + start, FinalFeature);
				break;
			case 3:
				entries.SetTagFlag(index + start, Final2Feature);
				break;
			case 4:
				entries.SetTagFlag(index + start, Final3Feature);
				break;
			case 7:
				entries.SetTagFlag(index + start, InitialFeature);
				break;
			case 5:
				entries.SetTagFlag(index + start, MedialFeature);
				break;
			case 1:
				entries.SetTagFlag(index + start, IsolatedFeature);
				break;
			case 6:
				entries.SetTagFlag(index + start, Medial2Feature);
				break;
			}
		}
	}

	/// <summary>
	/// Join-causing characters share the dual-joining column, and any unlisted type falls back to
	/// the non-joining column 0.
	/// </summary>
	private static int GetJoiningColumn(ArabicJoiningType joiningType)
	{
		return joiningType switch
		{
			ArabicJoiningType.NonJoining => 0, 
			ArabicJoiningType.LeftJoining => 1, 
			ArabicJoiningType.RightJoining => 2, 
			ArabicJoiningType.DualJoining => 3, 
			ArabicJoiningType.JoinCausing => 3, 
			ArabicJoiningType.Transparent => 6, 
			_ => 0, 
		};
	}
}
