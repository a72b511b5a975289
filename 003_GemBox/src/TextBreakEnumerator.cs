/*
 * Walks a span of UTF-16 text one code point at a time and reports line break opportunities. It
 * uses line-breaking classes (PageKind) and a pair table indexed by the classes on either side of
 * each candidate break. MoveNext keeps the left class in currentClass and the newly read one in
 * nextClass. GetSimpleBreak settles spaces and line-break characters; GetPairTableBreak handles
 * the rest, then applies overrides from flags that NextCharClass sets while reading. Each result
 * is a TextSegment built from the position before trailing whitespace, the break position, and
 * whether the break is mandatory.
 */
using System;
using System.Diagnostics;
using System.Globalization;

/// <summary>
/// Enumerates the line break opportunities of a text.
/// </summary>
internal ref struct TextBreakEnumerator
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlySpan<char> value;

	/// <summary>
	/// Current char offset in the <see cref="value"/>.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offset;

	/// <summary>
	/// The number of code points in the <see cref="value"/>.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int maxPosition;

	/// <summary>
	/// Current code point position.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position;

	/// <summary>
	/// Last code point position.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int lastPosition;

	/// <summary>
	/// Class on the left of the candidate break; spaces do not replace it, so the class before a
	/// run of spaces is what the pair table sees.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PageKind currentClass;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PageKind nextClass;

	/// <summary>
	/// Whether this is the first iteration.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int alphaNumericCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool followsZeroWidthJoiner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool afterHebrewLetter;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool combiningMarkAfterBreak;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool startsWithClosePunctuation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool breakBeforeNumber;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool alphaNumericBeforeOpenPunctuation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int regionalIndicatorCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool breakBeforeOpenPunctuation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextSegment current;

	public TextBreakEnumerator(ReadOnlySpan<char> value)
	{
		// Zeroes every field first, including current, which nothing below assigns.
		this = default;
		this.value = value;
		this.maxPosition = CodePoint.beng(value);

		this.offset = 0;
		this.position = 0;
		this.lastPosition = 0;
		this.currentClass = PageKind.Unknown;
		this.nextClass = PageKind.Unknown;
		this.first = true;
		this.followsZeroWidthJoiner = false;
		this.afterHebrewLetter = false;
		this.combiningMarkAfterBreak = false;
		this.startsWithClosePunctuation = false;
		this.breakBeforeNumber = false;
		this.alphaNumericCount = 0;
		this.breakBeforeOpenPunctuation = false;
		this.alphaNumericBeforeOpenPunctuation = false;
		this.regionalIndicatorCount = 0;
	}

	#region Public methods

	public readonly TextSegment GetCurrentSegment()
		=> this.current;

	/// <summary>
	/// Returns a copy, so foreach advances the copy and leaves this variable where it was.
	/// </summary>
	public TextBreakEnumerator GetEnumerator()
		=> this;

	public bool MoveNext()
	{
		// The first code point is read here while first is still true, so NextCharClass applies
		// its start-of-text rules only to it. MapFirst turns a leading line feed or next line into
		// a mandatory break and a leading space into a word joiner, while nextClass keeps the raw
		// class.
		if (this.first)
		{
			var firstClass = this.NextCharClass();
			this.first = false;
			this.currentClass = this.MapFirst(firstClass);
			this.nextClass = firstClass;
			this.followsZeroWidthJoiner = firstClass == PageKind.ZeroWidthJoiner;
			this.regionalIndicatorCount = 0;
		}

		// Each pass reads one code point and decides whether to break before it, at lastPosition;
		// position counts code points read so far.
		while (this.position < this.maxPosition)
		{
			this.lastPosition = this.position;

			var lastClass = this.nextClass;
			this.nextClass = this.NextCharClass();

			// A break is forced after a mandatory break, or after a carriage return not followed
			// by a line feed. For CR LF, GetSimpleBreak turns the left class into a mandatory
			// break at the line feed, so the forced break comes after the pair.
			if (this.currentClass == PageKind.MandatoryBreak || this.currentClass == PageKind.CarriageReturn && this.nextClass != PageKind.LineFeed)
			{
				this.currentClass = this.MapFirst(this.nextClass);
				this.SetCurrent(new TextSegment(this.FindPriorNonWhitespace(this.lastPosition), this.lastPosition, true));
				return true;
			}

			var shouldBreak = this.GetSimpleBreak() ?? this.GetPairTableBreak(lastClass);
			this.followsZeroWidthJoiner = this.nextClass == PageKind.ZeroWidthJoiner;

			if (shouldBreak)
			{
				this.SetCurrent(new TextSegment(this.FindPriorNonWhitespace(this.lastPosition), this.lastPosition, false));
				return true;
			}
		}

		// At the end of the text one last segment is emitted; setting lastPosition to maxPosition
		// makes the next call fall through and return false with a default segment.
		if (this.position >= this.maxPosition && this.lastPosition < this.maxPosition)
		{
			this.lastPosition = this.maxPosition;
			var required = false;
			if (this.currentClass == PageKind.MandatoryBreak || this.currentClass == PageKind.CarriageReturn && this.nextClass != PageKind.LineFeed)
				required = true;

			this.SetCurrent(new TextSegment(this.FindPriorNonWhitespace(this.maxPosition), this.lastPosition, required));
			return true;
		}

		this.SetCurrent(default);
		return false;
	}

	#endregion Public methods

	#region Private methods

	private void SetCurrent(TextSegment segment)
		=> this.current = segment;

	/// <summary>
	/// Resolves classes the pair table does not use. Ambiguous, surrogate and unknown become
	/// alphabetic. Complex-context code points become combining marks when their Unicode category
	/// is a mark, and alphabetic otherwise. Conditional Japanese starters become non-starters.
	/// </summary>
	private PageKind MapClass(CodePoint codePoint, PageKind cls)
	{
		switch (cls)
		{
			case PageKind.Ambiguous:
			case PageKind.Surrogate:
			case PageKind.Unknown:
				return PageKind.Alphabetic;

			case PageKind.ComplexContext:
				var category = CodePoint.bens(codePoint);
				if (category is UnicodeCategory.NonSpacingMark or UnicodeCategory.SpacingCombiningMark)
					return PageKind.CombiningMark;
				return PageKind.Alphabetic;

			case PageKind.ConditionalJapaneseStarter:
				return PageKind.NonStarter;

			default:
				return cls;
		}
	}

	private PageKind MapFirst(PageKind cls)
	{
		switch (cls)
		{
			case PageKind.LineFeed:
			case PageKind.NextLine:
				return PageKind.MandatoryBreak;
			case PageKind.Space:
				return PageKind.WordJoiner;
			default:
				return cls;
		}
	}

	private bool IsAlphaNumeric(PageKind cls)
		=> cls is PageKind.Numeric or PageKind.Alphabetic or PageKind.HebrewLetter;

	private PageKind PeekNextCharClass()
	{
		var codePoint = CodePoint.benu(this.value, this.offset);
		return this.MapClass(codePoint, CodePoint.benl(codePoint));
	}

	/// <summary>
	/// Consumes one code point, advancing offset by its char count and position by one, and updates
	/// the context flags while currentClass still holds the previous left class.
	/// </summary>
	private PageKind NextCharClass()
	{
		var codePoint = CodePoint.benu(this.value, this.offset, out int charCount);
		var cls = this.MapClass(codePoint, CodePoint.benl(codePoint));
		this.offset += charCount;
		this.position++;

		if (this.IsAlphaNumeric(this.currentClass) || this.alphaNumericCount > 0 && cls == PageKind.CombiningMark)
			this.alphaNumericCount++;

		if (cls == PageKind.CombiningMark)
		{
			switch (this.currentClass)
			{
				case PageKind.Exclamation:
				case PageKind.ZeroWidthSpace:
				case PageKind.ContingentBreak:
				case PageKind.MandatoryBreak:
				case PageKind.CarriageReturn:
				case PageKind.LineFeed:
				case PageKind.NextLine:
				case PageKind.Space:
					this.combiningMarkAfterBreak = true;
					break;
			}
		}

		if (this.first && cls == PageKind.CombiningMark)
			this.breakBeforeOpenPunctuation = true;

		if (cls == PageKind.CombiningMark)
		{
			switch (this.currentClass)
			{
				case PageKind.Exclamation:
				case PageKind.ZeroWidthSpace:
				case PageKind.ZeroWidthJoiner:
				case PageKind.ContingentBreak:
				case PageKind.MandatoryBreak:
				case PageKind.CarriageReturn:
				case PageKind.LineFeed:
				case PageKind.NextLine:
				case PageKind.Space:
					this.breakBeforeOpenPunctuation = true;
					break;
			}
		}

		if (this.first && (cls == PageKind.PostfixNumeric || cls == PageKind.PrefixNumeric || cls == PageKind.Space))
			this.breakBeforeOpenPunctuation = true;

		if (this.currentClass == PageKind.Alphabetic && (cls == PageKind.PostfixNumeric || cls == PageKind.PrefixNumeric || cls == PageKind.Space))
			this.breakBeforeOpenPunctuation = true;

		if (this.breakBeforeOpenPunctuation && this.currentClass != PageKind.PostfixNumeric && this.currentClass != PageKind.PrefixNumeric && cls == PageKind.OP && codePoint.bemj() == '(')
			this.breakBeforeOpenPunctuation = false;

		if (this.first && (cls == PageKind.ClosePunctuation || cls == PageKind.ClosingParenthesis))
			this.startsWithClosePunctuation = true;

		if (this.first && (cls == PageKind.ClosePunctuation || cls == PageKind.InfixSeparator || cls == PageKind.Symbol))
			this.breakBeforeNumber = true;

		if (cls is PageKind.Alphabetic or PageKind.WordJoiner or PageKind.Space)
		{
			var peeked = this.PeekNextCharClass();
			if (peeked is PageKind.ClosePunctuation or PageKind.Symbol or PageKind.InfixSeparator)
				this.breakBeforeNumber = true;
		}

		// Recomputed on every read: true only for open punctuation other than '(', '[' or '{' that
		// follows an open alphanumeric run.
		this.alphaNumericBeforeOpenPunctuation =
			this.alphaNumericCount > 0 && cls == PageKind.OP &&
			codePoint.bemj() != '(' && codePoint.bemj() != '[' && codePoint.bemj() != '{';

		return cls;
	}

	/// <summary>
	/// Spaces never break before themselves and leave currentClass unchanged, so the pair table
	/// later sees the class before them, and lastClass shows that spaces came between. Line-break
	/// characters set currentClass so that MoveNext forces the break on the next pass.
	/// </summary>
	private bool? GetSimpleBreak()
	{
		switch (this.nextClass)
		{
			case PageKind.Space:
				return false;
			case PageKind.MandatoryBreak:
			case PageKind.LineFeed:
			case PageKind.NextLine:
				this.currentClass = PageKind.MandatoryBreak;
				return false;
			case PageKind.CarriageReturn:
				this.currentClass = PageKind.CarriageReturn;
				return false;
			default:
				return null;
		}
	}

	/// <summary>
	/// Row is currentClass, column is nextClass. 0 breaks. 1 breaks when a pending flag applies,
	/// clearing that flag, or else only after spaces. 2 breaks only after spaces and otherwise
	/// returns at once. 3 returns at once unless after spaces, then goes on without a break. Both
	/// early returns leave currentClass unchanged.
	/// </summary>
	private bool GetPairTableBreak(PageKind lastClass)
	{
		var shouldBreak = false;
		switch (BreakPropertyTable.boti()[(int)this.currentClass][(int)this.nextClass])
		{
			case 0:
				shouldBreak = true;
				break;
			case 1:
				if (this.breakBeforeOpenPunctuation && this.nextClass == PageKind.OP)
				{
					shouldBreak = true;
					this.breakBeforeOpenPunctuation = false;
				}
				else if (this.alphaNumericBeforeOpenPunctuation)
				{
					shouldBreak = true;
					this.alphaNumericBeforeOpenPunctuation = false;
					this.alphaNumericCount = 0;
				}
				else if (this.breakBeforeNumber && (this.nextClass == PageKind.PrefixNumeric || this.nextClass == PageKind.Numeric))
				{
					shouldBreak = true;
					this.breakBeforeNumber = false;
				}
				else if (this.startsWithClosePunctuation && (this.nextClass == PageKind.PostfixNumeric || this.nextClass == PageKind.PrefixNumeric))
				{
					shouldBreak = true;
					this.startsWithClosePunctuation = false;
				}
				else
				{
					shouldBreak = lastClass == PageKind.Space;
				}
				break;
			case 2:
				shouldBreak = lastClass == PageKind.Space;
				if (!shouldBreak)
					return false;
				break;
			case 3:
				if (lastClass != PageKind.Space)
					return false;
				break;
		}

		// An inseparable next class keeps a break only after exclamation, zero width space,
		// contingent break, mandatory break, line feed, next line or space. It also keeps one
		// after a combining mark that itself followed such a class, which clears
		// combiningMarkAfterBreak.
		if (this.nextClass == PageKind.Inseparable)
		{
			switch (lastClass)
			{
				case PageKind.Exclamation:
				case PageKind.ZeroWidthSpace:
				case PageKind.ContingentBreak:
				case PageKind.MandatoryBreak:
				case PageKind.LineFeed:
				case PageKind.NextLine:
				case PageKind.Space:
					break;
				case PageKind.CombiningMark:
					if (this.combiningMarkAfterBreak)
						this.combiningMarkAfterBreak = false;
					else
						shouldBreak = false;
					break;
				default:
					shouldBreak = false;
					break;
			}
		}

		if (this.followsZeroWidthJoiner)
			shouldBreak = false;

		// After a Hebrew letter, a following hyphen or break-after character gets no break after
		// it; the flag lasts for one pair only.
		if (this.afterHebrewLetter && (this.currentClass == PageKind.Hyphen || this.currentClass == PageKind.BreakAfter))
		{
			shouldBreak = false;
			this.afterHebrewLetter = false;
		}
		else
		{
			this.afterHebrewLetter = this.currentClass == PageKind.HebrewLetter;
		}

		// Regional indicators break in pairs: the count rises for each indicator on the left, and
		// the second followed by another indicator forces a break, e.g. between the second and
		// third in a run of four.
		if (this.currentClass == PageKind.RegionalIndicator)
		{
			this.regionalIndicatorCount++;
			if (this.regionalIndicatorCount == 2 && this.nextClass == PageKind.RegionalIndicator)
			{
				shouldBreak = true;
				this.regionalIndicatorCount = 0;
			}
		}
		else
		{
			this.regionalIndicatorCount = 0;
		}

		// Suppresses the break before an emoji modifier when the value read at lastPosition - 1
		// lies in 0x1F000–0x1F02F.
		if (this.nextClass == PageKind.EmojiModifier && this.lastPosition > 0)
		{
			var previous = CodePoint.benu(this.value, this.lastPosition - 1, out int _);
			if (UnicodeHelper.IsInRange((uint)previous.bemj(), 0x1F000u, 0x1F02Fu))
				shouldBreak = false;
		}

		this.currentClass = this.nextClass;
		return shouldBreak;
	}

	/// <summary>
	/// Walks back from a code point position past one trailing mandatory break, carriage return or
	/// line feed, then past any spaces; e.g. classes [AL, AL, Space, Space, LF] with from 5 give 2.
	/// </summary>
	private int FindPriorNonWhitespace(int from)
	{
		var index = this.ToCharIndex(from);
		if (from > 0)
		{
			var cls = CodePoint.benl(CodePoint.benu(this.value, index - 1, out int count));
			if (cls == PageKind.MandatoryBreak || cls == PageKind.CarriageReturn || cls == PageKind.LineFeed)
			{
				from--;
				index -= count;
			}
		}

		while (from > 0)
		{
			var cls = CodePoint.benl(CodePoint.benu(this.value, index - 1, out int count));
			if (cls != PageKind.Space)
				break;

			from--;
			index -= count;
		}

		return from;
	}

	/// <summary>
	/// Returns the char offset in the <see cref="value"/> of the given code point position.
	/// </summary>
	private int ToCharIndex(int position)
	{
		// Scans from the start on every call, so cost grows with position; it stops at the end of
		// the span even if position is larger.
		var index = 0;
		for (var i = 0; i < position && index < this.value.Length; i++)
		{
			CodePoint.benu(this.value, index, out int count);
			index += count;
		}

		return index;
	}

	#endregion Private methods
}
