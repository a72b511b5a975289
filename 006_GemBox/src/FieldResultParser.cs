/*
 * Pulls the parts of a Compare or If field's instruction text into up to five content ranges.
 * ParseField spans the instruction elements from first to last and picks a parser by field type.
 * Each parser builds an ordered list of PatternSteps whose callbacks fill slots on a new result
 * object. MatchSequence walks that list, searching each step's patterns from the end of the
 * previous match. A parse succeeds only if every step finds a match, and the filled slots are then
 * read back through the getters.
 */
using System.Text.RegularExpressions;
using GemBox.Document;

internal sealed class FieldResultParser
{
	private static readonly Regex WhitespaceRegex = new Regex(ResourceStrings.GetString(-1865333559), RegexOptions.Compiled | RegexOptions.CultureInvariant);

	private static readonly Regex QuotedRegex = new Regex(ResourceStrings.GetString(-1865336002), RegexOptions.Compiled | RegexOptions.CultureInvariant);

	private static readonly Regex ValueRegex = new Regex(ResourceStrings.GetString(-1865336046), RegexOptions.Compiled | RegexOptions.CultureInvariant);

	private static readonly Regex OperandRegex = new Regex(ResourceStrings.GetString(-1865335940), RegexOptions.Compiled | RegexOptions.CultureInvariant);

	private static readonly Regex OperatorRegex = new Regex(ResourceStrings.GetString(-1865336000), RegexOptions.Compiled | RegexOptions.CultureInvariant);

	/// <summary>
	/// The five slots are filled in step order: the first from the quoted or operand match, the
	/// second from the operator, and the third to fifth from quoted or value matches; slots whose
	/// step never fires stay null.
	/// </summary>
	private ContentRange firstRange;

	private ContentRange secondRange;

	private ContentRange thirdRange;

	private ContentRange fourthRange;

	private ContentRange fifthRange;

	public ContentRange GetFirstRange()
	{
		return firstRange;
	}

	public void SetFirstRange(ContentRange value)
	{
		firstRange = value;
	}

	public ContentRange GetSecondRange()
	{
		return secondRange;
	}

	public void SetSecondRange(ContentRange value)
	{
		secondRange = value;
	}

	public ContentRange GetThirdRange()
	{
		return thirdRange;
	}

	public void SetThirdRange(ContentRange value)
	{
		thirdRange = value;
	}

	public ContentRange GetFourthRange()
	{
		return fourthRange;
	}

	public void SetFourthRange(ContentRange value)
	{
		fourthRange = value;
	}

	public ContentRange GetFifthRange()
	{
		return fifthRange;
	}

	public void SetFifthRange(ContentRange value)
	{
		fifthRange = value;
	}

	/// <summary>
	/// Returns null when there are no instruction elements, when the field type is neither Compare
	/// nor If, or when the sequence does not match.
	/// </summary>
	public static FieldResultParser ParseField(Field field)
	{
		if (field.InstructionElements.Count == 0)
		{
			return null;
		}
		ContentRange contentRange = new ContentRange(field.InstructionElements[0], field.InstructionElements[field.InstructionElements.Count - 1]);
		switch (field.FieldType)
		{
		case FieldType.Compare:
			return ParseCompare(contentRange);
		case FieldType.If:
			return ParseIf(contentRange);
		}
		return null;
	}

	/// <summary>
	/// The five-value form is tried first, and the four-value form is the fallback, so the fifth
	/// slot is filled only when a fifth value is present.
	/// </summary>
	private static FieldResultParser ParseIf(ContentRange range)
	{
		return ParseIf(range, checkExpression: true) ?? ParseIf(range, checkExpression: false);
	}

