/*
 * Reads a rule table from a big-endian stream and turns it into a ColorMapper whose MatchAt
 * decides whether a rule fires at a given entry. Create reads a 16-bit type tag at the offset and
 * dispatches to one of three nested readers. Each reader gets the same offset, not the position
 * after the tag. At match time, each rule checks coverage and context, then applies linked nodes
 * from the frame's lookup list at positions relative to the matched entry.
 */
using System.IO;

internal static class RuleReader
{
	#region Methods

	public static ColorMapper Create(BigEndianReader reader, long offset, ColorMapperOptions options)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		ushort type = reader.ReadUInt16();

		// Types 1, 2 and 3 select SingleRule, ChainRule and GroupRule; any other value yields an
		// EmptyRule instead of an error.
		return type switch
		{
			1 => SingleRule.Read(reader, offset, options),
			2 => ChainRule.Read(reader, offset, options),
			3 => GroupRule.Read(reader, offset, options),
			_ => new EmptyRule(),
		};
	}

	#endregion

	/// <summary>
	/// Chooses its candidate rules by the class that inputClasses assigns to the current glyph,
	/// then matches each candidate against backtrack, input and lookahead classes.
	/// </summary>
	internal sealed class ChainRule : ColorMapper
	{
		private readonly Record coverage;
		private readonly ClassSet inputClasses;
		private readonly ClassSet backtrackClasses;
		private readonly ClassSet lookaheadClasses;
		private readonly TableDirectory2[] ruleSets;

		private ChainRule(TableDirectory2[] ruleSets, ClassSet backtrackClasses, ClassSet inputClasses, ClassSet lookaheadClasses, Record coverage, ColorMapperOptions options)
			: base(options)
		{
			this.ruleSets = ruleSets;
			this.backtrackClasses = backtrackClasses;
			this.inputClasses = inputClasses;
			this.lookaheadClasses = lookaheadClasses;
			this.coverage = coverage;
		}

		public static ChainRule Read(BigEndianReader reader, long offset, ColorMapperOptions options)
		{
			TableDirectory2[] ruleSets = ResolverFactory.ReadChainClassRules(reader, offset, out Record coverage, out ClassSet backtrackClasses, out ClassSet inputClasses, out ClassSet lookaheadClasses);
			return new ChainRule(ruleSets, backtrackClasses, inputClasses, lookaheadClasses, coverage, options);
		}

		public override bool MatchAt(ElementProcessor processor, Frame2 frame, EntryListBase entries, MatchScope scope, int index, int count)
		{
			ushort glyphId = entries[index].GetGlyphId();
			// A glyph id of 0 never matches, here or in the other two rules.
			if (glyphId == 0)
				return false;

			if (coverage.GetIndex(glyphId) <= -1)
				return false;

			int classIndex = inputClasses.GetClass(glyphId);
			// A class outside ruleSets, or a null set at that class, leaves no rules; for example,
			// class 4 with three rule sets returns false.
			Rule[]? rules = classIndex >= 0 && classIndex < ruleSets.Length ? ruleSets[classIndex]?.GetTables() : null;
			if (rules == null)
				return false;

			var cursor = new GlyphCursor(processor, entries, index, GetLookupFlags());
			// Rules are tried in order and only the first one whose context matches is used. Its
			// result is returned even when none of its links applied, so later rules are not
			// tried.
			foreach (Rule rule in rules)
			{
				if (!RuleMatcher2.MatchClassChain(cursor, rule, inputClasses, backtrackClasses, lookaheadClasses))
					continue;

				bool applied = false;
				foreach (RuleLink link in rule.GetLinks())
				{
					RuleNodeRef node = frame.GetLookupList().GetNodes()[link.GetLookupIndex()];
					ushort sequenceIndex = link.GetSequenceIndex();
					// Each link targets the entry sequenceIndex positions after index, with a
					// count of 1. All links run, and applied becomes true if any node's Apply
					// returns true.
					if (node.Apply(processor, frame, entries, scope, index + sequenceIndex, 1))
						applied = true;
				}

				return applied;
			}

			return false;
		}
	}

	/// <summary>
	/// Selects its rule set by the glyph's coverage index, and its rules are matched as glyph
	/// sequences through RuleMatcher2.MatchSequence.
	/// </summary>
	internal sealed class SingleRule : ColorMapper
	{
		private readonly Record coverage;
		private readonly RuleEntries[] ruleSets;

		private SingleRule(Record coverage, RuleEntries[] ruleSets, ColorMapperOptions options)
			: base(options)
		{
			this.coverage = coverage;
			this.ruleSets = ruleSets;
		}

		public static SingleRule Read(BigEndianReader reader, long offset, ColorMapperOptions options)
		{
			RuleEntries[] ruleSets = ResolverFactory.ReadRuleSets(reader, offset, out Record coverage);
			return new SingleRule(coverage, ruleSets, options);
		}

		public override bool MatchAt(ElementProcessor processor, Frame2 frame, EntryListBase entries, MatchScope scope, int index, int count)
		{
			ushort glyphId = entries[index].GetGlyphId();
			if (glyphId == 0)
				return false;

			int coverageIndex = coverage.GetIndex(glyphId);
			if (coverageIndex <= -1)
				return false;

			if (ruleSets == null || ruleSets.Length == 0)
				return false;

			// The coverage index is used directly as the position in ruleSets, so coverage index 2
			// selects the third rule set.
			RuleEntries ruleSet = ruleSets[coverageIndex];
			if (ruleSet == null)
				return false;

			SequenceRule[] rules = ruleSet.GetRules();
			var cursor = new GlyphCursor(processor, entries, index, GetLookupFlags());
			// Uses the same first-match policy as ChainRule: the first matching rule decides the
			// result.
			foreach (SequenceRule rule in rules)
			{
				if (!RuleMatcher2.MatchSequence(cursor, rule))
					continue;

				bool applied = false;
				foreach (RuleLink link in rule.GetLinks())
				{
					RuleNodeRef node = frame.GetLookupList().GetNodes()[link.GetLookupIndex()];
					ushort sequenceIndex = link.GetSequenceIndex();
					if (node.Apply(processor, frame, entries, scope, index + sequenceIndex, 1))
						applied = true;
				}

				return applied;
			}

			return false;
		}
	}

	/// <summary>
	/// Holds one rule described by per-position coverage arrays rather than rule sets, so there is
	/// no selection step before the context is matched.
	/// </summary>
	internal sealed class GroupRule : ColorMapper
	{
		private readonly RuleLink[] links;
		private readonly Record[] backtrackCoverages;
		private readonly Record[] inputCoverages;
		private readonly Record[] lookaheadCoverages;

		private GroupRule(RuleLink[] links, Record[] backtrackCoverages, Record[] inputCoverages, Record[] lookaheadCoverages, ColorMapperOptions options)
			: base(options)
		{
			this.links = links;
			this.backtrackCoverages = backtrackCoverages;
			this.inputCoverages = inputCoverages;
			this.lookaheadCoverages = lookaheadCoverages;
		}

		public static GroupRule Read(BigEndianReader reader, long offset, ColorMapperOptions options)
		{
			RuleLink[] links = ResolverFactory.ReadChainCoverages(reader, offset, out Record[] backtrackCoverages, out Record[] inputCoverages, out Record[] lookaheadCoverages);
			return new GroupRule(links, backtrackCoverages, inputCoverages, lookaheadCoverages, options);
		}

		public override bool MatchAt(ElementProcessor processor, Frame2 frame, EntryListBase entries, MatchScope scope, int index, int count)
		{
			if (entries[index].GetGlyphId() == 0)
				return false;

			// The whole backtrack, input and lookahead context is tested in a single call, which
			// receives the caller's count.
			if (!RuleMatcher2.MatchCoverages(processor, GetLookupFlags(), entries, index, count, inputCoverages, backtrackCoverages, lookaheadCoverages))
				return false;

			bool applied = false;
			foreach (RuleLink link in links)
			{
				ushort sequenceIndex = link.GetSequenceIndex();
				ushort lookupIndex = link.GetLookupIndex();
				// Unlike the other two rules, each link receives the remaining count rather than
				// 1; with count 5 and sequenceIndex 2, the node is called at index + 2 with count
				// 3.
				if (frame.GetLookupList().GetNodes()[lookupIndex].Apply(processor, frame, entries, scope, index + sequenceIndex, count - sequenceIndex))
					applied = true;
			}

			return applied;
		}
	}
}
