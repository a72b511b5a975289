/*
 * Builds a shaping plan by tagging records in a map range with feature modifiers and collecting
 * each added feature, with its optional pre- and post-actions, in a set that GetActions exposes.
 * The constructor takes the hinting mode, the requested feature list and an optional skip set from
 * the context. ApplyInitialForms tags the range with a base feature and gives each record one of
 * two feature pairs. ApplyJoiningForms adds fixed features, then requested ones.
 * ApplyMarkPositioning runs a slash-centred pass only when the requested features call for it.
 * Every path goes through AddFeature, which applies the hinting and skip rules.
 */
using System;
using System.Collections.Generic;

internal class ShapingPlanBase : LayoutPass
{
	#region Fields

	private readonly HintingMode hintingMode;
	private readonly IReadOnlyList<MatchScope> features;
	private readonly HashSet<MatchScope> skipFeatures;
	/// <summary>
	/// Accumulates over all Apply calls on this instance, so GetActions reflects every feature
	/// added so far.
	/// </summary>
	private readonly HashSet<afd> actions = new HashSet<afd>();

	#endregion

	#region Constructors

	/// <summary>
	/// Uses the post-GPOS phase by default.
	/// </summary>
	internal ShapingPlanBase(ScriptCode script, Context context)
		: this(script, GposPhase.PostGpos, context) { }

	protected ShapingPlanBase(ScriptCode script, GposPhase phase, Context context)
	{
		this.SetContext(script);
		this.SetMetrics(phase);

		this.hintingMode = context.xwd();
		this.features = context.xwh();

		// skipFeatures stays null when the context lists none; AddFeature tolerates that with a
		// null-conditional check.
		if (context.xwj().Count > 0)
			this.skipFeatures = new HashSet<MatchScope>((IEnumerable<MatchScope>)context.xwj());
	}

	#endregion

	#region Methods

	// Features
	protected static readonly MatchScope BaseFeature = MatchScope.ryc(StringResources.GetString(1104341500));
	protected static readonly MatchScope ZeroFormFeatureA = MatchScope.ryc(StringResources.GetString(1104341473));
	protected static readonly MatchScope ZeroFormFeatureB = MatchScope.ryc(StringResources.GetString(1104341482));
	protected static readonly MatchScope NonZeroFormFeatureA = MatchScope.ryc(StringResources.GetString(1104341279));
	protected static readonly MatchScope NonZeroFormFeatureB = MatchScope.ryc(StringResources.GetString(1104341248));
	protected static readonly MatchScope MarkAttachFeature = MatchScope.ryc(StringResources.GetString(1104341301));
	protected static readonly MatchScope PrecedingJoinFeature = MatchScope.ryc(StringResources.GetString(1104341310));
	protected static readonly MatchScope FollowingJoinFeature = MatchScope.ryc(StringResources.GetString(1104341283));
	protected static readonly MatchScope PrimaryFeature = MatchScope.ryc(StringResources.GetString(1104341332));
	protected static readonly MatchScope SecondaryFeature = MatchScope.ryc(StringResources.GetString(1104341337));
	protected static readonly MatchScope TertiaryFeature = MatchScope.ryc(StringResources.GetString(1104341314));
	protected static readonly MatchScope QuaternaryFeature = MatchScope.ryc(StringResources.GetString(1104341367));
	protected static readonly MatchScope QuinaryFeature = MatchScope.ryc(StringResources.GetString(1104341368));
	protected static readonly MatchScope IsolatedFormFeature = MatchScope.ryc(StringResources.GetString(1104341357));
	protected static readonly MatchScope InitialFormFeature = MatchScope.ryc(StringResources.GetString(1104340630));
	protected static readonly MatchScope MedialFormFeature = MatchScope.ryc(StringResources.GetString(1104340635));
	protected static readonly MatchScope FinalFormFeature = MatchScope.ryc(StringResources.GetString(1104340620));
	protected static readonly MatchScope LiteralFeature = MatchScope.ryc(StringResources.GetString(1104340657));
	protected static readonly MatchScope LegacyFeature = MatchScope.ryc(StringResources.GetString(1104341013));
	protected static readonly MatchScope AlternateFeature = MatchScope.ryc(StringResources.GetString(1104340666));
	protected static readonly MatchScope LegacyAltFeature = MatchScope.ryc(StringResources.GetString(1104341022));
	/// <summary>
	/// U+2044 and U+002F are the two characters DoPostScriptPositioning centres on.
	/// </summary>
	private static readonly CodePointSource FractionSlash = new CodePointSource(0x2044);
	private static readonly CodePointSource Slash = new CodePointSource(0x2F);

	/// <summary>
	/// Adds nothing for this stage.
	/// </summary>
	protected override void ApplyNoOp(EntryListBase2 map, int beg, int lim)
	{
	}

	protected override void ApplyInitialForms(EntryListBase2 map, int beg, int lim)
	{
		this.AddFeature(map, beg, lim, BaseFeature, true, null, null);
		var filter = map.Owner().xwb();
		var useMarkPos = false;

		for (int i = beg; i < lim; ++i)
		{
			var record = map[i];
			useMarkPos |= RuleMatcher2.zfm(record.ruh(), filter);

			// A rut() value of zero selects ZeroFormFeatureA and B, and any other value selects
			// NonZeroFormFeatureA and B, each applied to that one record.
			if ((int)record.rut() == 0)
			{
				this.AddFeature(map, i, 1, ZeroFormFeatureA, true, null, null);
				this.AddFeature(map, i, 1, ZeroFormFeatureB, true, null, null);
			}
			else
			{
				this.AddFeature(map, i, 1, NonZeroFormFeatureA, true, null, null);
				this.AddFeature(map, i, 1, NonZeroFormFeatureB, true, null, null);
			}
		}
	}

