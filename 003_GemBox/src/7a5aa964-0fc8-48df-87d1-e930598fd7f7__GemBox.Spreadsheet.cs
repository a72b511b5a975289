/// <summary>
/// Implements worksheet text functions as static methods. Each method takes the evaluated argument
/// list and a DataConverterBase, and returns a string, number, bool or ArrayResult, or throws
/// SpreadsheetCalculationException with an error kind. RegisterFunctions adds every method to a
/// FunctionTable under a StringTable label. It creates each delegate once and keeps it in a
/// FunctionCache field for reuse. LegacyEncoding is built once when the type initializes and is
/// shared by Char and Code. Search, TextSplit, TextBefore and TextAfter hand matching to the
/// private helpers IndexOfPattern, SplitByDelimiters with SplitIgnoreCase, and FindOccurrence.
/// </summary>
internal static class SpreadsheetFunctions2 {
    /// <summary>
    /// Built once at type initialization. It is null when neither code page can be obtained, and
    /// then Char and Code fail with NotAvailable instead of converting.
    /// </summary>
    private static readonly System.Text.Encoding LegacyEncoding = CreateEncoding();
    /// <summary>
    /// Tries code page 1252 first and falls back to 10000, so when both are available the first one
    /// fixes the byte mapping used by Char and Code.
    /// </summary>
    private static System.Text.Encoding CreateEncoding() {
        System.Text.Encoding encoding;
        if (TryGetEncoding(1252, out encoding)) {
            return encoding;
        }
        if (TryGetEncoding(10000, out encoding)) {
            return encoding;
        }
        return null;
    }
    /// <summary>
    /// Wraps Encoding.GetEncoding so that an unsupported code page gives false and a null encoding.
    /// Without this, the exception would escape the static field initializer and make the whole
    /// class fail to initialize.
    /// </summary>
    private static bool TryGetEncoding(int codePage, out System.Text.Encoding encoding) {
        try {
            encoding = System.Text.Encoding.GetEncoding(codePage);
            return true;
        } catch {
            encoding = null;
            return false;
        }
    }
    /// <summary>
    /// The numbers after each label agree with how many arguments the method reads. Find gets 2 and
    /// 3 and reads arguments[2] only when three are given, while Mid gets a single 3 and always
    /// reads three. Each delegate is created on the first registration and kept in FunctionCache,
    /// so later registrations reuse the same instances.
    /// </summary>
    public static void RegisterFunctions(FunctionTable table) {
        table.Register(StringTable.GetLabel(-535527794), 1, FunctionCache.CharFunction ?? (FunctionCache.CharFunction = Char), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527751), 1, FunctionCache.CleanFunction ?? (FunctionCache.CleanFunction = Clean), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527755), 1, FunctionCache.CodeFunction ?? (FunctionCache.CodeFunction = Code), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527776), 1, 255, FunctionCache.ConcatenateValuesFunction ?? (FunctionCache.ConcatenateValuesFunction = ConcatenateValues), IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535527715), 1, 255, FunctionCache.ConcatenateFunction ?? (FunctionCache.ConcatenateFunction = Concatenate), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527729), 2, FunctionCache.ExactEqualsFunction ?? (FunctionCache.ExactEqualsFunction = ExactEquals), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527685), 2, 3, FunctionCache.FindFunction ?? (FunctionCache.FindFunction = Find), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527690), 1, 2, FunctionCache.LeftFunction ?? (FunctionCache.LeftFunction = Left), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527711), 1, FunctionCache.LengthFunction ?? (FunctionCache.LengthFunction = Length), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527909), 1, FunctionCache.LowerFunction ?? (FunctionCache.LowerFunction = Lower), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527913), 1, FunctionCache.UpperFunction ?? (FunctionCache.UpperFunction = Upper), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527933), 3, FunctionCache.MidFunction ?? (FunctionCache.MidFunction = Mid), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527875), 4, FunctionCache.ReplaceFunction ?? (FunctionCache.ReplaceFunction = Replace), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527893), 2, FunctionCache.RepeatFunction ?? (FunctionCache.RepeatFunction = Repeat), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527898), 1, 2, FunctionCache.RightFunction ?? (FunctionCache.RightFunction = Right), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527854), 3, 4, FunctionCache.SubstituteFunction ?? (FunctionCache.SubstituteFunction = Substitute), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535600638), 1, FunctionCache.EnsureTextFunction ?? (FunctionCache.EnsureTextFunction = EnsureText), IndexRangeSet.cioq, null);
        table.Register(StringTable.GetLabel(-535527869), 1, FunctionCache.TrimFunction ?? (FunctionCache.TrimFunction = Trim), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535694933), 1, FunctionCache.IdentityFunction ?? (FunctionCache.IdentityFunction = Identity), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535718307), 2, FunctionCache.FormatTextFunction ?? (FunctionCache.FormatTextFunction = FormatText), IndexRangeSet.cior, null);
        // TextJoin reads a delimiter and a skip flag before its values, so its lowest count of 3
        // leaves room for at least one value.
        table.Register(StringTable.GetLabel(-535527810), 3, 255, FunctionCache.TextJoinFunction ?? (FunctionCache.TextJoinFunction = TextJoin), IndexRangeSet.FromArray(new int[] {
            1 }), StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535527827), 2, 3, FunctionCache.SearchFunction ?? (FunctionCache.SearchFunction = Search), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527014), 1, 2, FunctionCache.FormatNumberFunction ?? (FunctionCache.FormatNumberFunction = FormatNumber), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527017), 1, FunctionCache.ProperFunction ?? (FunctionCache.ProperFunction = Proper), IndexRangeSet.cior, null);
        table.Register(StringTable.GetLabel(-535527036), 1, 3, FunctionCache.ParseNumberFunction ?? (FunctionCache.ParseNumberFunction = ParseNumber), IndexRangeSet.cior, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535526986), 1, FunctionCache.CodePointFunction ?? (FunctionCache.CodePointFunction = CodePoint), IndexRangeSet.cior, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535527004), 2, 6, FunctionCache.TextSplitFunction ?? (FunctionCache.TextSplitFunction = TextSplit), IndexRangeSet.cioq, StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535526956), 2, 6, FunctionCache.TextBeforeFunction ?? (FunctionCache.TextBeforeFunction = TextBefore), IndexRangeSet.FromArray(new int[1]), StringTable.GetLabel(-535703828));
        table.Register(StringTable.GetLabel(-535526971), 2, 6, FunctionCache.TextAfterFunction ?? (FunctionCache.TextAfterFunction = TextAfter), IndexRangeSet.FromArray(new int[1]), StringTable.GetLabel(-535703828));
    }
    /// <summary>
    /// Converts the first argument to a number, casts it to a single byte and decodes that byte
    /// with LegacyEncoding, so the result depends on that code page's byte table.
    /// </summary>
    public static object Char(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        if (LegacyEncoding == null) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535526923));
        }
        return LegacyEncoding.GetString(new byte[] {
            (byte)arguments[0].__n5450ee31ef7e70a7d511aa90(converter)
        });
    }
    /// <summary>
    /// Copies every character whose code is above 31 and drops the control characters 0 through 31.
    /// For example, "a\tb\n" becomes "ab", while a character such as 127 is kept.
    /// </summary>
    public static object Clean(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        System.Text.StringBuilder builder = StringBuilderPool.clfk(16);
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        for (int index = 0; index < text.Length; index++) {
            char character = text[index];
            if (character > 31) {
                builder.Append(character);
            }
        }
        return StringBuilderPool.clfm(builder);
    }
    /// <summary>
    /// Returns the first byte LegacyEncoding produces for the first character only, and the rest of
    /// the text is ignored. A null or empty text is a value error. The result is a boxed byte, not
    /// an int.
    /// </summary>
    public static object Code(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        if (LegacyEncoding == null) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535526923));
        }
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        if (string.IsNullOrEmpty(text)) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527148));
        }
        return LegacyEncoding.GetBytes(text.ToCharArray(), 0, 1)[0];
    }
    /// <summary>
    /// Appends each argument's string form in argument order with no separator. One argument always
    /// contributes exactly one string here, unlike ConcatenateValues.
    /// </summary>
    public static object Concatenate(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        System.Text.StringBuilder builder = StringBuilderPool.clfk(16);
        foreach (Argument argument in arguments) {
            builder.Append(argument.__n5cb75c16bf5a6a085406c1d3(converter));
        }
        return StringBuilderPool.clfm(builder);
    }
    /// <summary>
    /// Lets ValueConverter.AppendStrings add the strings for each argument's value to one shared
    /// list, then joins the whole list in order with no separator.
    /// </summary>
    public static object ConcatenateValues(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
        foreach (Argument argument in arguments) {
            ValueConverter.AppendStrings(argument.__n0ad612ea67b5ee175f5522c5(converter), values, converter);
        }
        {
            System.Text.StringBuilder builder = StringBuilderPool.clfk(16);
            foreach (string value in values) {
                builder.Append(value);
            }
            return StringBuilderPool.clfm(builder);
        }
    }
    /// <summary>
    /// Compares the two strings with ==, which is ordinal and case-sensitive, so "a" and "A" give
    /// false. The result is a boxed bool.
    /// </summary>
    public static object ExactEquals(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        return arguments[0].__n5cb75c16bf5a6a085406c1d3(converter) == arguments[1].__n5cb75c16bf5a6a085406c1d3(converter);
    }
    /// <summary>
    /// Case-sensitive ordinal search that returns a 1-based position. The optional third argument
    /// is a 1-based start, turned into 0-based here; without it the search starts at index 0.
    /// </summary>
    public static object Find(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string findText = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        string withinText = arguments[1].__n5cb75c16bf5a6a085406c1d3(converter);
        int start = arguments.Count < 3 ? 0 : (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter) - 1;
        // An empty text to search in is a value error even when the text to find is empty as well.
        if (string.IsNullOrEmpty(withinText)) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527123));
        }
        // The start must lie inside the text: for "abc" only the starts 1 to 3 are accepted.
        if (start < 0 || start >= withinText.Length) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527048));
        }
        // An empty text to find matches at the start itself, so the given start comes back
        // unchanged. Otherwise, for example finding "b" in "abcb" from start 3, start becomes 2,
        // IndexOf returns 3 and the result is 4.
        if (!string.IsNullOrEmpty(findText)) {
            if ((start = withinText.IndexOf(findText, start, System.StringComparison.Ordinal)) < 0) {
                throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527281));
            }
        }
        return start + 1;
    }
    /// <summary>
    /// Takes the first count characters; count defaults to 1 when only the text is given.
    /// </summary>
    public static object Left(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        int count = arguments.Count > 1 ? (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter) : 1;
        if (count < 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527243));
        }
        if (string.IsNullOrEmpty(text) || count == 0) {
            return string.Empty;
        }
        // A count past the end returns the whole text instead of letting Substring throw, so Left
        // of "abc" with 5 gives "abc".
        if (count >= text.Length) {
            return text;
        }
        return text.Substring(0, count);
    }
    /// <summary>
    /// Returns the number of UTF-16 code units, so a character outside the Basic Multilingual Plane
    /// counts as 2. A null or empty text gives 0.
    /// </summary>
    public static object Length(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        if (string.IsNullOrEmpty(text)) {
            return 0;
        }
        return text.Length;
    }
    /// <summary>
    /// Lowercases with the culture returned by the converter, so the casing rules follow that
    /// culture rather than the invariant rules used by Proper.
    /// </summary>
    public static object Lower(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        if (string.IsNullOrEmpty(text)) {
            return string.Empty;
        }
        return text.ToLower(converter.GetCulture());
    }
    /// <summary>
    /// Uppercases with the converter's culture, in the same way Lower lowercases.
    /// </summary>
    public static object Upper(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        if (string.IsNullOrEmpty(text)) {
            return string.Empty;
        }
        return text.ToUpper(converter.GetCulture());
    }
    /// <summary>
    /// Returns count characters starting at a 1-based position.
    /// </summary>
    public static object Mid(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        // An empty text returns before start and count are checked, so invalid positions on an
        // empty string are not errors.
        if (string.IsNullOrEmpty(text)) {
            return string.Empty;
        }
        int start = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
        int count = (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
        if (start < 1) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527173));
        }
        if (count < 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527415));
        }
        // A start past the end gives an empty string instead of an error.
        if (start > text.Length) {
            return string.Empty;
        }
        // When the span runs past the end, the rest of the text is returned. Mid("abcdef", 5, 10)
        // has 5 + 10 > 6 and so yields Substring(4), which is "ef".
        if (start + count > text.Length) {
            return text.Substring(start - 1);
        }
        return text.Substring(start - 1, count);
    }
    /// <summary>
    /// The start is 1-based and converted to 0-based here. For non-empty text, a start below 1 or a
    /// negative count is a value error, and an empty text yields newText alone.
    /// </summary>
    public static object Replace(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        int start = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter) - 1;
        int count = (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter);
        string newText = arguments[3].__n5cb75c16bf5a6a085406c1d3(converter);
        if (string.IsNullOrEmpty(text)) {
            return newText;
        }
        if (start < 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527173));
        }
        if (count < 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527415));
        }
        // A start at or past the end appends newText to the text: start 4 on "abc" becomes 3, and
        // the result is "abc" followed by newText.
        if (start >= text.Length) {
            return text + newText;
        }
        // When the removed span reaches the end, only the prefix is kept. For "abc" with start 2
        // and count 5, start becomes 1, and since 1 + 5 >= 3 the result is "a" + newText.
        if (start + count >= text.Length) {
            return text.Substring(0, start) + newText;
        }
        // Otherwise the span is cut out and newText is put in its place. "abcdef" with start 3,
        // count 2 and "XY" removes "cd" and gives "abXYef".
        return text.Remove(start, count).Insert(start, newText);
    }
    /// <summary>
    /// Repeats the text count times. A negative count is an error, and a count of zero or an empty
    /// text gives an empty string.
    /// </summary>
    public static object Repeat(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        int count = (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter);
        if (count < 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527415));
        }
        if (string.IsNullOrEmpty(text) || count == 0) {
            return string.Empty;
        }
        // The product is computed as long so that a large count cannot overflow int before the
        // check. The result may be at most 32767 characters, so a 10-character text repeated 4000
        // times (40000 characters) is a value error.
        if ((long)text.Length * count > 32767) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527385));
        }
        System.Text.StringBuilder builder = StringBuilderPool.clfk(16);
        while (count-- > 0) {
            builder.Append(text);
        }
        return StringBuilderPool.clfm(builder);
    }
    /// <summary>
    /// Takes the last count characters, with count defaulting to 1. A count at or past the length
    /// returns the whole text, and "abcdef" with 2 gives Substring(4), which is "ef".
    /// </summary>
    public static object Right(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        int count = arguments.Count > 1 ? (int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter) : 1;
        if (count < 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527415));
        }
        if (string.IsNullOrEmpty(text) || count == 0) {
            return string.Empty;
        }
        if (count >= text.Length) {
            return text;
        }
        return text.Substring(text.Length - count);
    }
    /// <summary>
    /// Replaces oldText with newText in text, either everywhere or only at the occurrence given by
    /// the optional fourth argument.
    /// </summary>
    public static object Substitute(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        int position;
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        string oldText = arguments[1].__n5cb75c16bf5a6a085406c1d3(converter);
        int occurrence;
        string newText = arguments[2].__n5cb75c16bf5a6a085406c1d3(converter);
        // An empty oldText returns the text unchanged. This also keeps the occurrence loop below
        // from advancing by zero characters.
        if (string.IsNullOrEmpty(oldText)) {
            return text;
        }
        // With exactly three arguments, string.Replace replaces every occurrence and no occurrence
        // number is read.
        if (arguments.Count == 3) {
            return text.Replace(oldText, newText);
        }
        occurrence = (int)arguments[3].__n5450ee31ef7e70a7d511aa90(converter);
        if (occurrence < 1) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527304));
        }
        // Starting at minus the length makes the first search begin at index 0, and each later
        // search starts right after the previous match, so matches never overlap. For "aaaa", "aa"
        // and occurrence 2, the searches find 0 and then 2, and characters 2 and 3 are replaced.
        position = -oldText.Length;
        while (occurrence-- > 0) {
            position = text.IndexOf(oldText, position + oldText.Length, System.StringComparison.Ordinal);
            // Fewer matches than the requested occurrence return the text unchanged rather than an
            // error.
            if (position < 0) {
                return text;
            }
        }
        return text.Remove(position, oldText.Length).Insert(position, newText);
    }
    /// <summary>
    /// Passes a string value through unchanged and turns any other value, such as a number or bool,
    /// into an empty string. It inspects the object from __n0ad612ea67b5ee175f5522c5 instead of a
    /// string conversion.
    /// </summary>
    public static object EnsureText(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        object value = arguments[0].__n0ad612ea67b5ee175f5522c5(converter);
        if (value is string) {
            return value;
        }
        return string.Empty;
    }
    /// <summary>
    /// Removes only the space character ' ' from both ends. Tabs and other whitespace stay, and
    /// spaces inside the text are not touched.
    /// </summary>
    public static object Trim(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        if (string.IsNullOrEmpty(text)) {
            return string.Empty;
        }
        int leading = 0;
        // If every character is a space this loop returns an empty string. The trailing loop below
        // therefore always meets a non-space character and cannot run past the start.
        while (text[leading] == ' ') {
            if ((leading = leading + 1) >= text.Length) {
                return string.Empty;
            }
        }
        int trailing = 0;
        for (; text[text.Length - 1 - trailing] == ' '; trailing++) {
        }
        // For "  ab ", leading is 2 and trailing is 1, so Substring(2, 5 - 2 - 1) gives "ab".
        return text.Substring(leading, text.Length - leading - trailing);
    }
    /// <summary>
    /// Returns the first argument's value exactly as __n5450ee31ef7e70a7d511aa90 produces it, with
    /// no further change. Other methods cast this same conversion to int for counts and positions.
    /// </summary>
    public static object Identity(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        return arguments[0].__n5450ee31ef7e70a7d511aa90(converter);
    }
    /// <summary>
    /// Formats the first argument's value with a number format given as text in the second
    /// argument.
    /// </summary>
    public static object FormatText(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        object value = arguments[0].__nf4c650371d6256aef3fa94ea(converter);
        string format = arguments[1].__n5cb75c16bf5a6a085406c1d3(converter);
        // The format text goes through CellFormatParser.EscapeInvalidChars before
        // NumberFormatFactory parses it.
        format = CellFormatParser.EscapeInvalidChars(format);
        // The converter is cast to CellEvaluator to read Use1904DateSystem from the evaluated
        // cell's Parent.Parent. This method therefore needs a CellEvaluator; any other converter
        // makes the cast throw InvalidCastException.
        return GemBox.Spreadsheet.NumberFormatParser.NumberFormatFactory.CreateFormattedValue(value, format, ((CellEvaluator) (object) converter).GetEvaluatedCell().Parent.Parent.Use1904DateSystem, false);
    }
    /// <summary>
    /// Joins the values from the third argument onward, placing a delimiter between consecutive
    /// values but not before the first value or after the last.
    /// </summary>
    public static object TextJoin(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        int delimiterIndex;
        System.Collections.Generic.List<string> values;
        System.Text.StringBuilder builder;
        string[] delimiters;
        string delimiter;
        // The delimiter is read as a value, not converted to text, so it may be a single string or
        // a collection of delimiters.
        object delimiterValue = arguments[0].__n0ad612ea67b5ee175f5522c5(converter);
        bool skipEmpty = arguments[1].__nbfee511565045dcc5dd6ae7e(converter);
        values = new System.Collections.Generic.List<string>();
        foreach (Argument argument in System.Linq.Enumerable.Skip<Argument>(arguments, 2)) {
            ValueConverter.AppendStrings(argument.__n0ad612ea67b5ee175f5522c5(converter), values, converter);
        }
        // Empty strings are dropped only when the second argument is true. Otherwise they are
        // kept, and consecutive kept empties produce adjacent delimiters.
        values = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.Where<string>(values, value => !string.IsNullOrEmpty(value) || !skipEmpty));
        builder = StringBuilderPool.clfk(16);
        // The first value goes in without a delimiter. When no values remain, FirstOrDefault gives
        // null, StringBuilder.Append adds nothing, and the result is empty.
        builder.Append(System.Linq.Enumerable.FirstOrDefault<string>(values));
        {
            delimiter = delimiterValue as string;
            delimiters = null;
            delimiterIndex = 0;
            // A string delimiter is checked first because a string is itself enumerable and would
            // otherwise be split into characters. A value that is neither a string nor enumerable
            // leaves both fields null, so the values are joined with no delimiter.
            if (delimiter == null) {
                System.Collections.IEnumerable delimiterItems = delimiterValue as System.Collections.IEnumerable;
                if (delimiterItems != null) {
                    delimiters = System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Select<object, string>(System.Linq.Enumerable.Cast<object>(delimiterItems), item => item.ToString()));
                }
            }
            foreach (string value in System.Linq.Enumerable.Skip<string>(values, 1)) {
                if (delimiter != null) {
                    builder.Append(delimiter);
                } else if (delimiters != null) {
                    // Delimiters are used in turn and wrap back to the first one. With {"-", "+"}
                    // and the values a, b, c, d, the result is "a-b+c-d".
                    delimiterIndex = delimiterIndex < delimiters.Length ? delimiterIndex : 0;
                    builder.Append(delimiters[delimiterIndex]);
                    delimiterIndex++;
                }
                builder.Append(value);
            }
            return StringBuilderPool.clfm(builder);
        }
    }
    /// <summary>
    /// Works like Find but ignores case and accepts wildcard patterns through IndexOfPattern,
    /// returning a 1-based position.
    /// </summary>
    public static object Search(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string findText = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        string withinText = arguments[1].__n5cb75c16bf5a6a085406c1d3(converter);
        int start = arguments.Count < 3 ? 0 : (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter) - 1;
        if (string.IsNullOrEmpty(withinText)) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527123));
        }
        if (start < 0 || start >= withinText.Length) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527048));
        }
        // An empty text to find returns 1 whatever start was given, although the start has still
        // been validated above.
        if (string.IsNullOrEmpty(findText)) {
            return 1;
        }
        int position = IndexOfPattern(findText, withinText, start);
        if (position < 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535527281));
        }
        return position + 1;
    }
    /// <summary>
    /// Returns a 0-based index into the full text, or -1 if there is no match. Without wildcards it
    /// uses a case-insensitive ordinal IndexOf from start. With wildcards it matches the regex from
    /// WildcardMatcher.WildcardToRegex against the text from start onward.
    /// </summary>
    private static int IndexOfPattern(string pattern, string text, int start) {
        if (!WildcardMatcher.HasWildcards(pattern)) {
            return text.IndexOf(pattern, start, System.StringComparison.OrdinalIgnoreCase);
        }
        // Cutting the text keeps the regex from matching before start, and the offset is added
        // back below. For text "xxAbc" with start 2, a match at index 0 of "Abc" returns 2.
        text = text.Substring(start);
        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, WildcardMatcher.WildcardToRegex(pattern), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (!match.Success) {
            return -1;
        }
        return match.Index + start;
    }
    /// <summary>
    /// Formats the first argument's number with the converter's culture. The format string is a
    /// fixed StringTable label followed by the decimal count.
    /// </summary>
    public static object FormatNumber(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        // The decimal count is cast to int, so fractions are truncated toward zero, and it is
        // written with invariant digits so the format string does not depend on culture. Without a
        // second argument, a fixed label is used in its place.
        string decimals = arguments.Count > 1 ? ((int)arguments[1].__n5450ee31ef7e70a7d511aa90(converter)).ToString((System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) : StringTable.GetLabel(-535604531);
        return arguments[0].__n5450ee31ef7e70a7d511aa90(converter).ToString(StringTable.GetLabel(-535600454) + decimals, (System.IFormatProvider) converter.GetCulture());
    }
    /// <summary>
    /// Uppercases each letter that follows a non-letter and lowercases the rest, using invariant
    /// casing. The first character is treated as following a non-letter.
    /// </summary>
    public static object Proper(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        int index;
        System.Text.StringBuilder builder = StringBuilderPool.clfk(16);
        bool capitalize = true;
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        for (index = 0; index < text.Length; index++) {
            char character = text[index];
            builder.Append(capitalize ? char.ToUpperInvariant(character) : char.ToLowerInvariant(character));
            // Any non-letter, including digits and apostrophes, starts a new word. So "hello
            // wORLD" becomes "Hello World" and "2nd o'neil" becomes "2Nd O'Neil".
            capitalize = !char.IsLetter(character);
        }
        return StringBuilderPool.clfm(builder);
    }
    /// <summary>
    /// Turns text into a number after handling separator texts given as the optional arguments,
    /// then parses the result with invariant rules.
    /// </summary>
    public static object ParseNumber(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        object value = arguments[0].__nf4c650371d6256aef3fa94ea(converter);
        string text = value as string;
        // A value that is not a string goes to ValueConverter.tjb, and its result is returned
        // without any of the text handling below.
        if (text == null) {
            return ValueConverter.tjb(value, converter);
        }
        // An empty string gives 0 rather than an error.
        if (text.Length == 0) {
            return 0;
        }
        text = ValueConverter.ToText(value, converter);
        // The optional second argument is replaced everywhere by a fixed label. This runs before
        // the removal below, which strips the third argument, or a fixed label when it is absent.
        if (arguments.Count > 1) {
            text = text.Replace(arguments[1].__n5cb75c16bf5a6a085406c1d3(converter), StringTable.GetLabel(-535607933));
        }
        text = text.Replace(arguments.Count > 2 ? arguments[2].__n5cb75c16bf5a6a085406c1d3(converter) : StringTable.GetLabel(-535625524), string.Empty);
        double number;
        // NumberStyles.Number with the invariant culture accepts surrounding whitespace, a leading
        // or trailing sign, '.' as the decimal point and ',' as the group separator. Any other
        // text is a value error.
        if (!double.TryParse(text, System.Globalization.NumberStyles.Number, (System.IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, out number)) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526497));
        }
        return number;
    }
    /// <summary>
    /// Returns the UTF-16 code unit of the first character as an int. An empty text is a value
    /// error.
    /// </summary>
    public static object CodePoint(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        if (text.Length == 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526469));
        }
        char first = text[0];
        // A surrogate first character is rejected, so the result is below 0xD800 or in the range
        // 0xE000 to 0xFFFF.
        if (char.IsSurrogate(first)) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526452));
        }
        return (int)first;
    }
    /// <summary>
    /// Builds a two-dimensional array in three steps. The text is split into rows by the optional
    /// row delimiters, each row is split into cells by the column delimiters, and shorter rows are
    /// padded so that every row has the same length.
    /// </summary>
    public static object TextSplit(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        CellValueSource columnDelimiters = arguments[1].__ned20d409db3906685f02d979(converter);
        CellValueSource rowDelimiters = arguments.Count > 2 ? arguments[2].__ned20d409db3906685f02d979(converter) : null;
        // The optional flags default to false, and padWith defaults to null when absent.
        bool ignoreEmpty = arguments.Count > 3 ? arguments[3].__nbfee511565045dcc5dd6ae7e(converter) : false;
        bool ignoreCase = arguments.Count > 4 ? arguments[4].__nbfee511565045dcc5dd6ae7e(converter) : false;
        string padWith = arguments.Count > 5 ? arguments[5].__n5cb75c16bf5a6a085406c1d3(converter) : null;
        System.Collections.Generic.List<string> rows;
        // Without row delimiters, the whole text becomes a single row.
        if (rowDelimiters != null) {
            rows = SplitByDelimiters(text, rowDelimiters, ignoreEmpty, ignoreCase);
        }
        else {
            rows = new System.Collections.Generic.List<string>();
            rows.Add(text);
        }
        System.Collections.Generic.List<System.Collections.Generic.List<string>> cells = System.Linq.Enumerable.ToList<System.Collections.Generic.List<string>>(System.Linq.Enumerable.Select<string, System.Collections.Generic.List<string>>(rows, row => SplitByDelimiters(row, columnDelimiters, ignoreEmpty, ignoreCase)));
        // With ignoreEmpty set, a row left with no cells is removed from the result as well.
        if (ignoreEmpty) {
            cells = System.Linq.Enumerable.ToList<System.Collections.Generic.List<string>>(System.Linq.Enumerable.Where<System.Collections.Generic.List<string>>(cells, rowCells => {
                return rowCells.Count > 0;
            }));
        }

        int maxCount;
        // Every row is padded to the longest row's cell count. For "a,b;c" with "," and ";", the
        // rows are "a,b" and "c", the cells are [a, b] and [c], and the second row becomes [c,
        // padWith].
        maxCount = System.Linq.Enumerable.Max<System.Collections.Generic.List<string>>(cells, rowCells => {
            return rowCells.Count;
        });
        cells.ForEach(rowCells =>
                rowCells.AddRange(System.Linq.Enumerable.Repeat<string>(padWith, maxCount - rowCells.Count)));
        // string[][] converts to object[][] through array covariance, and that is the form
        // ArrayResult receives.
        object[][] result = System.Linq.Enumerable.ToArray<string[]>(System.Linq.Enumerable.Select<System.Collections.Generic.List<string>, string[]>(cells, rowCells => rowCells.ToArray()));
        return new ArrayResult(result);
    }
    /// <summary>
    /// Splits text on any of the delimiters taken from the source, with each delimiter converted by
    /// Convert.ToString.
    /// </summary>
    private static System.Collections.Generic.List<string> SplitByDelimiters(string text, CellValueSource delimiterSource, bool ignoreEmpty, bool ignoreCase) {
        int index;
        System.Collections.Generic.List<string> parts;
        string[] delimiters = System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Select<object, string>(delimiterSource, (System.Func<object, string>) System.Convert.ToString));
        // Case-sensitive splitting uses string.Split with all delimiters at once.
        // RemoveEmptyEntries drops empty parts when ignoreEmpty is set.
        if (!ignoreCase) {
            return System.Linq.Enumerable.ToList<string>(text.Split(delimiters, ignoreEmpty ? System.StringSplitOptions.RemoveEmptyEntries : System.StringSplitOptions.None));
        }
        // Case-insensitive splitting applies one delimiter at a time to every part produced so
        // far, so the delimiters are handled in source order.
        parts = new System.Collections.Generic.List<string>() {
            text };
        for (index = 0; index < delimiters.Length; index++) {
            string delimiter = delimiters[index];
            parts = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.SelectMany<string, string>(parts, part => SplitIgnoreCase(part, delimiter, ignoreEmpty)));
        }
        return parts;
    }
    /// <summary>
    /// Cuts text at each match of delimiter found with InvariantCultureIgnoreCase and keeps the
    /// piece after the last match. So "aXbxc" with "x" gives "a", "b" and "c".
    /// </summary>
    private static System.Collections.Generic.List<string> SplitIgnoreCase(string text, string delimiter, bool ignoreEmpty) {
        System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
        while (text.IndexOf(delimiter, System.StringComparison.InvariantCultureIgnoreCase) >= 0) {
            int position = text.IndexOf(delimiter, System.StringComparison.InvariantCultureIgnoreCase);
            parts.Add(text.Substring(0, position));
            // The search resumes after the matched delimiter, and Math.Max makes each pass move
            // forward by at least one character.
            text = text.Substring(position + System.Math.Max(1, delimiter.Length));
        }
        parts.Add(text);
        // Empty pieces, such as those between adjacent delimiters, are dropped only when
        // ignoreEmpty is set.
        if (ignoreEmpty) {
            parts = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.Where<string>(parts, part => !string.IsNullOrEmpty(part)));
        }
        return parts;
    }
    /// <summary>
    /// Returns the text before the instance-th delimiter. Positive instances count from the start
    /// and negative ones from the end.
    /// </summary>
    public static object TextBefore(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        // A delimiter given as a range is rejected before any argument is converted.
        if (arguments[1].__nb6eddb032eba36fc28735157() == CellValueKind2.Range) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526644));
        }
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        int instance;
        string delimiter = arguments[1].__n5cb75c16bf5a6a085406c1d3(converter);
        instance = arguments.Count > 2 ? (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter) : 1;
        int position;
        bool ignoreCase = arguments.Count > 3 ? arguments[3].__nbfee511565045dcc5dd6ae7e(converter) : false;
        bool matchEnd = arguments.Count > 4 ? arguments[4].__nbfee511565045dcc5dd6ae7e(converter) : false;
        object notFoundValue = arguments.Count > 5 ? arguments[5].__nf4c650371d6256aef3fa94ea(converter) : null;
        if (instance == 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526569));
        }
        // This check runs before the empty-text check, so an empty text with a non-empty delimiter
        // is a value error rather than an empty result.
        if (delimiter.Length > text.Length) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526558));
        }
        if (string.IsNullOrEmpty(text)) {
            return string.Empty;
        }
        // With an empty delimiter, a positive instance gives an empty string and a negative one
        // gives the whole text.
        if (string.IsNullOrEmpty(delimiter)) {
            if (instance <= 0) {
                return text;
            }
            return string.Empty;
        }
        // The instance may not exceed the text length in either direction, so instance 4 or -4 on
        // "abc" fails.
        if (System.Math.Abs(instance) > text.Length) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526738));
        }
        // For "a-b-c" with "-", instance 2 finds index 3 and returns "a-b", and instance -1 also
        // finds 3. A delimiter at index 0 gives an empty string.
        position = FindOccurrence(text, delimiter, instance, ignoreCase);
        if (position == 0) {
            return string.Empty;
        }
        if (position > 0) {
            return text.Substring(0, position);
        }
        // When the delimiter is not found, matchEnd returns the whole text. Otherwise the sixth
        // argument is returned if one was given, or else NotAvailable is raised.
        if (matchEnd) {
            return text;
        }
        return notFoundValue ?? throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531307));
    }
    /// <summary>
    /// Returns the text after the instance-th delimiter. The argument checks and the not-found
    /// handling match TextBefore.
    /// </summary>
    public static object TextAfter(System.Collections.Generic.IList<Argument> arguments, DataConverterBase converter) {
        if (arguments[1].__nb6eddb032eba36fc28735157() == CellValueKind2.Range) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526644));
        }
        string text = arguments[0].__n5cb75c16bf5a6a085406c1d3(converter);
        int position;
        string delimiter = arguments[1].__n5cb75c16bf5a6a085406c1d3(converter);
        int instance = arguments.Count > 2 ? (int)arguments[2].__n5450ee31ef7e70a7d511aa90(converter) : 1;
        bool ignoreCase = arguments.Count > 3 ? arguments[3].__nbfee511565045dcc5dd6ae7e(converter) : false;
        bool matchEnd = arguments.Count > 4 ? arguments[4].__nbfee511565045dcc5dd6ae7e(converter) : false;
        object notFoundValue = arguments.Count > 5 ? arguments[5].__nf4c650371d6256aef3fa94ea(converter) : null;
        if (instance == 0) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526569));
        }
        if (delimiter.Length > text.Length) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526558));
        }
        if (string.IsNullOrEmpty(text)) {
            return string.Empty;
        }
        // With an empty delimiter, a non-negative instance gives the whole text and a negative one
        // gives an empty string, the reverse of TextBefore.
        if (string.IsNullOrEmpty(delimiter)) {
            if (instance >= 0) {
                return text;
            }
            return string.Empty;
        }
        if (System.Math.Abs(instance) > text.Length) {
            throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.GetLabel(-535526738));
        }
        position = FindOccurrence(text, delimiter, instance, ignoreCase);
        // The result starts just past the matched delimiter, so "a-b-c" with "-" and instance -2
        // finds index 1 and returns "b-c".
        if (position >= 0) {
            position += delimiter.Length;
            return text.Substring(position, text.Length - position);
        }
        if (matchEnd) {
            return text;
        }
        return notFoundValue ?? throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.GetLabel(-535531307));
    }
    /// <summary>
    /// Returns the 0-based index of the instance-th match, or -1 when there are fewer matches.
    /// Callers reject an instance of 0 before calling it.
    /// </summary>
    private static int FindOccurrence(string text, string delimiter, int instance, bool ignoreCase) {
        // The comparison is culture-aware with the invariant culture, not ordinal as in Find and
        // Substitute.
        System.StringComparison comparison = !ignoreCase ? System.StringComparison.InvariantCulture : System.StringComparison.InvariantCultureIgnoreCase;
        int position = -1;
        if (instance > 0) {
            position = text.IndexOf(delimiter, comparison);
            // Each next search starts one character after the previous match, so overlapping
            // matches count: "aaa" with "aa" and instance 2 gives 1.
            for (; instance > 1 && position >= 0; instance--) {
                position = text.IndexOf(delimiter, position + 1, comparison);
            }
        } else {
            position = text.LastIndexOf(delimiter, comparison);
            for (; instance < -1 && position >= 0; instance++) {
                // Backward searches continue from the character before the last match. A match at
                // index 0 ends the search with -1 if more instances are still needed.
                position = position > 0 ? text.LastIndexOf(delimiter, position - 1, comparison) : -1;
            }
        }
        return position;
    }
    /// <summary>
    /// Holds one delegate per registered method. Each field starts null and is filled by the ??
    /// assignments in RegisterFunctions, so a delegate is created only the first time its method is
    /// registered.
    /// </summary>
    private static class FunctionCache {
        public static ResultFormatter CharFunction;
        public static ResultFormatter CleanFunction;
        public static ResultFormatter CodeFunction;
        public static ResultFormatter ConcatenateValuesFunction;
        public static ResultFormatter ConcatenateFunction;
        public static ResultFormatter ExactEqualsFunction;
        public static ResultFormatter FindFunction;
        public static ResultFormatter LeftFunction;
        public static ResultFormatter LengthFunction;
        public static ResultFormatter LowerFunction;
        public static ResultFormatter UpperFunction;
        public static ResultFormatter MidFunction;
        public static ResultFormatter ReplaceFunction;
        public static ResultFormatter RepeatFunction;
        public static ResultFormatter RightFunction;
        public static ResultFormatter SubstituteFunction;
        public static ResultFormatter EnsureTextFunction;
        public static ResultFormatter TrimFunction;
        public static ResultFormatter IdentityFunction;
        public static ResultFormatter FormatTextFunction;
        public static ResultFormatter TextJoinFunction;
        public static ResultFormatter SearchFunction;
        public static ResultFormatter FormatNumberFunction;
        public static ResultFormatter ProperFunction;
        public static ResultFormatter ParseNumberFunction;
        public static ResultFormatter CodePointFunction;
        public static ResultFormatter TextSplitFunction;
        public static ResultFormatter TextBeforeFunction;
        public static ResultFormatter TextAfterFunction;
        public static System.Func<object, string> ToStringFunction;
    }
}
