/*
 * Walks a span of UTF-16 text one code point at a time and reports each line break opportunity
 * under the Unicode line breaking rules. Each opportunity is a LineBreak holding the line end
 * without trailing spaces, the break position and whether the break is mandatory. MoveNext drives
 * the scan. NextCharClass reads a code point, resolves its class and updates the flags for special
 * rules. GetSimpleBreak then handles spaces and hard breaks, and GetPairTableBreak consults the
 * pair table and applies the flag-driven exceptions. ProcessorExtensions, also here, attaches new
 * ProcessorFactory2 instances to an element.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Enumerator that finds line break opportunities according to the Unicode line breaking algorithm.
/// See https://www.unicode.org/reports/tr14/
/// </summary>
internal ref struct LineBreakEnumerator
{
	/// <summary>
	/// These are the break actions stored in LineBreakPairTable, indexed by current and next class;
	/// GetPairTableBreak interprets them.
	/// </summary>
	private const int DirectBreak = 0;
	private const int IndirectBreak = 1;
	private const int CombiningIndirectBreak = 2;
	private const int CombiningProhibitedBreak = 3;
	private const int ProhibitedBreak = 4;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlySpan<char> text;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int charPosition;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int textLength; // End index.
	/// <summary>
	/// Counts the code points read so far, while textLength is also a code point count; it never
	/// counts chars.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position; // Current index.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int lastPosition; // Start index.
	/// <summary>
	/// Holds the class on the left of the pending pair. Spaces don't replace it, so the rules see
	/// across them, and a combining mark that attaches leaves it unchanged.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LineBreakCode currentClass;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LineBreakCode nextClass;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool first;
	/// <summary>
	/// Measures the current run of NU, AL or HL code points plus the marks after them; lb30 needs
	/// it to be positive.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int alphaNumericCount;
	/// <summary>
	/// Set when the last class read was ZWJ, which forbids a break right after it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool lb8a;
	/// <summary>
	/// Set after an HL, so that a following HY or BA suppresses the break after it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool lb21a;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool lb22ex;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool lb24ex;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool lb25ex;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool lb30;
	/// <summary>
	/// Counts consecutive regional indicators seen as the current class, so that they pair up.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int lb30a;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool lb31;
	
	public LineBreakEnumerator(ReadOnlySpan<char> text)
	{
		// Zeroing the whole struct first also assigns Current, which the assignments below don't
		// touch.
		this = default(LineBreakEnumerator);
		
		this.text = text;
		textLength = CodePointSource.GetLength(text);
		
		charPosition = 0;
		position = 0;
		lastPosition = 0;
		
		currentClass = LineBreakCode.XX;
		nextClass = LineBreakCode.XX;
		first = true;
		lb8a = false;
		lb21a = false;
		lb22ex = false;
		lb24ex = false;
		lb25ex = false;
		alphaNumericCount = 0;
		lb31 = false;
		lb30 = false;
		lb30a = 0;
	}
	
	public LineBreak Current { get; private set; }
	
	/// <summary>
	/// Returns the struct by value, so foreach iterates a copy and this instance's state stays as
	/// it was.
	/// </summary>
	public LineBreakEnumerator GetEnumerator() => this;
	
	public bool MoveNext()
	{
		// The first call consumes the first code point before the loop, so that each pass of the
		// loop decides the break between two adjacent code points.
		if (first)
		{
			var firstCharType = NextCharClass();
			first = false;
			currentClass = MapFirst(firstCharType);
			nextClass = firstCharType;
			lb8a = nextClass == LineBreakCode.ZWJ;
			lb30a = 0;
		}
		
		while (position < textLength)
		{
			// A break found in this pass falls before the code point that NextCharClass reads
			// next, at code point index lastPosition.
			lastPosition = position;
			
			LineBreakCode lastClass = nextClass;
			nextClass = NextCharClass();
			
			// Explicit newline.
			if ((currentClass == LineBreakCode.BK) || ((currentClass == LineBreakCode.CR) && (nextClass != LineBreakCode.LF)))
			{
				// For "a\nb", the LF sets currentClass to BK, so reading b returns a mandatory
				// break at 2 whose line end is 1 once the LF is dropped. A CR followed by LF
				// waits, so the pair breaks after the LF.
				currentClass = MapFirst(nextClass);
				Current = new LineBreak(FindPriorNonWhitespace(lastPosition), lastPosition, true);
				return true;
			}
			
			// GetSimpleBreak settles spaces and hard breaks without the pair table. Because spaces
			// leave currentClass alone, the class before a run of spaces meets the class after it.
			bool ShouldBreak = GetSimpleBreak() ?? GetPairTableBreak(lastClass);
			
			// This is recorded after the decision, so it applies to the next pair.
			lb8a = nextClass == LineBreakCode.ZWJ;
			
			if (ShouldBreak)
			{
				Current = new LineBreak(FindPriorNonWhitespace(lastPosition), lastPosition, false);
				return true;
			}
		}
		
		// The end of the text is reported once as a final break; lastPosition is then set to
		// textLength, so the next call returns false.
		if ((position >= textLength) && (lastPosition < textLength))
		{
			// Handle last segment.
			lastPosition = textLength;
			bool IsMandatory = false;
			// The end break is mandatory only when the text ends in a hard break such as "a\n" or
			// "a\r".
			switch (currentClass)
			{
				case LineBreakCode.BK:
				case LineBreakCode.CR when nextClass != LineBreakCode.LF:
					IsMandatory = true;
					break;
			}
			
			Current = new LineBreak(FindPriorNonWhitespace(textLength), lastPosition, IsMandatory);
			return true;
		}
		
		Current = default(LineBreak);
		return false;
	}
	
	#region Private methods
	
	/// <summary>
	/// Resolves classes that the pair table doesn't cover (LB1). SA splits on the general category,
	/// so marks become CM.
	/// </summary>
	private LineBreakCode MapClass(CodePointSource c, LineBreakCode value)
	{
		switch (value)
		{
			case LineBreakCode.AI:
			case LineBreakCode.SG:
			case LineBreakCode.XX:
				return LineBreakCode.AL;
			case LineBreakCode.SA:
				switch (CodePointSource.GetUnicodeCategory(c))
				{
					case System.Globalization.UnicodeCategory.NonSpacingMark:
					case System.Globalization.UnicodeCategory.SpacingCombiningMark:
						return LineBreakCode.CM;
					default:
						return LineBreakCode.AL;
				}
			case LineBreakCode.CJ:
				return LineBreakCode.NS;
			default:
				return value;
		}
	}
	
	/// <summary>
	/// LB4 and LB5
	/// </summary>
	private LineBreakCode MapFirst(LineBreakCode value)
	{
		switch (value)
		{
			case LineBreakCode.LF:
			case LineBreakCode.NL:
				return LineBreakCode.BK;
			case LineBreakCode.SP:
				return LineBreakCode.WJ;
			default:
				return value;
		}
	}
	
	private bool IsAlphaNumeric(LineBreakCode value)
	{
		switch (value)
		{
			case LineBreakCode.NU:
			case LineBreakCode.AL:
			case LineBreakCode.HL:
				return true;
			default:
				return false;
		}
	}
	
	private LineBreakCode PeekNextCharClass()
	{
		// Looks at the code point after the one just read without advancing charPosition or
		// position.
		var c = CodePointSource.ReadAt(text, charPosition);
		return MapClass(c, CodePointSource.GetLineBreakClass(c));
	}
	
	// Load next character and character class.
	private LineBreakCode NextCharClass()
	{
		var c = CodePointSource.ReadAt(text, charPosition, out int CharLength);
		LineBreakCode value = MapClass(c, CodePointSource.GetLineBreakClass(c));
		
		charPosition += CharLength;
		position += 1;
		
		// This tests currentClass, the class before this code point, so the count keeps growing
		// while alphanumerics continue or marks follow them.
		if (IsAlphaNumeric(currentClass) || (alphaNumericCount > 0 && value == LineBreakCode.CM))
			alphaNumericCount += 1;
		
		// A mark after one of these classes can't attach, so lb22ex lets a later IN keep its
		// break.
		if (value == LineBreakCode.CM)
		{
			switch (currentClass)
			{
				case LineBreakCode.EX:
				case LineBreakCode.ZW:
				case LineBreakCode.CB:
				case LineBreakCode.BK:
				case LineBreakCode.CR:
				case LineBreakCode.LF:
				case LineBreakCode.NL:
				case LineBreakCode.SP:
					lb22ex = true;
					break;
			}
		}
		
		// lb31 is armed by a leading mark, PO, PR or space, by a mark after a break-like class, or
		// by PO, PR or space after AL. GetPairTableBreak then forces the next indirect break
		// before OP.
		if (first && value == LineBreakCode.CM)
			lb31 = true;
		
		if (value == LineBreakCode.CM)
		{
			switch (currentClass)
			{
				case LineBreakCode.EX:
				case LineBreakCode.ZW:
				case LineBreakCode.ZWJ:
				case LineBreakCode.CB:
				case LineBreakCode.BK:
				case LineBreakCode.CR:
				case LineBreakCode.LF:
				case LineBreakCode.NL:
				case LineBreakCode.SP:
					lb31 = true;
					break;
			}
		}
		
		if (first && (value == LineBreakCode.PO || value == LineBreakCode.PR || value == LineBreakCode.SP))
			lb31 = true;
		
		if (currentClass == LineBreakCode.AL && (value == LineBreakCode.PO || value == LineBreakCode.PR || value == LineBreakCode.SP))
			lb31 = true;
		
		// A '(' that doesn't follow PO or PR disarms lb31.
		if (lb31 && currentClass != LineBreakCode.PO && currentClass != LineBreakCode.PR && value == LineBreakCode.OP && c.GetValue() == '(')
			lb31 = false;
		
		// https://www.unicode.org/reports/tr14/#LB24
		if (first && (value == LineBreakCode.CL || value == LineBreakCode.CP))
			lb24ex = true;
		
		// https://www.unicode.org/reports/tr14/#LB25
		if (first && (value == LineBreakCode.CL || value == LineBreakCode.IS || value == LineBreakCode.SY))
			lb25ex = true;
		
		// One code point of lookahead: when this is AL, WJ or SP and the next is CL, SY or IS,
		// lb25ex is armed.
		switch (value)
		{
			case LineBreakCode.AL:
			case LineBreakCode.WJ:
			case LineBreakCode.SP:
				LineBreakCode nextNext = PeekNextCharClass();
				if (nextNext == LineBreakCode.CL || nextNext == LineBreakCode.SY || nextNext == LineBreakCode.IS)
					lb25ex = true;
				break;
		}
		
		// Set only for an OP other than '(', '[' or '{' inside an alphanumeric run; it forces the
		// indirect break before that OP.
		lb30 =
			alphaNumericCount > 0
			&& value == LineBreakCode.OP
			&& c.GetValue() != '('
			&& c.GetValue() != '['
			&& c.GetValue() != '{';
		return value;
	}
	
	/// <summary>
	/// Spaces never break before themselves. BK, LF and NL set currentClass to BK and CR sets it to
	/// CR, so MoveNext issues the mandatory break on the next pass; null defers to the pair table.
	/// </summary>
	private bool? GetSimpleBreak()
	{
		switch (nextClass)
		{
			case LineBreakCode.SP:
				return false;
			case LineBreakCode.BK:
			case LineBreakCode.LF:
			case LineBreakCode.NL:
				currentClass = LineBreakCode.BK;
				return false;
			case LineBreakCode.CR:
				currentClass = LineBreakCode.CR;
				return false;
			default:
				return null;
		}
	}
	
	private bool GetPairTableBreak(LineBreakCode lastClass)
	{
		var ShouldBreak = false;
		
		// Rows are indexed by currentClass and columns by nextClass.
		switch (LineBreakPairTable.GetTable()[(int)currentClass][(int)nextClass])
		{
			case DirectBreak:
				ShouldBreak = true;
				break;
			// An indirect break normally happens only across spaces, when lastClass is SP. The
			// flags below force it in their special cases and are cleared once used.
			case IndirectBreak:
				if (lb31 && nextClass == LineBreakCode.OP)
				{
					ShouldBreak = true;
					lb31 = false;
					break;
				}
				if (lb30)
				{
					ShouldBreak = true;
					lb30 = false;
					alphaNumericCount = 0;
					break;
				}
				// https://www.unicode.org/reports/tr14/#LB25
				if (lb25ex && (nextClass == LineBreakCode.PR || nextClass == LineBreakCode.NU))
				{
					ShouldBreak = true;
					lb25ex = false;
					break;
				}
				// https://www.unicode.org/reports/tr14/#LB24
				if (lb24ex && (nextClass == LineBreakCode.PO || nextClass == LineBreakCode.PR))
				{
					ShouldBreak = true;
					lb24ex = false;
					break;
				}
				ShouldBreak = lastClass == LineBreakCode.SP;
				break;
			case CombiningIndirectBreak:
				ShouldBreak = lastClass == LineBreakCode.SP;
				// Returning early skips the rest, including the update of currentClass, so a
				// combining mark keeps the class of the code point before it.
				if (ShouldBreak == false)
					return false;
				break;
			case CombiningProhibitedBreak:
				// This returns early in the same way; only after a space does the mark fall
				// through and become the current class.
				if (lastClass != LineBreakCode.SP)
					return false;
				break;
			case ProhibitedBreak:
			default:
				break;
		}
		
		// Before IN, a break survives only after EX, ZW, CB, BK, LF, NL, SP, or a mark flagged by
		// lb22ex.
		if (nextClass == LineBreakCode.IN)
		{
			switch (lastClass)
			{
				case LineBreakCode.EX:
				case LineBreakCode.ZW:
				case LineBreakCode.CB:
				case LineBreakCode.BK:
				case LineBreakCode.LF:
				case LineBreakCode.NL:
				case LineBreakCode.SP:
					break;
				case LineBreakCode.CM:
					if (lb22ex)
					{
						lb22ex = false;
						break;
					}
					ShouldBreak = false;
					break;
				default:
					ShouldBreak = false;
					break;
			}
		}
		
		// LB8a
		if (lb8a)
			ShouldBreak = false;
		
		// LB21a
		if (lb21a && (currentClass == LineBreakCode.HY || currentClass == LineBreakCode.BA))
		{
			ShouldBreak = false;
			lb21a = false;
		}
		else
		{
			// Armed for the next pair when the current class is HL.
			lb21a = currentClass == LineBreakCode.HL;
		}
		
		// LB30a
		// https://www.unicode.org/reports/tr14/#LB30a
		if (currentClass == LineBreakCode.RI)
		{
			// For RI RI RI, the first pair sees a count of 1 and the second a count of 2 with RI
			// next, so a break falls before the third RI and the counting restarts.
			lb30a += 1;
			if (lb30a == 2 && nextClass == LineBreakCode.RI)
			{
				ShouldBreak = true;
				lb30a = 0;
			}
		}
		else
		{
			lb30a = 0;
		}
		
		// LB30b
		// https://www.unicode.org/reports/tr14/#LB30b
		if (nextClass == LineBreakCode.EM && lastPosition > 0)
		{
			// Reads the character at index lastPosition - 1; one in U+1F000..U+1F02F removes the
			// break before the EM.
			var c = CodePointSource.ReadAt(text, lastPosition - 1, out int count);
			if (UnicodeHelper.InRange((uint)c.GetValue(), 0x1F000, 0x1F02F))
				ShouldBreak = false;
		}
		
		// The next pair is judged against this code point's class.
		currentClass = nextClass;
		return ShouldBreak;
	}
	
	/// <summary>
	/// Returns, in code points, where the line before a break at beforeOffset ends once one hard
	/// break character and any trailing spaces are dropped.
	/// </summary>
	private int FindPriorNonWhitespace(int beforeOffset)
	{
		// beforeOffset counts code points; charIndex is the matching char offset in text.
		int charIndex = 0;
		// Converts the code point offset to a char index by walking the text from the start.
		for (int i = 0; i < beforeOffset && charIndex < text.Length; i++)
		{
			CodePointSource.ReadAt(text, charIndex, out int length);
			charIndex += length;
		}
		
		// A preceding hard line break is not part of the line.
		if (beforeOffset > 0)
		{
			var c = CodePointSource.ReadAt(text, charIndex - 1, out int charLength);
			var beforeClass = CodePointSource.GetLineBreakClass(c);
			if (beforeClass == LineBreakCode.BK || beforeClass == LineBreakCode.CR || beforeClass == LineBreakCode.LF)
			{
				beforeOffset--;
				charIndex -= charLength;
			}
		}
		
		// Skip trailing spaces.
		while (beforeOffset > 0)
		{
			// For "ab c" with a break at 3, this steps back over the space and returns 2.
			var c = CodePointSource.ReadAt(text, charIndex - 1, out int charLength);
			if (CodePointSource.GetLineBreakClass(c) != LineBreakCode.SP)
				break;
			beforeOffset--;
			charIndex -= charLength;
		}
		return beforeOffset;
	}
	
	#endregion
}

static partial class ProcessorExtensions
{
	/// <summary>
	/// Each overload wraps a new ProcessorFactory2 and returns whatever With gives back.
	/// </summary>
	public static Element3 AddProcessor(this Element3 element)
	{
		return element.With(new ProcessorFactory2());
	}
	
	public static Element3 AddProcessor(this Element3 element, int value)
	{
		return element.With(new ProcessorFactory2(value));
	}
	
	public static Element3 AddProcessor(this Element3 element, int value, Placement placement)
	{
		// This overload goes through WithOption so that the given placement is passed along.
		return element.WithOption(new ProcessorFactory2(value), placement);
	}
}