	private static FieldResultParser ParseIf(ContentRange range, bool checkExpression)
	{
		// Each call creates a fresh result, so partial slots set by a failed five-value attempt do
		// not leak into the fallback.
		FieldResultParser workRange = new FieldResultParser();
		System.Collections.Generic.List<PatternStep> list = new System.Collections.Generic.List<PatternStep>
		{
			new PatternStep(new Regex[1] { WhitespaceRegex }, null),
			new PatternStep(new Regex[2] { QuotedRegex, OperandRegex }, delegate(ContentRange r)
			{
				workRange.SetFirstRange(r);
			}),
			new PatternStep(new Regex[1] { WhitespaceRegex }, null),
			new PatternStep(new Regex[1] { OperatorRegex }, delegate(ContentRange r)
			{
				workRange.SetSecondRange(r);
			}),
			new PatternStep(new Regex[1] { WhitespaceRegex }, null),
			new PatternStep(new Regex[2] { QuotedRegex, ValueRegex }, delegate(ContentRange r)
			{
				workRange.SetThirdRange(r);
			}),
			new PatternStep(new Regex[1] { WhitespaceRegex }, null),
			new PatternStep(new Regex[2] { QuotedRegex, ValueRegex }, delegate(ContentRange r)
			{
				workRange.SetFourthRange(r);
			})
		};
		if (checkExpression)
		{
			list.Add(new PatternStep(new Regex[1] { WhitespaceRegex }, null));
			list.Add(new PatternStep(new Regex[2] { QuotedRegex, ValueRegex }, delegate(ContentRange r)
			{
				workRange.SetFifthRange(r);
			}));
		}
		if (!MatchSequence(range, list))
		{
			return null;
		}
		return workRange;
	}

	private static FieldResultParser ParseCompare(ContentRange range)
	{
		FieldResultParser workRange = new FieldResultParser();
		if (!MatchSequence(range, new System.Collections.Generic.List<PatternStep>
		{
			new PatternStep(new Regex[1] { WhitespaceRegex }, null),
			new PatternStep(new Regex[2] { QuotedRegex, OperandRegex }, delegate(ContentRange r)
			{
				workRange.SetFirstRange(r);
			}),
			new PatternStep(new Regex[1] { WhitespaceRegex }, null),
			new PatternStep(new Regex[1] { OperatorRegex }, delegate(ContentRange r)
			{
				workRange.SetSecondRange(r);
			}),
			new PatternStep(new Regex[1] { WhitespaceRegex }, null),
			new PatternStep(new Regex[2] { QuotedRegex, ValueRegex }, delegate(ContentRange r)
			{
				workRange.SetThirdRange(r);
			})
		}))
		{
			return null;
		}
		return workRange;
	}

	/// <summary>
	/// A zero-length match still counts as success but neither fires the action nor narrows the
	/// range, so such a step consumes nothing. A non-empty match narrows the range to start at that
	/// match's end.
	/// </summary>
	private static bool MatchSequence(ContentRange range, System.Collections.Generic.IList<PatternStep> expressions)
	{
		foreach (PatternStep expression in expressions)
		{
			ContentRange contentRange = FindFirstMatch(range, expression.GetPatterns());
			if (contentRange == null)
			{
				return false;
			}
			if (!IsSamePosition(contentRange.Start, contentRange.End))
			{
				expression.GetAction()?.Invoke(contentRange);
				range = new ContentRange(contentRange.End, range.End);
			}
		}
		return true;
	}

	/// <summary>
	/// Positions are equal only when the parent and both the cjrf and cjrg values agree.
	/// </summary>
	private static bool IsSamePosition(ContentPosition a, ContentPosition b)
	{
		if (a.Parent == b.Parent && a.cjrf() == b.cjrf())
		{
			return a.cjrg() == b.cjrg();
		}
		return false;
	}

	/// <summary>
	/// Patterns are tried in list order, and the first one with any match wins even if a later
	/// pattern would match earlier in the range, so QuotedRegex takes priority over the operand or
	/// value pattern.
	/// </summary>
	private static ContentRange FindFirstMatch(ContentRange range, System.Collections.Generic.IList<Regex> list)
	{
		foreach (Regex item in list)
		{
			System.Collections.Generic.List<ContentRange> list2 = System.Linq.Enumerable.ToList(range.Find(item));
			if (list2.Count > 0)
			{
				return list2[0];
			}
		}
		return null;
	}

	/// <summary>
	/// Holds one step's alternative patterns and an optional callback, which is null for steps that
	/// only need to match.
	/// </summary>
	private sealed class PatternStep
	{
		private readonly System.Collections.Generic.IList<Regex> patterns;

		private readonly System.Action<ContentRange> action;

		public PatternStep(System.Collections.Generic.IList<Regex> patterns, System.Action<ContentRange> action)
		{
			this.patterns = patterns;
			this.action = action;
		}

		public System.Collections.Generic.IList<Regex> GetPatterns()
		{
			return patterns;
		}

		public System.Action<ContentRange> GetAction()
		{
			return action;
		}
	}
}