	protected override void ApplyJoiningForms(EntryListBase2 map, int beg, int lim)
	{
		this.AddFeature(map, beg, lim, PrimaryFeature, true, null, null);
		this.AddFeature(map, beg, lim, SecondaryFeature, true, null, null);
		this.AddFeature(map, beg, lim, TertiaryFeature, true, null, null);
		this.AddFeature(map, beg, lim, QuaternaryFeature, true, null, null);
		this.AddFeature(map, beg, lim, QuinaryFeature, true, null, null);

		var filter = map.Owner().xwb();
		var useMarkPos = false;
		for (int i = beg; i < lim; ++i)
		{
			var record = map[i];
			useMarkPos |= RuleMatcher2.zfm(record.ruh(), filter);
		}

		// If any record in the range passes zfm against the owner's filter, AlternateFeature alone
		// replaces the six form features.
		if (!useMarkPos)
		{
			this.AddFeature(map, beg, lim, IsolatedFormFeature, true, null, null);
			this.AddFeature(map, beg, lim, InitialFormFeature, true, null, null);
			this.AddFeature(map, beg, lim, MedialFormFeature, true, null, null);
			this.AddFeature(map, beg, lim, FinalFormFeature, true, null, null);
			this.AddFeature(map, beg, lim, LiteralFeature, true, null, null);
			this.AddFeature(map, beg, lim, LegacyFeature, true, null, null);
		}
		else
		{
			this.AddFeature(map, beg, lim, AlternateFeature, true, null, null);
		}

		// The three slash-positioning features are left out here because DoPostScriptPositioning
		// adds them around slashes instead.
		foreach (MatchScope feature in this.features)
		{
			if (feature != MarkAttachFeature && feature != PrecedingJoinFeature && feature != FollowingJoinFeature)
				this.AddFeature(map, beg, lim, feature, true, null, null);
		}
	}

	protected override void ApplyMarkPositioning(EntryListBase2 map, int beg, int lim)
	{
		if (this.ShouldPostPosition())
			this.DoPostScriptPositioning(map, beg, lim);
	}

	/// <summary>
	/// length is a count, not an end index: index 3 with length 2 tags records 3 and 4. The feature
	/// and its actions are recorded once per call.
	/// </summary>
	protected void AddFeature(EntryListBase2 map, int index, int length, MatchScope feature,
		bool autoZwj, Action<EntryListBase2, int, int> preAction, Action<EntryListBase2, int, int> postAction)
	{
		// When hinting is off, the two legacy features are dropped entirely: no record is tagged
		// and no action is recorded.
		if (this.hintingMode == HintingMode.None)
		{
			if (feature == LegacyFeature || feature == LegacyAltFeature)
				return;
		}

		// A feature in the skip set is still applied, but with autoZwj forced off.
		if (this.skipFeatures?.Contains(feature) ?? false)
			autoZwj = false;

		var limit = index + length;
		for (var index2 = index; index2 < limit; ++index2)
			map.__n78cdeb91e36edcafbe826f39(index2, new FrameModifier(feature, autoZwj));

		this.actions.Add(new afd(feature, preAction, postAction));
	}

	public override IEnumerable<afd> GetActions() => this.actions;

	/// <summary>
	/// For each slash, walks left and right over neighbours that jfi accepts, tagging each with its
	/// join-side feature plus MarkAttachFeature, then tags the slash itself with MarkAttachFeature.
	/// </summary>
	private void DoPostScriptPositioning(EntryListBase2 map, int beg, int lim)
	{
		for (var i = beg; i < beg + lim; i++)
		{
			var info = map[i];
			if (info.ruh() == FractionSlash || info.ruh() == Slash)
			{
				var prev = i;
				var next = i + 1;
				if (prev > 0)
				{
					while (prev > 0 && CodePointSource.jfi(map[prev - 1].ruh()))
					{
						this.AddFeature(map, prev - 1, 1, PrecedingJoinFeature, true, null, null);
						this.AddFeature(map, prev - 1, 1, MarkAttachFeature, true, null, null);
						--prev;
					}
				}

				if (next < map.Count())
				{
					while (next < map.Count() && CodePointSource.jfi(map[next].ruh()))
					{
						this.AddFeature(map, next, 1, FollowingJoinFeature, true, null, null);
						this.AddFeature(map, next, 1, MarkAttachFeature, true, null, null);
						++next;
					}
				}

				this.AddFeature(map, i, 1, MarkAttachFeature, true, null, null);
				// Jumps past the tagged followers so they are not rescanned: a slash at 5 with
				// followers 6 and 7 leaves next at 8, and i becomes 7, then 8 after the increment.
				i = next - 1;
			}
		}
	}

	/// <summary>
	/// True when MarkAttachFeature is requested, or when both join features are, in any order. For
	/// example, [FollowingJoin, PrecedingJoin] returns true at the second entry, and an empty list
	/// returns false.
	/// </summary>
	private bool ShouldPostPosition()
	{
		var hasPrecedingJoin = false;
		var hasFollowingJoin = false;

		for (var i = 0; i < this.features.Count; ++i)
		{
			var feature = this.features[i];
			if (feature == MarkAttachFeature)
				return true;

			if (feature == FollowingJoinFeature)
				hasFollowingJoin = true;

			if (feature == PrecedingJoinFeature)
				hasPrecedingJoin = true;

			if (hasFollowingJoin & hasPrecedingJoin)
				return true;
		}

		return false;
	}

	#endregion
}
