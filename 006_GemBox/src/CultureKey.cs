/*
 * Turns language tags into shared, validated CultureKey objects and resolves each one lazily to a
 * .NET CultureInfo and a HarfBuzz Language. GetOrCreate lowercases the tag, returns the fixed root
 * or invariant key on a match, and otherwise asks the LRU cache, whose factory Create checks
 * subtag syntax. GetFallbackCulture strips trailing subtags until a culture resolves.
 * FallbackSequence yields a key and its ancestors, mixing tag truncation with CultureInfo.Parent.
 * Only the HarfBuzz language is published atomically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using HarfBuzzSharp;


internal sealed class CultureKey
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Language harfBuzzLanguage;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CultureInfo exactCulture;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CultureInfo fallbackCulture;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool exactCultureFailed;

	private readonly string tag;

	private CultureKey(string ietfLanguageTagTrimmed)
	{
		tag = ietfLanguageTagTrimmed;
	}

	/// <summary>
	/// root and invariant must stay declared above knownKeys. Static initializers run in text
	/// order, so moving them below would put null values into the dictionary.
	/// </summary>
	private static readonly CultureKey root = Create(string.Empty, null);

	private static readonly CultureKey invariant = Create(ResourceStrings.GetString(-1865311276), null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<string, CultureKey> knownKeys = new Dictionary<string, CultureKey>(StringComparer.Ordinal)
	{
		{ string.Empty, GetRoot() },
		{ ResourceStrings.GetString(-1865311276), GetInvariant() }
	};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly LruCache<string, CultureKey> cache = new LruCache<string, CultureKey>(50, 0, int.MaxValue, 1024, null, StringComparer.Ordinal, null);

	internal Language GetHarfBuzzLanguage()
	{
		if (harfBuzzLanguage == null)
		{
			Language value = new Language(GetTag());
			// Two threads may both build a Language. The one that loses the CompareExchange
			// disposes its own copy, and every caller returns the stored winner.
			if (Interlocked.CompareExchange(ref harfBuzzLanguage, value, null) != null)
			{
				((NativeObject)value).Dispose();
			}
		}
		return harfBuzzLanguage;
	}

	public static CultureKey GetRoot()
	{
		return root;
	}

	public static CultureKey GetInvariant()
	{
		return invariant;
	}

	internal static CultureKey GetInstalled()
	{
		try
		{
			// CultureInfo.ToString gives a name such as "en-US", which GetOrCreate normalizes to
			// "en-us". A name it rejects with ArgumentException falls back to the root key.
			return (CultureInfo.InstalledUICulture != null) ? GetOrCreate(CultureInfo.InstalledUICulture.ToString()) : GetRoot();
		}
		catch (ArgumentException)
		{
			return GetRoot();
		}
	}

	public string GetTag()
	{
		return tag;
	}

	internal FallbackSequence EnumerateFallbacks()
	{
		return new FallbackSequence(this);
	}

	public static CultureKey GetOrCreate(string ietfLanguageTag)
	{
		ArgumentValidator.NotNull(ietfLanguageTag, ResourceStrings.GetString(-1865151084));
		string stringifiedIetfLanguageTag = Normalize(ietfLanguageTag);
		if (!knownKeys.TryGetValue(stringifiedIetfLanguageTag, out var value))
		{
			value = cache.boos<object>(stringifiedIetfLanguageTag, Create, null);
		}
		return value;
	}

	private static CultureKey Create(string ietfLanguageTag, object state)
	{
		// The empty root tag skips validation. The first subtag must be letters only and later
		// subtags letters or digits, each one to eight characters long. ReadSubtag returns '-'
		// while a separator follows and -1 at the end, and index++ steps over the '-'. An empty
		// subtag, as in "en--us", is rejected.
		if (ietfLanguageTag.Length > 0)
		{
			int index = 0;
			int separator = ReadSubtag(ietfLanguageTag, ref index, true);
			while (separator != -1)
			{
				index++;
				separator = ReadSubtag(ietfLanguageTag, ref index, false);
			}
		}
		return new CultureKey(ietfLanguageTag);
	}

	private CultureKey GetParent()
	{
		return GetOrCreate(GetParentTag(GetTag()));
	}

	private CultureInfo GetExactCulture()
	{
		if (exactCulture == null)
		{
			string ietfLanguageTag = GetTag();
			if (string.CompareOrdinal(ietfLanguageTag, ResourceStrings.GetString(-1865328370)) == 0)
			{
				ietfLanguageTag = string.Empty;
			}
			try
			{
				exactCulture = FindCulture(ietfLanguageTag);
			}
			catch (ArgumentException innerException)
			{
				exactCultureFailed = true;
				throw new InvalidOperationException(ErrorMessages.FormatValueMessage(ietfLanguageTag), innerException);
			}
		}
		return exactCulture;
	}

	public CultureInfo GetFallbackCulture()
	{
		if (fallbackCulture == null)
		{
			if (!TryGetExactCulture(out var cultureInfo))
			{
				string text = GetTag();
				// If "de-ch-x1" fails, "de-ch", then "de", then "" are tried. Once GetParentTag
				// returns null, the continue jumps to the loop test with InvariantCulture set,
				// which ends the loop.
				do
				{
					text = GetParentTag(text);
					if (text == null)
					{
						cultureInfo = CultureInfo.InvariantCulture;
						continue;
					}
					try
					{
						cultureInfo = FindCulture(text);
					}
					catch (ArgumentException)
					{
					}
				}
				while (cultureInfo == null);
			}
			fallbackCulture = cultureInfo;
		}
		return fallbackCulture;
	}

	private bool TryGetExactCulture(out CultureInfo culture)
	{
		// After a failure exactCulture stays null and the flag is set, so the else branch returns
		// null without another lookup.
		if (exactCulture == null && !exactCultureFailed)
		{
			try
			{
				culture = GetExactCulture();
			}
			catch (InvalidOperationException)
			{
				culture = null;
			}
		}
		else
		{
			culture = exactCulture;
		}
		return culture != null;
	}

	internal bool IsAncestorOf(CultureKey other)
	{
		if (Matches(other.GetTag()))
		{
			return true;
		}
		return IsAncestorOf(other.GetFallbackCulture());
	}

	private bool IsAncestorOf(CultureInfo culture)
	{
		ArgumentValidator.NotNull(culture, ResourceStrings.GetString(-1865151090));
		// Checks at most 32 cultures. The walk also stops before InvariantCulture and on a culture
		// that is its own parent.
		for (int i = 0; i < 32; i++)
		{
			if (Matches(culture.IetfLanguageTag))
			{
				return true;
			}
			CultureInfo parent = culture.Parent;
			if (parent == null || parent.Equals(CultureInfo.InvariantCulture) || parent == culture)
			{
				break;
			}
			culture = parent;
		}
		return false;
	}

	public override string ToString()
	{
		return GetTag();
	}

	private bool Matches(string value)
	{
		string prefix = GetTag();
		if (!value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}
		// Matches a prefix on a subtag boundary, ignoring case: "en" matches "en" and "en-us" but
		// not "eng", and the empty root tag matches every tag.
		return prefix.Length == 0 || prefix.Length == value.Length || value[prefix.Length] == '-';
	}

	private static string Normalize(string value)
	{
		// The copy is made only at the first uppercase letter, with the characters before it
		// copied over. Lowercase ASCII letters, digits and '-' pass through unchanged, and any
		// other character throws.
		char[] array = null;
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (c == '-' || (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z'))
			{
				if (array != null)
				{
					array[i] = c;
				}
			}
			else
			{
				if (c < 'A' || c > 'Z')
				{
					throw new ArgumentException(ErrorMessages.FormatNameMessage(value), ResourceStrings.GetString(-1865150992));
				}
				if (array == null)
				{
					array = new char[value.Length];
					value.CopyTo(0, array, 0, i);
				}
				array[i] = (char)(c + 32);
			}
		}
		if (array != null)
		{
			return new string(array);
		}
		return value;
	}

	private static int ReadSubtag(string ietfLanguageTag, ref int index, bool lettersOnly)
	{
		char c = ietfLanguageTag[index++];
		bool flag = c >= 'a' && c <= 'z';
		if (!flag && !lettersOnly)
		{
			flag = c >= '0' && c <= '9';
		}
		if (!flag)
		{
			throw new ArgumentException(ErrorMessages.FormatNameMessage(ietfLanguageTag), ResourceStrings.GetString(-1865151003));
		}
		// i counts the characters read so far, so a ninth letter or digit throws. A '-' returns
		// before the length check, so "abcdefgh-x" passes.
		int i = 1;
		for (; index < ietfLanguageTag.Length; index++)
		{
			c = ietfLanguageTag[index];
			i++;
			flag = c >= 'a' && c <= 'z';
			if (!flag && !lettersOnly)
			{
				flag = c >= '0' && c <= '9';
			}
			if (!flag)
			{
				if (c != '-')
				{
					throw new ArgumentException(ErrorMessages.FormatNameMessage(ietfLanguageTag), ResourceStrings.GetString(-1865150998));
				}
				return c;
			}
			if (i > 8)
			{
				throw new ArgumentException(ErrorMessages.FormatNameMessage(ietfLanguageTag), ResourceStrings.GetString(-1865151009));
			}
		}
		if (i > 8)
		{
			throw new ArgumentException(ErrorMessages.FormatNameMessage(ietfLanguageTag), ResourceStrings.GetString(-1865151036));
		}
		return -1;
	}

	private static string GetParentTag(string value)
	{
		if (value.Length == 0)
		{
			return null;
		}
		int index = value.Length - 1;
		// Scans back to the last '-': "en-us" gives "en". For "en", index runs down to 0 and gives
		// "", whose parent is null.
		for (; value[index] != '-' && index > 0; index--)
		{
		}
		return value.Substring(0, index);
	}

	private static CultureInfo FindCulture(string ietfLanguageTag)
	{
		return CultureInfo.GetCultureInfoByIetfLanguageTag(ietfLanguageTag);
	}

	internal struct ElementClassEnumerator : IEnumerator<CultureKey>, IEnumerator, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly CultureKey start;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CultureKey current;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool notStarted;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool finished;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int remainingCultureSteps;

		public ElementClassEnumerator(CultureKey start)
		{
			this.start = start;
			current = start;
			finished = false;
			notStarted = true;
			remainingCultureSteps = 32;
		}

		public void Reset()
		{
			current = start;
			finished = false;
			notStarted = true;
			remainingCultureSteps = 32;
		}

		public CultureKey Current
		{
			get
			{
				if (notStarted)
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1865151140));
				}
				if (finished)
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1865151056));
				}
				return current;
			}
		}

		public bool MoveNext()
		{
			// The first call yields start itself, and the call after the empty-tag key ends the
			// sequence.
			if (notStarted)
			{
				notStarted = false;
				return true;
			}
			if (current.GetTag().Length == 0)
			{
				notStarted = false;
				finished = true;
				return false;
			}
			// The tag parent is the default next step. While culture steps remain and this key
			// resolves, its CultureInfo.Parent is weighed against it.
			CultureKey parent = current.GetParent();
			CultureInfo parentCulture = null;
			if (remainingCultureSteps > 0)
			{
				if (current.TryGetExactCulture(out parentCulture))
				{
					parentCulture = parentCulture.Parent;
				}
				else
				{
					parentCulture = null;
				}
			}
			if (parentCulture == null)
			{
				current = parent;
				notStarted = false;
				return true;
			}
			CultureKey cultureParent = GetOrCreate(parentCulture.IetfLanguageTag);
			// If the culture parent's tag is a prefix of the tag parent, the tag walk is kept; an
			// InvariantCulture parent maps to the empty root key, which matches every tag.
			// Otherwise the walk jumps, for example from "zh-tw" to a culture parent "zh-hant"
			// that "zh" does not start with.
			if (cultureParent.Matches(parent.GetTag()))
			{
				current = parent;
				notStarted = false;
				return true;
			}
			// Each jump spends one of 32 steps. After that only tag truncation is used, and it
			// always shortens the tag, so the walk ends.
			remainingCultureSteps--;
			current = cultureParent;
			notStarted = false;
			return true;
		}

		public void Dispose()
		{
		}

		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}
	}

	internal readonly struct FallbackSequence : IEnumerable<CultureKey>, IEnumerable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly CultureKey start;

		public FallbackSequence(CultureKey start)
		{
			this.start = start;
		}

		public ElementClassEnumerator GetEnumerator()
		{
			return new ElementClassEnumerator(start);
		}

		IEnumerator<CultureKey> IEnumerable<CultureKey>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
