/*
 * Looks up family names for a font name through the native fontconfig library. The lookup parses
 * the name into a pattern, applies config substitution and then default substitution, matches a
 * font, reads the strings stored under a resource key from the match, and frees both patterns.
 * Three binding sets point at different library file names. A shared static index picks one set,
 * and the index moves to the next set whenever a library fails to load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

internal static class FontConfigNative
{
	/// <summary>
	/// Index into each delegate array below. It only ever increases, so a library name that fails
	/// to load is skipped for every later call in the process.
	/// </summary>
	private static int libraryIndex = 0;

	/// <summary>
	/// All six arrays use the same order: versioned soname, bare name, then unversioned .so. One
	/// index therefore selects a consistent binding set.
	/// </summary>
	private static readonly NameParser[] nameParsers = new NameParser[]
	{
		new NameParser(FontConfigLibVersioned.NameParse),
		new NameParser(FontConfigLibPlain.NameParse),
		new NameParser(FontConfigLibDefault.NameParse)
	};

	private static readonly ConfigSubstitutor[] configSubstitutors = new ConfigSubstitutor[]
	{
		new ConfigSubstitutor(FontConfigLibVersioned.ConfigSubstitute),
		new ConfigSubstitutor(FontConfigLibPlain.ConfigSubstitute),
		new ConfigSubstitutor(FontConfigLibDefault.ConfigSubstitute)
	};

	private static readonly DefaultSubstituter[] defaultSubstituters = new DefaultSubstituter[]
	{
		new DefaultSubstituter(FontConfigLibVersioned.DefaultSubstitute),
		new DefaultSubstituter(FontConfigLibPlain.DefaultSubstitute),
		new DefaultSubstituter(FontConfigLibDefault.DefaultSubstitute)
	};

	private static readonly FontMatcher[] fontMatchers = new FontMatcher[]
	{
		new FontMatcher(FontConfigLibVersioned.FontMatch),
		new FontMatcher(FontConfigLibPlain.FontMatch),
		new FontMatcher(FontConfigLibDefault.FontMatch)
	};

	private static readonly PatternStringGetter[] patternStringGetters = new PatternStringGetter[]
	{
		new PatternStringGetter(FontConfigLibVersioned.PatternGetString),
		new PatternStringGetter(FontConfigLibPlain.PatternGetString),
		new PatternStringGetter(FontConfigLibDefault.PatternGetString)
	};

	private static readonly PatternDestroyer[] patternDestroyers = new PatternDestroyer[]
	{
		new PatternDestroyer(FontConfigLibVersioned.PatternDestroy),
		new PatternDestroyer(FontConfigLibPlain.PatternDestroy),
		new PatternDestroyer(FontConfigLibDefault.PatternDestroy)
	};

	private static NameParser GetNameParser()
	{
		return nameParsers[libraryIndex];
	}

	private static ConfigSubstitutor GetConfigSubstitutor()
	{
		return configSubstitutors[libraryIndex];
	}

	private static DefaultSubstituter GetDefaultSubstituter()
	{
		return defaultSubstituters[libraryIndex];
	}

	private static FontMatcher GetFontMatcher()
	{
		return fontMatchers[libraryIndex];
	}

	private static PatternStringGetter GetPatternStringGetter()
	{
		return patternStringGetters[libraryIndex];
	}

	private static PatternDestroyer GetPatternDestroyer()
	{
		return patternDestroyers[libraryIndex];
	}

	/// <summary>
	/// Tries the current binding set and retries the whole lookup with the next one after a
	/// DllNotFoundException. Once all three have failed, this and every later call return false
	/// with an empty array.
	/// </summary>
	public static bool TryGetFamilies(string name, out string[] families)
	{
		// Assigned first so the out parameter is set even when no library loads.
		families = Array.Empty<string>();
		while (libraryIndex < nameParsers.Length)
		{
			try
			{
				return TryGetFamiliesCore(name, out families);
			}
			catch (DllNotFoundException)
			{
				libraryIndex++;
			}
		}
		return false;
	}

	private static bool TryGetFamiliesCore(string name, out string[] families)
	{
		families = Array.Empty<string>();
		IntPtr pattern = IntPtr.Zero;
		IntPtr match = IntPtr.Zero;
		try
		{
			// The name goes to the C function as UTF-8 bytes with a trailing zero byte.
			pattern = GetNameParser()(ToNullTerminatedUtf8(name));
			if (pattern == IntPtr.Zero)
			{
				return false;
			}
			// A zero return is treated as failure. IntPtr.Zero as config selects fontconfig's
			// current configuration, and kind 0 selects pattern substitution.
			if (GetConfigSubstitutor()(IntPtr.Zero, pattern, 0) == 0)
			{
				return false;
			}
			// Order matters: config substitution, then default substitution, then matching.
			GetDefaultSubstituter()(pattern);
			int result;
			match = GetFontMatcher()(IntPtr.Zero, pattern, out result);
			// A non-zero result code counts as no match even when a pointer came back; that
			// pointer is still freed in the finally block.
			if (match == IntPtr.Zero || result != 0)
			{
				return false;
			}
			// Succeeds only when at least one non-blank string was read.
			families = GetStrings(match, ResourceStrings.GetString(-1865398906));
			return families.Length != 0;
		}
		finally
		{
			// Runs on every exit path, including early returns and exceptions; zero handles are
			// skipped inside DestroyPatterns.
			DestroyPatterns(new IntPtr[] { match, pattern });
		}
	}

	/// <summary>
	/// Asks for index 0, 1, 2 and so on until the getter returns non-zero. Null or blank values are
	/// dropped but still advance the index. ReadUtf8 copies each value into a managed string, so
	/// the results stay valid after the match is destroyed.
	/// </summary>
	private static string[] GetStrings(IntPtr pattern, string key)
	{
		List<string> list = new List<string>();
		int index = 0;
		while (true)
		{
			IntPtr value;
			if (GetPatternStringGetter()(pattern, key, index, out value) != 0)
			{
				break;
			}
			string text = ReadUtf8(value);
			if (!string.IsNullOrWhiteSpace(text))
			{
				list.Add(text);
			}
			index++;
		}
		return list.ToArray();
	}

	/// <summary>
	/// Each handle is destroyed in its own try, so a failure on one does not stop the other from
	/// being freed; errors are ignored.
	/// </summary>
	private static void DestroyPatterns(IntPtr[] patterns)
	{
		foreach (IntPtr pattern in patterns)
		{
			try
			{
				if (pattern != IntPtr.Zero)
				{
					patternDestroyers[libraryIndex](pattern);
				}
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Example: "Arial" is 5 UTF-8 bytes, so the array has 6, and the last byte stays 0 as the
	/// terminator.
	/// </summary>
	private static byte[] ToNullTerminatedUtf8(string text)
	{
		byte[] bytes = new byte[Encoding.UTF8.GetByteCount(text) + 1];
		Encoding.UTF8.GetBytes(text, 0, text.Length, bytes, 0);
		return bytes;
	}

	/// <summary>
	/// Scans for the zero terminator to get the byte length, then decodes that many bytes as UTF-8.
	/// A null pointer gives null, and an immediate terminator gives an empty string.
	/// </summary>
	private static string ReadUtf8(IntPtr pointer)
	{
		if (pointer == IntPtr.Zero)
		{
			return null;
		}
		int length = 0;
		while (Marshal.ReadByte(pointer, length) != 0)
		{
			length++;
		}
		if (length == 0)
		{
			return string.Empty;
		}
		byte[] bytes = new byte[length];
		Marshal.Copy(pointer, bytes, 0, length);
		return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Delegate types that match the native signatures, so one call site can target any of the
	/// three binding classes.
	/// </summary>
	private delegate int PatternStringGetter(IntPtr pattern, string key, int index, out IntPtr value);

	private delegate void PatternDestroyer(IntPtr pattern);

	private delegate IntPtr NameParser(byte[] name);

	private delegate void DefaultSubstituter(IntPtr pattern);

	private delegate IntPtr FontMatcher(IntPtr config, IntPtr pattern, out int result);

	private delegate int ConfigSubstitutor(IntPtr config, IntPtr pattern, int kind);

	/// <summary>
	/// Unversioned library name, tried last.
	/// </summary>
	private static class FontConfigLibDefault
	{
		[DllImport("libfontconfig.so", EntryPoint = "FcNameParse", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr NameParse(byte[] name);

		[DllImport("libfontconfig.so", EntryPoint = "FcConfigSubstitute", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ConfigSubstitute(IntPtr config, IntPtr pattern, int kind);

		[DllImport("libfontconfig.so", EntryPoint = "FcDefaultSubstitute", CallingConvention = CallingConvention.Cdecl)]
		public static extern void DefaultSubstitute(IntPtr pattern);

		[DllImport("libfontconfig.so", EntryPoint = "FcFontMatch", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FontMatch(IntPtr config, IntPtr pattern, out int result);

		[DllImport("libfontconfig.so", EntryPoint = "FcPatternGetString", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PatternGetString(IntPtr pattern, [MarshalAs(UnmanagedType.LPStr)] string key, int index, out IntPtr value);

		[DllImport("libfontconfig.so", EntryPoint = "FcPatternDestroy", CallingConvention = CallingConvention.Cdecl)]
		public static extern void PatternDestroy(IntPtr pattern);
	}

	/// <summary>
	/// Versioned soname, tried first.
	/// </summary>
	private static class FontConfigLibVersioned
	{
		[DllImport("libfontconfig.so.1", EntryPoint = "FcNameParse", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr NameParse(byte[] name);

		[DllImport("libfontconfig.so.1", EntryPoint = "FcConfigSubstitute", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ConfigSubstitute(IntPtr config, IntPtr pattern, int kind);

		[DllImport("libfontconfig.so.1", EntryPoint = "FcDefaultSubstitute", CallingConvention = CallingConvention.Cdecl)]
		public static extern void DefaultSubstitute(IntPtr pattern);

		[DllImport("libfontconfig.so.1", EntryPoint = "FcFontMatch", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FontMatch(IntPtr config, IntPtr pattern, out int result);

		[DllImport("libfontconfig.so.1", EntryPoint = "FcPatternGetString", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PatternGetString(IntPtr pattern, [MarshalAs(UnmanagedType.LPStr)] string key, int index, out IntPtr value);

		[DllImport("libfontconfig.so.1", EntryPoint = "FcPatternDestroy", CallingConvention = CallingConvention.Cdecl)]
		public static extern void PatternDestroy(IntPtr pattern);
	}

	/// <summary>
	/// Bare library name, with the prefix and suffix left to the runtime's library probing; tried
	/// second.
	/// </summary>
	private static class FontConfigLibPlain
	{
		[DllImport("fontconfig", EntryPoint = "FcNameParse", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr NameParse(byte[] name);

		[DllImport("fontconfig", EntryPoint = "FcConfigSubstitute", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ConfigSubstitute(IntPtr config, IntPtr pattern, int kind);

		[DllImport("fontconfig", EntryPoint = "FcDefaultSubstitute", CallingConvention = CallingConvention.Cdecl)]
		public static extern void DefaultSubstitute(IntPtr pattern);

		[DllImport("fontconfig", EntryPoint = "FcFontMatch", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FontMatch(IntPtr config, IntPtr pattern, out int result);

		[DllImport("fontconfig", EntryPoint = "FcPatternGetString", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PatternGetString(IntPtr pattern, [MarshalAs(UnmanagedType.LPStr)] string key, int index, out IntPtr value);

		[DllImport("fontconfig", EntryPoint = "FcPatternDestroy", CallingConvention = CallingConvention.Cdecl)]
		public static extern void PatternDestroy(IntPtr pattern);
	}
}
