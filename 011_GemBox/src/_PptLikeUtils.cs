/*
 * Two helpers turn a font description string into font settings. FontConfigInterop passes the
 * string to fontconfig to get matching family names, trying three native library names in turn and
 * keeping the first that loads. FontDescriptionParser splits a font string into tokens, sorts each
 * token into a slot of a name table, and writes all slots to a PropertySet2 in one call at the
 * end. A parse that fails partway leaves the properties untouched. The static libraryIndex is
 * shared by every fontconfig call, and once it advances it is never reset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

static partial class FontConfigInterop {
	/// <summary>
	/// Selects which binding class every delegate getter uses. TryGetFamilies advances it when a
	/// library fails to load, so a library found missing is skipped for every later call.
	/// </summary>
	static int libraryIndex;
	/// <summary>
	/// All six delegate arrays list the bindings in the same order (versioned soname, bare name,
	/// unversioned soname), so one index picks the same library for each function. A new library
	/// needs an entry at the same position in every array.
	/// </summary>
	static readonly NameParseDelegate[] nameParseFunctions = {
		new NameParseDelegate(FontConfigSoName1.FcNameParse),
		new NameParseDelegate(FontConfigBareName.FcNameParse),
		new NameParseDelegate(FontConfigSoName.FcNameParse)
	};
	static NameParseDelegate NameParse() => nameParseFunctions[libraryIndex];

	static readonly ConfigSubstituteDelegate[] configSubstituteFunctions = {
		new ConfigSubstituteDelegate(FontConfigSoName1.FcConfigSubstitute),
		new ConfigSubstituteDelegate(FontConfigBareName.FcConfigSubstitute),
		new ConfigSubstituteDelegate(FontConfigSoName.FcConfigSubstitute)
	};
	static ConfigSubstituteDelegate ConfigSubstitute() => configSubstituteFunctions[libraryIndex];

	static readonly DefaultSubstituteDelegate[] defaultSubstituteFunctions = {
		new DefaultSubstituteDelegate(FontConfigSoName1.FcDefaultSubstitute),
		new DefaultSubstituteDelegate(FontConfigBareName.FcDefaultSubstitute),
		new DefaultSubstituteDelegate(FontConfigSoName.FcDefaultSubstitute)
	};
	static DefaultSubstituteDelegate DefaultSubstitute() => defaultSubstituteFunctions[libraryIndex];

	static readonly FontMatchDelegate[] fontMatchFunctions = {
		new FontMatchDelegate(FontConfigSoName1.FcFontMatch),
		new FontMatchDelegate(FontConfigBareName.FcFontMatch),
		new FontMatchDelegate(FontConfigSoName.FcFontMatch)
	};
	static FontMatchDelegate FontMatch() => fontMatchFunctions[libraryIndex];

	static readonly PatternGetStringDelegate[] patternGetStringFunctions = {
		new PatternGetStringDelegate(FontConfigSoName1.FcPatternGetString),
		new PatternGetStringDelegate(FontConfigBareName.FcPatternGetString),
		new PatternGetStringDelegate(FontConfigSoName.FcPatternGetString)
	};
	static PatternGetStringDelegate PatternGetString() => patternGetStringFunctions[libraryIndex];

	static readonly PatternDestroyDelegate[] patternDestroyFunctions = {
		new PatternDestroyDelegate(FontConfigSoName1.FcPatternDestroy),
		new PatternDestroyDelegate(FontConfigBareName.FcPatternDestroy),
		new PatternDestroyDelegate(FontConfigSoName.FcPatternDestroy)
	};
	static PatternDestroyDelegate PatternDestroy() => patternDestroyFunctions[libraryIndex];

	/// <summary>
	/// Only DllNotFoundException moves on to the next library; any other exception propagates. Once
	/// all three entries have failed, the method returns false at once on every later call, and
	/// families stays empty.
	/// </summary>
	public static bool TryGetFamilies(string description, out string[] families) {
		families = Array.Empty<string>();

		while (libraryIndex < nameParseFunctions.Length) {
			bool result;

			try {
				result = MatchFamilies(description, out families);
			}
			catch (DllNotFoundException) {
				libraryIndex++;
				continue;
			}

			return result;
		}

		return false;
	}

	/// <summary>
	/// Follows the usual fontconfig order: parse the name into a pattern, apply config
	/// substitutions, fill defaults, then match. A zero config handle means the current default
	/// configuration.
	/// </summary>
	private static bool MatchFamilies(string description, out string[] families) {
		families = Array.Empty<string>();

		var pattern = IntPtr.Zero;
		var match = IntPtr.Zero;

		try {
			pattern = NameParse()(ToUtf8(description));
			if (pattern == IntPtr.Zero)
				return false;

			// A kind of 0 is FcMatchPattern. A zero return means fontconfig could not substitute,
			// so the lookup fails.
			if (ConfigSubstitute()(IntPtr.Zero, pattern, 0) == 0)
				return false;

			DefaultSubstitute()(pattern);

			int status;
			match = FontMatch()(IntPtr.Zero, pattern, out status);
			// A status of 0 is FcResultMatch. Any other status, or a null match, counts as no
			// result.
			if (match == IntPtr.Zero || status != 0)
				return false;

			// Reads every value of one property from the matched pattern. An empty list is
			// reported as failure, even though matching succeeded.
			families = GetStrings(match, StringTable.bvwc(-1061014949));
			return families.Length != 0;
		}
		finally {
			// Runs on every exit, including the early returns, so both handles reach
			// DestroyPatterns. Either handle may still be IntPtr.Zero at this point.
			DestroyPatterns(new IntPtr[] { match, pattern });
		}
	}

	/// <summary>
	/// Walks the value indexes 0, 1, 2… until FcPatternGetString returns a nonzero result, which
	/// marks the end of the list. The returned pointer refers to memory owned by the pattern, so
	/// each value is copied into a managed string at once. For that reason this must run before the
	/// pattern is destroyed.
	/// </summary>
	private static string[] GetStrings(IntPtr pattern, string obj) {
		var result = new List<string>();
		int index = 0;
		while (true) {
			IntPtr value;
			if (PatternGetString()(pattern, obj, index, out value) != 0)
				break;

			string text = FromUtf8(value);
			// Null, empty and whitespace-only values are dropped, so the result can be shorter
			// than the number of indexes read.
			if (!string.IsNullOrWhiteSpace(text))
				result.Add(text);

			index++;
		}

		return result.ToArray();
	}

	/// <summary>
	/// The extra byte is never written and stays zero, which gives the native side a NUL-terminated
	/// string. Example: "Arial" needs 5 bytes, so the array has 6; "é" needs 2 bytes plus the
	/// terminator, so 3.
	/// </summary>
	private static byte[] ToUtf8(string value) {
		var result = new byte[System.Text.Encoding.UTF8.GetByteCount(value) + 1];
		System.Text.Encoding.UTF8.GetBytes(value, 0, value.Length, result, 0);
		return result;
	}

	/// <summary>
	/// Scans byte by byte for the terminating zero, because the native string carries no length. A
	/// zero pointer yields null, which GetStrings then discards.
	/// </summary>
	private static string FromUtf8(IntPtr value) {
		if (value == IntPtr.Zero)
			return null;

		int length = 0;
		while (Marshal.ReadByte(value, length) != 0)
			length++;
		if (length == 0)
			return string.Empty;

		var result = new byte[length];
		Marshal.Copy(value, result, 0, length);
		return System.Text.Encoding.UTF8.GetString(result, 0, result.Length);
	}

	/// <summary>
	/// These signatures mirror the extern declarations so that each binding class's methods fit the
	/// delegate arrays. The byte[] is passed as a pointer to its first element.
	/// </summary>
	delegate IntPtr NameParseDelegate(byte[] p0);
	delegate int ConfigSubstituteDelegate(IntPtr config, IntPtr p, int kind);
	delegate void DefaultSubstituteDelegate(IntPtr pattern);
	delegate IntPtr FontMatchDelegate(IntPtr config, IntPtr p, out int result);
	delegate int PatternGetStringDelegate(IntPtr p, string obj, int n, out IntPtr s);
	delegate void PatternDestroyDelegate(IntPtr p);

	/// <summary>
	/// The three binding classes differ only in the library name. A library is loaded on the first
	/// call into it, so a missing one shows up as DllNotFoundException at call time, which
	/// TryGetFamilies relies on.
	/// </summary>
	static class FontConfigSoName1 {
		[DllImport("libfontconfig.so.1", EntryPoint = nameof(FcNameParse), CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FcNameParse(byte[] name);

		[DllImport("libfontconfig.so.1", EntryPoint = nameof(FcConfigSubstitute), CallingConvention = CallingConvention.Cdecl)]
		public static extern int FcConfigSubstitute(IntPtr config, IntPtr p, int kind);

		[DllImport("libfontconfig.so.1", EntryPoint = nameof(FcDefaultSubstitute), CallingConvention = CallingConvention.Cdecl)]
		public static extern void FcDefaultSubstitute(IntPtr pattern);

		[DllImport("libfontconfig.so.1", EntryPoint = nameof(FcFontMatch), CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FcFontMatch(IntPtr config, IntPtr p, out int result);

		[DllImport("libfontconfig.so.1", EntryPoint = nameof(FcPatternGetString), CallingConvention = CallingConvention.Cdecl)]
		public static extern int FcPatternGetString(IntPtr p, [MarshalAs(UnmanagedType.LPStr)] string obj, int n, out IntPtr s);

		[DllImport("libfontconfig.so.1", EntryPoint = nameof(FcPatternDestroy), CallingConvention = CallingConvention.Cdecl)]
		public static extern void FcPatternDestroy(IntPtr p);
	}static class FontConfigBareName {
		[DllImport("fontconfig", EntryPoint = nameof(FcNameParse), CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FcNameParse(byte[] name);

		[DllImport("fontconfig", EntryPoint = nameof(FcConfigSubstitute), CallingConvention = CallingConvention.Cdecl)]
		public static extern int FcConfigSubstitute(IntPtr config, IntPtr p, int kind);

		[DllImport("fontconfig", EntryPoint = nameof(FcDefaultSubstitute), CallingConvention = CallingConvention.Cdecl)]
		public static extern void FcDefaultSubstitute(IntPtr pattern);

		[DllImport("fontconfig", EntryPoint = nameof(FcFontMatch), CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FcFontMatch(IntPtr config, IntPtr p, out int result);

		[DllImport("fontconfig", EntryPoint = nameof(FcPatternGetString), CallingConvention = CallingConvention.Cdecl)]
		public static extern int FcPatternGetString(IntPtr p, [MarshalAs(UnmanagedType.LPStr)] string obj, int n, out IntPtr s);

		[DllImport("fontconfig", EntryPoint = nameof(FcPatternDestroy), CallingConvention = CallingConvention.Cdecl)]
		public static extern void FcPatternDestroy(IntPtr p);
	}static class FontConfigSoName {
		[DllImport("libfontconfig.so", EntryPoint = nameof(FcNameParse), CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FcNameParse(byte[] name);

		[DllImport("libfontconfig.so", EntryPoint = nameof(FcConfigSubstitute), CallingConvention = CallingConvention.Cdecl)]
		public static extern int FcConfigSubstitute(IntPtr config, IntPtr p, int kind);

		[DllImport("libfontconfig.so", EntryPoint = nameof(FcDefaultSubstitute), CallingConvention = CallingConvention.Cdecl)]
		public static extern void FcDefaultSubstitute(IntPtr pattern);

		[DllImport("libfontconfig.so", EntryPoint = nameof(FcFontMatch), CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FcFontMatch(IntPtr config, IntPtr p, out int result);

		[DllImport("libfontconfig.so", EntryPoint = nameof(FcPatternGetString), CallingConvention = CallingConvention.Cdecl)]
		public static extern int FcPatternGetString(IntPtr p, [MarshalAs(UnmanagedType.LPStr)] string obj, int n, out IntPtr s);

		[DllImport("libfontconfig.so", EntryPoint = nameof(FcPatternDestroy), CallingConvention = CallingConvention.Cdecl)]
		public static extern void FcPatternDestroy(IntPtr p);
	}
}

static class FontDescriptionParser {
	/// <summary>
	/// Accepts a fixed keyword list, or else anything TokenParser.TryParseDoubleWithUnit accepts.
	/// The comparisons use ==, so they are case-sensitive.
	/// </summary>
	static bool IsFontSize(string token) {
		switch (token) {
			case var _ when token == StringTable.bvwc(-1060894518):
			case var _ when token == StringTable.bvwc(-1060894689):
			case var _ when token == StringTable.bvwc(-1060894496):
			case var _ when token == StringTable.bvwc(-1060915008):
			case var _ when token == StringTable.bvwc(-1060894667):
			case var _ when token == StringTable.bvwc(-1060894568):
			case var _ when token == StringTable.bvwc(-1060894675):
			case var _ when token == StringTable.bvwc(-1060894543):
			case var _ when token == StringTable.bvwc(-1060914986):
				return true;
		}

		return TokenParser.TryParseDoubleWithUnit(token, out double _, out _);
	}

	/// <summary>
	/// The first keyword here also appears in IsFontVariant, IsFontWeight and IsLineHeight.
	/// ApplyFontPatternRules tests for it before calling any of these, so the classifiers never
	/// decide that token there.
	/// </summary>
	static bool IsFontStyle(string token) {
		switch (token) {
			case var _ when token == StringTable.bvwc(-1060920673):
			case var _ when token == StringTable.bvwc(-1061012032):
			case var _ when token == StringTable.bvwc(-1061012209):
				return true;
		}

		return false;
	}

	static bool IsFontVariant(string token) {
		switch (token) {
			case var _ when token == StringTable.bvwc(-1060920673):
			case var _ when token == StringTable.bvwc(-1060915157):
				return true;
		}

		return false;
	}

	/// <summary>
	/// Any token that TokenParser.TryParseInt accepts also counts as a weight. The weight check
	/// runs before the size check, so such a token is taken as a weight.
	/// </summary>
	static bool IsFontWeight(string token) {
		switch (token) {
			case var _ when token == StringTable.bvwc(-1060920673):
			case var _ when token == StringTable.bvwc(-1061015545):
			case var _ when token == StringTable.bvwc(-1060915148):
			case var _ when token == StringTable.bvwc(-1060915191):
				return true;
		}

		return TokenParser.TryParseInt(token, out int _);
	}

	/// <summary>
	/// A line height is the shared keyword, a plain number, or a number with a unit.
	/// </summary>
	static bool IsLineHeight(string token) {
		return token == StringTable.bvwc(-1060920673) || TokenParser.TryParseDouble(token, out double _) || TokenParser.TryParseDoubleWithUnit(token, out double _, out _);
	}

	/// <summary>
	/// Reads one token starting at position and leaves position just after it. An unquoted token
	/// stops at whitespace, '/' or ',' without consuming the delimiter. Example: at position 0 of
	/// "12px/1.5" the token is "12px" and position ends at 4, on the '/'. The method returns false
	/// at the end of the text or when the token is empty, which ends the caller's loop.
	/// </summary>
	static bool ReadFontToken(string text, ref int position, out string token) {
		if (position >= text.Length) {
			token = null;
			return false;
		}

		char current = text[position];
		if (current == '"' || current == '\'') {
			position++;
			if (!TokenParser.ReadUntilChar(text, ref position, out token, current))
				return false;

			// A quoted token gets a fixed prefix from the string table, so it stays
			// distinguishable from an unquoted token with the same letters.
			token = StringTable.bvwc(-1060680613) + token;
			return true;
		}

		int start = position;
		while (position < text.Length) {
			current = text[position];
			if (char.IsWhiteSpace(current) || current == '/' || current == ',')
				break;

			position++;
		}

		token = text.Substring(start, position - start);
		return token.Length > 0;
	}

	/// <summary>
	/// Sets the same six properties as ApplySecondSystemFont; only the values of the fourth and
	/// fifth properties differ. It writes straight to properties and does not use the values table.
	/// </summary>
	static void ApplyFirstSystemFont(PropertySet2 properties, ConfigContext context) {
		properties.SetValue(StringTable.bvwc(-1060878609), StringTable.bvwc(-1060920673), context);
		properties.SetValue(StringTable.bvwc(-1060878600), StringTable.bvwc(-1060920673), context);
		properties.SetValue(StringTable.bvwc(-1060880625), StringTable.bvwc(-1060920673), context);
		properties.SetValue(StringTable.bvwc(-1060880431), StringTable.bvwc(-1060915169), context);
		properties.SetValue(StringTable.bvwc(-1060878709), StringTable.bvwc(-1060856200), context);
		properties.SetValue(StringTable.bvwc(-1060915182), StringTable.bvwc(-1060920673), context);
	}

	static void ApplySecondSystemFont(PropertySet2 properties, ConfigContext context) {
		properties.SetValue(StringTable.bvwc(-1060878609), StringTable.bvwc(-1060920673), context);
		properties.SetValue(StringTable.bvwc(-1060878600), StringTable.bvwc(-1060920673), context);
		properties.SetValue(StringTable.bvwc(-1060880625), StringTable.bvwc(-1060920673), context);
		properties.SetValue(StringTable.bvwc(-1060880431), StringTable.bvwc(-1060915076), context);
		properties.SetValue(StringTable.bvwc(-1060878709), StringTable.bvwc(-1060915081), context);
		properties.SetValue(StringTable.bvwc(-1060915182), StringTable.bvwc(-1060920673), context);
	}

	/// <summary>
	/// Works in three stages. First, six whole-text keywords select one of the preset setters.
	/// Second, TokenParser.TryDispatchKeyword gets a chance to handle the text using the table's
	/// keys. Third, the text is tokenized. Each token is tested in a fixed order: shared keyword,
	/// style, variant, weight, size, and otherwise family. Whenever values.bdth returns false, the
	/// method returns without writing anything.
	/// </summary>
	public static void ApplyFontPatternRules(string text, PropertySet2 properties, ConfigContext context) {
		switch (text) {
			case var _ when text == StringTable.bvwc(-1060918235):
			case var _ when text == StringTable.bvwc(-1060915136):
			case var _ when text == StringTable.bvwc(-1060915109):
				ApplyFirstSystemFont(properties, context);
				return;
			case var _ when text == StringTable.bvwc(-1060886639):
			case var _ when text == StringTable.bvwc(-1060914779):
			case var _ when text == StringTable.bvwc(-1060914767):
				ApplySecondSystemFont(properties, context);
				return;
		}

		// Every slot starts as null. The table's keys also form the key list passed to
		// TryDispatchKeyword.
		var values = new NameTable2 {
			{ StringTable.bvwc(-1060878609), (string) null },
			{ StringTable.bvwc(-1060878634), (string) null },
			{ StringTable.bvwc(-1060878600), (string) null },
			{ StringTable.bvwc(-1060880431), (string) null },
			{ StringTable.bvwc(-1060915182), (string) null },
			{ StringTable.bvwc(-1060878709), (string) null }
		};

		if (TokenParser.TryDispatchKeyword(text, properties, values.Keys, context))
			return;

		int position = 0;
		// The loop stops as soon as either call returns false, and collection ends there.
		while (TokenParser.SkipWhitespace(text, ref position) && ReadFontToken(text, ref position, out var token)) {
			if (token == StringTable.bvwc(-1060920673)) {
				// The && chain stops at the first slot that accepts the shared keyword, so it
				// fills the earliest free one. The parse is abandoned only when all four slots
				// reject it.
				if (!values.bdth(StringTable.bvwc(-1060878609), token)
					&& !values.bdth(StringTable.bvwc(-1060878634), token)
					&& !values.bdth(StringTable.bvwc(-1060878600), token)
					&& !values.bdth(StringTable.bvwc(-1060915182), token))
					return;
			} else if (IsFontStyle(token)) {
				if (!values.bdth(StringTable.bvwc(-1060878609), token))
					return;
			} else if (IsFontVariant(token)) {
				if (!values.bdth(StringTable.bvwc(-1060878634), token))
					return;
			} else if (IsFontWeight(token)) {
				if (!values.bdth(StringTable.bvwc(-1060878600), token))
					return;
			} else if (IsFontSize(token)) {
				if (!values.bdth(StringTable.bvwc(-1060880431), token))
					return;

				// The line height is optional and is read only when a '/' follows the size. The
				// method returns only if a token that qualifies as a line height is rejected by
				// the table.
				if (TokenParser.ExpectChar(text, ref position, '/') && TokenParser.ReadToken(text, ref position, out token, false) && IsLineHeight(token) && !values.bdth(StringTable.bvwc(-1060915182), token))
					return;
			} else {
				// A family is the first token plus any further tokens after commas, joined with a
				// separator from the string table. Either of two specific tokens after a comma
				// abandons the whole parse.
				string family = token;
				while (TokenParser.ExpectChar(text, ref position, ',') && ReadFontToken(text, ref position, out token)) {
					if (token == StringTable.bvwc(-1060878353) || token == StringTable.bvwc(-1060920527))
						return;

					family += StringTable.bvwc(-1060706604) + token;
				}

				if (!values.bdth(StringTable.bvwc(-1060878709), family))
					return;
			}
		}

		// Applied once, after every token has been accepted. Slots that no token filled are passed
		// on still null.
		properties.SetValues(values, context);
	}
}
