/// <summary>
/// Walks a char span and yields segments that end at line-break opportunities, using Unicode
/// line-break classes. Each segment is flagged as required after BK, or after CR not followed by
/// LF. MoveNext pulls one code point per loop through NextCharClass, which advances position and
/// index and arms or clears flags from the class just read against currentClass. MoveNext then asks
/// GetSimpleBreak and, if that has no answer, GetPairBreak, which consults the BreakRules table and
/// consumes those flags. currentClass, nextClass and the flags are shared state, so the calls must
/// stay in this order. Each segment's first value comes from FindPriorBreakPosition, which backs
/// off trailing spaces and a line end.
/// </summary>
internal ref struct GraphemeEnumerator {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.ReadOnlySpan<char> text;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int position;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int length;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int index;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int lastIndex;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private LineBreakClass currentClass;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private LineBreakClass nextClass;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool first;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int alphaNumericCount;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool afterZeroWidthJoiner;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool afterHebrewLetter;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool combiningAfterBreak;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool breakBeforePostfix;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool breakBeforeNumber;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool openingAfterAlphaNumeric;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int regionalIndicatorCount;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool breakBeforeOpening;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private TextSegment current;
	public GraphemeEnumerator(System.ReadOnlySpan<char> source) {
		// Zeroes every field first, since a struct constructor must assign all of them. Both
		// classes start as XX until the first MoveNext.
		this = default;
		// Store arguments
		this.text = source;
		this.length = GlyphId.botr(source);
		// Initialize remaining fields
		this.position = 0;
		this.index = 0;
		this.lastIndex = 0;
		this.currentClass = LineBreakClass.XX;
		this.nextClass = LineBreakClass.XX;
		this.first = true;
		this.afterZeroWidthJoiner = false;
		this.afterHebrewLetter = false;
		this.combiningAfterBreak = false;
		this.breakBeforePostfix = false;
		this.breakBeforeNumber = false;
		this.alphaNumericCount = 0;
		this.breakBeforeOpening = false;
		this.openingAfterAlphaNumeric = false;
		this.regionalIndicatorCount = 0;
	}
	public readonly TextSegment GetCurrent() {
		return current;
	}
	private void SetCurrent(TextSegment segment) {
		current = segment;
	}
	public GraphemeEnumerator GetEnumerator() {
		// Returns a copy of this struct, so a foreach advances the copy and leaves the original at
		// its start.
		return this;
	}
	public bool MoveNext() {
		if (first) {
			// On the first call, MapFirst turns a leading LF or NL into BK and a leading SP into
			// WJ. A leading line feed therefore ends a segment, and a leading space never offers a
			// break after itself.
			LineBreakClass firstClass = NextCharClass();
			first = false;
			currentClass = MapFirst(firstClass);
			nextClass = firstClass;
			afterZeroWidthJoiner = firstClass == LineBreakClass.ZWJ;
			regionalIndicatorCount = 0;
		}
		LineBreakClass lastClass;
		while (index < length) {
			lastIndex = index;
			LineBreakClass previousClass = nextClass;
			nextClass = NextCharClass();
			lastClass = currentClass;
			// A BK, or a CR whose next class is not LF, forces a required break. CR followed by LF
			// waits one more step so the pair stays together.
			if (lastClass == LineBreakClass.BK || (lastClass == LineBreakClass.CR && nextClass != LineBreakClass.LF)) {
				currentClass = MapFirst(nextClass);
				SetCurrent(new TextSegment(FindPriorBreakPosition(lastIndex), lastIndex, true));
				return true;
			}
			System.Nullable<bool> simpleBreak = GetSimpleBreak();
			// GetSimpleBreak answers only for spaces and line-end classes and returns null
			// otherwise, leaving the decision to the pair table.
			bool shouldBreak = simpleBreak ?? GetPairBreak(previousClass);
			// Records whether the class just read is ZWJ. On the next iteration, GetPairBreak
			// suppresses the break after it.
			afterZeroWidthJoiner = nextClass == LineBreakClass.ZWJ;
			if (shouldBreak) {
				SetCurrent(new TextSegment(FindPriorBreakPosition(lastIndex), lastIndex, false));
				return true;
			}
		}
		// After the loop, emits one final segment ending at length. Setting lastIndex to length
		// makes the following call return false.
		if (index >= length && lastIndex < length) {
			lastIndex = length;
			bool required = false;
			lastClass = currentClass;
			if (lastClass == LineBreakClass.BK || (lastClass == LineBreakClass.CR && nextClass != LineBreakClass.LF)) {
				required = true;
			}
			SetCurrent(new TextSegment(FindPriorBreakPosition(length), lastIndex, required));
			return true;
		}
		SetCurrent(default);
		return false;
	}
	/// <summary>
	/// Resolves classes the pair table does not handle directly. AI, SG and XX become AL, SA
	/// becomes CM for marks and AL otherwise, and CJ becomes NS.
	/// </summary>
	private LineBreakClass MapClass(GlyphId glyph, LineBreakClass cls) {
		switch (cls) {
		case LineBreakClass.AI:
		case LineBreakClass.SG:
		case LineBreakClass.XX: {
			return LineBreakClass.AL;
		}
		case LineBreakClass.SA: {
			System.Globalization.UnicodeCategory category = GlyphId.boud(glyph);
			switch (category) {
			case System.Globalization.UnicodeCategory.NonSpacingMark:
			case System.Globalization.UnicodeCategory.SpacingCombiningMark: {
				return LineBreakClass.CM;
			}
			default: {
				return LineBreakClass.AL;
			}
			}
		}
		case LineBreakClass.CJ: {
			return LineBreakClass.NS;
		}
		default: {
			return cls;
		}
		}
	}
	private LineBreakClass MapFirst(LineBreakClass cls) {
		switch (cls) {
		case LineBreakClass.LF:
		case LineBreakClass.NL: {
			return LineBreakClass.BK;
		}
		case LineBreakClass.SP: {
			return LineBreakClass.WJ;
		}
		default: {
			return cls;
		}
		}
	}
	private bool IsAlphaNumeric(LineBreakClass cls) {
		return cls == LineBreakClass.NU || cls == LineBreakClass.AL || cls == LineBreakClass.HL;
	}
	private LineBreakClass PeekClass() {
		// Reads the class of the code point at position without advancing, for one-step
		// look-ahead.
		GlyphId glyph = GlyphId.bouf(text, position);
		return MapClass(glyph, GlyphId.botw(glyph));
	}
	private LineBreakClass NextCharClass() {
		GlyphId glyph = GlyphId.bouf(text, position, out int charCount);
		LineBreakClass cls = MapClass(glyph, GlyphId.botw(glyph));
		position += charCount;
		index++;
		// Counts the run that follows NU, AL or HL, including combining marks that extend a run
		// already started.
		if (IsAlphaNumeric(currentClass) || (alphaNumericCount > 0 && cls == LineBreakClass.CM)) {
			alphaNumericCount++;
		}
		// A combining mark after a break, space or line-end class arms combiningAfterBreak, which
		// the IN rule in GetPairBreak consumes.
		if (cls == LineBreakClass.CM && (currentClass == LineBreakClass.EX || currentClass == LineBreakClass.ZW || currentClass == LineBreakClass.CB || currentClass == LineBreakClass.BK || currentClass == LineBreakClass.CR || currentClass == LineBreakClass.LF || currentClass == LineBreakClass.NL || currentClass == LineBreakClass.SP)) {
			combiningAfterBreak = true;
		}
		if (first && cls == LineBreakClass.CM) {
			breakBeforeOpening = true;
		}
		if (cls == LineBreakClass.CM && (currentClass == LineBreakClass.EX || currentClass == LineBreakClass.ZW || currentClass == LineBreakClass.ZWJ || currentClass == LineBreakClass.CB || currentClass == LineBreakClass.BK || currentClass == LineBreakClass.CR || currentClass == LineBreakClass.LF || currentClass == LineBreakClass.NL || currentClass == LineBreakClass.SP)) {
			breakBeforeOpening = true;
		}
		if (first && (cls == LineBreakClass.PO || cls == LineBreakClass.PR || cls == LineBreakClass.SP)) {
			breakBeforeOpening = true;
		}
		if (currentClass == LineBreakClass.AL && (cls == LineBreakClass.PO || cls == LineBreakClass.PR || cls == LineBreakClass.SP)) {
			breakBeforeOpening = true;
		}
		if (breakBeforeOpening && currentClass != LineBreakClass.PO && currentClass != LineBreakClass.PR && cls == LineBreakClass.OP && glyph.bosu() == 40) {
			breakBeforeOpening = false;
		}
		// These first-character flags are checked only on the first read, when first is still
		// true.
		if (first && (cls == LineBreakClass.CL || cls == LineBreakClass.CP)) {
			breakBeforePostfix = true;
		}
		if (first) {
			switch (cls) {
			case LineBreakClass.CL:
			case LineBreakClass.IS:
			case LineBreakClass.SY: {
				breakBeforeNumber = true;
				break;
			}
			}
		}
		// AL, WJ or SP followed by CL, SY or IS arms breakBeforeNumber, which GetPairBreak
		// consumes before a PR or NU.
		if (cls == LineBreakClass.AL || cls == LineBreakClass.WJ || cls == LineBreakClass.SP) {
			LineBreakClass following = PeekClass();
			if (following == LineBreakClass.CL || following == LineBreakClass.SY || following == LineBreakClass.IS) {
				breakBeforeNumber = true;
			}
		}
		bool opening = alphaNumericCount > 0 && cls == LineBreakClass.OP && glyph.bosu() != 40 && glyph.bosu() != 91 && (glyph.bosu() != 123);
		// This is recomputed on every read, so it holds only for the OP just read.
		openingAfterAlphaNumeric = opening;
		return cls;
	}
	/// <summary>
	/// Spaces and line ends never break before themselves. For line ends it sets currentClass to BK
	/// or CR, so the next MoveNext iteration reports a required break.
	/// </summary>
	private System.Nullable<bool> GetSimpleBreak() {
		switch (nextClass) {
		case LineBreakClass.SP: {
			return false;
		}
		case LineBreakClass.BK:
		case LineBreakClass.LF:
		case LineBreakClass.NL: {
			currentClass = LineBreakClass.BK;
			return false;
		}
		case LineBreakClass.CR: {
			currentClass = LineBreakClass.CR;
			return false;
		}
		default: {
			return default;
		}
		}
	}
	/// <summary>
	/// Table value 0 always breaks. Value 1 breaks when one of the armed flags applies, consuming
	/// it, or else only after a space. Values 2 and 3 break only after a space. Otherwise they
	/// return false at once, skipping the later adjustments and the update of currentClass. The
	/// parameter is the class of the preceding code point.
	/// </summary>
	private bool GetPairBreak(LineBreakClass lastClass) {
		bool shouldBreak = false;
		switch (BreakRules.abkd()[(int)currentClass][(int)nextClass]) {
		case 0: {
			shouldBreak = true;
			break;
		}
		case 1: {
			if (breakBeforeOpening && nextClass == LineBreakClass.OP) {
				shouldBreak = true;
				breakBeforeOpening = false;
			} else if (openingAfterAlphaNumeric) {
				shouldBreak = true;
				openingAfterAlphaNumeric = false;
				alphaNumericCount = 0;
			} else if (breakBeforeNumber && (nextClass == LineBreakClass.PR || nextClass == LineBreakClass.NU)) {
				shouldBreak = true;
				breakBeforeNumber = false;
			} else if (breakBeforePostfix && (nextClass == LineBreakClass.PO || nextClass == LineBreakClass.PR)) {
				shouldBreak = true;
				breakBeforePostfix = false;
			} else {
				shouldBreak = lastClass == LineBreakClass.SP;
			}
			break;
		}
		case 2: {
			shouldBreak = lastClass == LineBreakClass.SP;
			if (!shouldBreak) {
				return false;
			}
			break;
		}
		case 3: {
			if (lastClass != LineBreakClass.SP) {
				return false;
			}
			break;
		}
		}
		// There is no break before IN unless the preceding class is a break, space or line-end
		// class. After CM it breaks once per combiningAfterBreak, then clears that flag.
		if (nextClass == LineBreakClass.IN) {
			switch (lastClass) {
			case LineBreakClass.EX:
			case LineBreakClass.ZW:
			case LineBreakClass.CB:
			case LineBreakClass.BK:
			case LineBreakClass.LF:
			case LineBreakClass.NL:
			case LineBreakClass.SP: {
				break;
			}
			case LineBreakClass.CM: {
				if (combiningAfterBreak) {
					combiningAfterBreak = false;
				} else {
					shouldBreak = false;
				}
				break;
			}
			default: {
				shouldBreak = false;
				break;
			}
			}
		}
		if (afterZeroWidthJoiner) {
			shouldBreak = false;
		}
		// When the class before currentClass was HL and currentClass is HY or BA, no break
		// follows, so a Hebrew letter stays with its hyphen.
		if (afterHebrewLetter && (currentClass == LineBreakClass.HY || currentClass == LineBreakClass.BA)) {
			shouldBreak = false;
			afterHebrewLetter = false;
		} else {
			afterHebrewLetter = currentClass == LineBreakClass.HL;
		}
		// Counts consecutive RI classes. When two have been seen and a third follows, it forces a
		// break and resets the count, so the RI RI RI sequence breaks before the third.
		if (currentClass == LineBreakClass.RI) {
			regionalIndicatorCount++;
			if (regionalIndicatorCount == 2 && nextClass == LineBreakClass.RI) {
				shouldBreak = true;
				regionalIndicatorCount = 0;
			}
		} else {
			regionalIndicatorCount = 0;
		}
		// No break before EM when CharRanges.aziy places the preceding code point's value in
		// 126976–127023.
		if (nextClass == LineBreakClass.EM && lastIndex > 0) {
			GlyphId glyph = GlyphId.bouf(text, lastIndex - 1, out _);
			if (CharRanges.aziy((uint)glyph.bosu(), 126976u, 127023u)) {
				shouldBreak = false;
			}
		}
		currentClass = nextClass;
		return shouldBreak;
	}
	/// <summary>
	/// Steps back over one trailing BK, CR or LF and then over any spaces. For example, "ab  "
	/// followed by a line feed, with end 5, gives 2. It uses raw classes from botw without
	/// MapClass.
	/// </summary>
	private int FindPriorBreakPosition(int end) {
		if (end > 0) {
			LineBreakClass cls = GlyphId.botw(GlyphId.bouf(text, end - 1, out int charCount));
			if (cls == LineBreakClass.BK || cls == LineBreakClass.CR || cls == LineBreakClass.LF) {
				end -= charCount;
			}
		}
		while (end > 0) {
			if (GlyphId.botw(GlyphId.bouf(text, end - 1, out int spaceCount)) != LineBreakClass.SP) {
				break;
			}
			end -= spaceCount;
		}
		return end;
	}
}
