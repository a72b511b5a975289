/// <summary>
/// Gives each character in a run a positional form feature by running a joining state machine over
/// the run, and registers the lookups for those features. ApplyJoiningForms first calls the base
/// pass. It then puts each non-transparent character through JoiningStateTable, which can also
/// rewrite the code of the previous character. A second loop turns the final codes into features
/// and passes each one to content with its absolute index.
/// </summary>
internal sealed class ArabicShapingPass : ShaperBase
{
	/// <summary>
	/// Passes ShapingOptions.PostGpos to the base shaper together with the script and request.
	/// </summary>
	public ArabicShapingPass(Script2 script, LayoutRequest2 request) : base(script, ShapingOptions.PostGpos, request)
	{
	}

	/// <summary>
	/// The eight tags are resolved once, from resource strings, when the type initializes.
	/// ApplyJoiningForms picks among seven of them; TrailingFeature is only registered in
	/// AddFeatureLookups.
	/// </summary>
	private static readonly FourCharCode TrailingFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422010));

	private static readonly FourCharCode FinalFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421997));

	private static readonly FourCharCode Final2Feature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421984));

	private static readonly FourCharCode Final3Feature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422043));

	private static readonly FourCharCode IsolatedFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422030));

	private static readonly FourCharCode InitialFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422017));

	private static readonly FourCharCode MedialFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422068));

	private static readonly FourCharCode Medial2Feature = FourCharCode.FromString(ResourceStrings.ResolveString(1898422063));

	/// <summary>
	/// Rows are the current state (0 to 6) and columns come from GetJoiningColumn. Each entry holds
	/// the code for the previous non-transparent character, the code for the current one, and the
	/// next state. A previous-code of 0 leaves that character's code unchanged.
	/// </summary>
	private static readonly byte[,][] JoiningStateTable = new byte[,][]
	{
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 3, 5 }, new byte[] { 0, 1, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 7, 2, 1 }, new byte[] { 7, 2, 3 }, new byte[] { 7, 2, 4 }, new byte[] { 7, 2, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 5, 2, 1 }, new byte[] { 5, 2, 3 }, new byte[] { 5, 2, 4 }, new byte[] { 5, 2, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 6, 1, 1 }, new byte[] { 6, 1, 2 }, new byte[] { 6, 3, 5 }, new byte[] { 6, 1, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 1, 1, 1 }, new byte[] { 1, 1, 2 }, new byte[] { 1, 3, 5 }, new byte[] { 1, 1, 6 } },
		{ new byte[3], new byte[] { 0, 1, 2 }, new byte[] { 0, 1, 1 }, new byte[] { 0, 1, 2 }, new byte[] { 0, 4, 5 }, new byte[] { 0, 1, 6 } }
	};

	protected override void AddFeatureLookups(ContentBase content, int start, int count)
	{
		// The order is ShaperBase.jbg and jbh, then the seven form features, then TrailingFeature.
		// The fourth argument is true only for jbg, jbh and TrailingFeature.
		jbz(content, start, count, ShaperBase.jbg, true, null, null);
		jbz(content, start, count, ShaperBase.jbh, true, null, null);
		jbz(content, start, count, IsolatedFeature, false, null, null);
		jbz(content, start, count, FinalFeature, false, null, null);
		jbz(content, start, count, Final2Feature, false, null, null);
		jbz(content, start, count, Final3Feature, false, null, null);
		jbz(content, start, count, MedialFeature, false, null, null);
		jbz(content, start, count, Medial2Feature, false, null, null);
		jbz(content, start, count, InitialFeature, false, null, null);
		jbz(content, start, count, TrailingFeature, true, null, null);
	}

	protected override void ApplyJoiningForms(ContentBase content, int start, int count)
	{
		base.ApplyJoiningForms(content, start, count);
		// Holds the index of the last non-transparent character, or -1 before one is seen, so the
		// first character never rewrites a neighbour.
		int previous = -1;
		int state = 0;
		// One code per character in the run; code 0 applies no form feature.
		byte[] actions = new byte[count];
		for (int i = 0; i < count; i++)
		{
			JoiningType joiningType = CodePoint.aglf(content[i + start].acyi()).avhf();
			// Transparent characters leave previous and state untouched, so the characters on
			// either side still link through them.
			if (joiningType == JoiningType.Transparent)
			{
				actions[i] = 0;
			}
			else
			{
				int column = GetJoiningColumn(joiningType);
				// Example: two dual-joining letters from state 0 both use column 3. Entry {0,1,2}
				// gives the first letter code 1 and moves to state 2. Entry {7,2,3} then rewrites
				// the first letter to 7 (Initial) and gives the second letter 2 (Final). A third
				// letter hits {5,2,3} and turns the middle letter into 5 (Medial).
				byte[] entry = JoiningStateTable[state, column];
				byte previousAction = entry[0];
				byte currentAction = entry[1];
				state = entry[2];
				if (previousAction != 0 && previous != -1)
				{
					actions[previous] = previousAction;
				}
				actions[i] = currentAction;
				previous = i;
			}
		}
		// Runs as a separate pass because a later character can still rewrite its predecessor's
		// code.
		for (int i = 0; i < actions.Length; i++)
		{
			switch (actions[i])
			{
				case 1:
					content.__n21b2f2ee050ddc6d6d1adc28(i + start, IsolatedFeature);
					break;
				case 2:
					content.__n21b2f2ee050ddc6d6d1adc28(i + start, FinalFeature);
					break;
				case 3:
					content.__n21b2f2ee050ddc6d6d1adc28(i + start, Final2Feature);
					break;
				case 4:
					content.__n21b2f2ee050ddc6d6d1adc28(i + start, Final3Feature);
					break;
				case 5:
					content.__n21b2f2ee050ddc6d6d1adc28(i + start, MedialFeature);
					break;
				case 6:
					content.__n21b2f2ee050ddc6d6d1adc28(i + start, Medial2Feature);
					break;
				case 7:
					content.__n21b2f2ee050ddc6d6d1adc28(i + start, InitialFeature);
					break;
			}
		}
	}

	/// <summary>
	/// DualJoining and JoinCausing share column 3, and unlisted types fall back to the NonJoining
	/// column 0.
	/// </summary>
	private static int GetJoiningColumn(JoiningType joiningType)
	{
		switch (joiningType)
		{
			case JoiningType.NonJoining:
				return 0;
			case JoiningType.LeftJoining:
				return 1;
			case JoiningType.RightJoining:
				return 2;
			case JoiningType.DualJoining:
			case JoiningType.JoinCausing:
				return 3;
			case JoiningType.Transparent:
				return 6;
			default:
				return 0;
		}
	}
}
