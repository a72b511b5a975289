internal sealed class LanguageTag
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private HarfBuzzSharp.Language harfBuzzLanguage;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Globalization.CultureInfo exactCulture;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Globalization.CultureInfo specificCulture;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Globalization.CultureInfo resolvedCulture;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool exactCultureFailed;

	private readonly string tag;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Windows.Markup.XmlLanguage xmlLanguage;

	private LanguageTag(string tag)
	{
		this.tag = tag;
	}

	private static readonly LanguageTag rootTag = CreateTag(string.Empty, null);

	private static readonly LanguageTag fallbackTag = CreateTag(ResourceStrings.ResolveString(1898305856), null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly System.Collections.Generic.Dictionary<string, LanguageTag> predefinedTags = new System.Collections.Generic.Dictionary<string, LanguageTag>((System.Collections.Generic.IEqualityComparer<string>)System.StringComparer.Ordinal)
	{
		{ string.Empty, GetRoot() },
		{ ResourceStrings.ResolveString(1898305856), GetFallback() }
	};

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly BoundedCache<string, LanguageTag> tagCache = new BoundedCache<string, LanguageTag>(50, 0, 2147483647, 1024, null, System.StringComparer.Ordinal, null);

	/// <summary>
	/// Created lazily from the tag, so a tag never used for shaping never allocates a native
	/// HarfBuzz object.
	/// </summary>
	internal HarfBuzzSharp.Language GetHarfBuzzLanguage()
	{
		if ((object)harfBuzzLanguage == null)
		{
			HarfBuzzSharp.Language language = new HarfBuzzSharp.Language(GetTag());
			// Two threads may build a Language at once; only the first one stored is kept, and the
			// loser's native object is disposed so it is not leaked.
			if ((object)System.Threading.Interlocked.CompareExchange<HarfBuzzSharp.Language>(ref harfBuzzLanguage, language, (HarfBuzzSharp.Language)null) != null)
			{
				((HarfBuzzSharp.NativeObject)language).Dispose();
			}
		}
		return harfBuzzLanguage;
	}

	public static LanguageTag GetRoot()
	{
		return rootTag;
	}

	public static LanguageTag GetFallback()
	{
		return fallbackTag;
	}

	internal static LanguageTag GetInstalledUILanguage()
	{
		try
		{
			return (System.Globalization.CultureInfo.InstalledUICulture != null) ? FromTag(System.Globalization.CultureInfo.InstalledUICulture.ToString()) : GetRoot();
		}
		catch (System.ArgumentException)
		{
			return GetRoot();
		}
	}

	public string GetTag()
	{
		return tag;
	}

	internal LanguageFallbacks GetFallbacks()
	{
		return new LanguageFallbacks(this);
	}

	public static LanguageTag FromTag(string tag)
	{
		Guard.ThrowIfNull(tag, ResourceStrings.ResolveString(1898197681));
		string normalized = NormalizeTag(tag);
		// The root and fallback tags always come from the dictionary, so they stay single
		// instances and never enter the bounded cache, where they could be evicted.
		if (!predefinedTags.TryGetValue(normalized, out var value))
		{
			// The factory delegate is cached in a static field so each lookup does not allocate a
			// new one.
			value = tagCache.GetOrAdd<object>(normalized, FactoryHolder.Factory ?? (FactoryHolder.Factory = CreateTag), null);
		}
		return value;
	}

	private static LanguageTag CreateTag(string tag, object state)
	{
		// The empty tag is the root and skips validation, because ValidateSubtag reads the first
		// character without a length check.
		if (tag.Length > 0)
		{
			int position = 0;
			int separator = ValidateSubtag(tag, ref position, isFirst: true);
			while (separator != -1)
			{
				position++;
				separator = ValidateSubtag(tag, ref position, isFirst: false);
			}
		}
		return new LanguageTag(tag);
	}

	private LanguageTag GetParentTag()
	{
		return FromTag(TrimLastSubtag(GetTag()));
	}

	private System.Globalization.CultureInfo GetExactCultureInfo()
	{
		if (exactCulture == null)
		{
			string text = GetTag();
			// This tag maps to the invariant culture, which is looked up by the empty tag.
			if (string.CompareOrdinal(text, ResourceStrings.ResolveString(1898287582)) == 0)
			{
				text = string.Empty;
			}
			try
			{
				exactCulture = GetCultureByTag(text);
			}
			catch (System.ArgumentException innerException)
			{
				// Records the failure so TryGetExactCultureInfo does not retry, and throw again,
				// on every call.
				exactCultureFailed = true;
				throw new System.InvalidOperationException(ExceptionMessages.kxf(text), innerException);
			}
		}
		return exactCulture;
	}

	private System.Globalization.CultureInfo GetSpecificCultureInfo()
	{
		if (specificCulture == null)
		{
			// The root tag and the tag that maps to invariant have no specific culture of their
			// own, so the exact culture is used.
			if (GetTag().Length == 0 || string.CompareOrdinal(GetTag(), ResourceStrings.ResolveString(1898287582)) == 0)
			{
				specificCulture = GetExactCultureInfo();
			}
			else
			{
				System.Globalization.CultureInfo cultureInfo = ResolveCultureInfo();
				if (cultureInfo.IetfLanguageTag.Length == 0)
				{
					throw new System.InvalidOperationException(ExceptionMessages.kxg(GetTag()));
				}
				if (!cultureInfo.IsNeutralCulture)
				{
					specificCulture = cultureInfo;
				}
				else
				{
					try
					{
						cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(cultureInfo.Name);
						specificCulture = GetCultureByTag(cultureInfo.IetfLanguageTag);
					}
					catch (System.ArgumentException innerException)
					{
						throw new System.InvalidOperationException(ExceptionMessages.kxg(GetTag()), innerException);
					}
				}
			}
		}
		return specificCulture;
	}

	public System.Globalization.CultureInfo ResolveCultureInfo()
	{
		if (resolvedCulture == null)
		{
			if (!TryGetExactCultureInfo(out var culture))
			{
				// Trims one subtag at a time until a culture resolves. When the tag runs out, the
				// invariant culture ends the loop, so this never throws.
				string text = GetTag();
				do
				{
					text = TrimLastSubtag(text);
					if (text == null)
					{
						culture = System.Globalization.CultureInfo.InvariantCulture;
						continue;
					}
					try
					{
						culture = GetCultureByTag(text);
					}
					catch (System.ArgumentException)
					{
					}
				}
				while (culture == null);
			}
			resolvedCulture = culture;
		}
		return resolvedCulture;
	}

	private bool TryGetExactCultureInfo(out System.Globalization.CultureInfo culture)
	{
		if (exactCulture == null && !exactCultureFailed)
		{
			try
			{
				culture = GetExactCultureInfo();
			}
			catch (System.InvalidOperationException)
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

	internal bool Matches(LanguageTag other)
	{
		if (IsPrefixOf(other.GetTag()))
		{
			return true;
		}
		// When there is no direct prefix match, the other tag's resolved culture and its parents
		// are tried.
		return Matches(other.ResolveCultureInfo());
	}

	private bool Matches(System.Globalization.CultureInfo culture)
	{
		Guard.ThrowIfNull(culture, ResourceStrings.ResolveString(1898197727));
		// The walk is capped at 32 steps, and also stops at invariant or at a culture that is its
		// own parent, so a cyclic parent chain cannot loop forever.
		for (int i = 0; i < 32; i++)
		{
			if (IsPrefixOf(culture.IetfLanguageTag))
			{
				return true;
			}
			System.Globalization.CultureInfo parent = culture.Parent;
			if (parent == null || parent.Equals(System.Globalization.CultureInfo.InvariantCulture) || (object)parent == culture)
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

	private bool IsPrefixOf(string other)
	{
		string text = GetTag();
		if (!other.StartsWith(text, System.StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}
		// A prefix matches only at a subtag boundary: "en" matches "en-us" but not "eng". The
		// empty tag matches everything.
		return text.Length == 0 || text.Length == other.Length || other[text.Length] == '-';
	}

	/// <summary>
	/// Lowercases ASCII letters only and rejects anything outside a-z, A-Z, 0-9 and '-'. The copy
	/// is made only on the first uppercase letter, so an already-lowercase tag is returned as the
	/// same instance.
	/// </summary>
	private static string NormalizeTag(string tag)
	{
		char[] array = null;
		for (int i = 0; i < tag.Length; i++)
		{
			char c = tag[i];
			if (c == '-' || c >= '0' && c <= '9' || c >= 'a' && c <= 'z')
			{
				if (array != null)
				{
					array[i] = c;
				}
				continue;
			}
			if (c >= 'A' && c <= 'Z')
			{
				if (array == null)
				{
					array = new char[tag.Length];
					tag.CopyTo(0, array, 0, i);
				}
				array[i] = (char)(c + 32);
				continue;
			}
			throw new System.ArgumentException(ExceptionMessages.kxe(tag), ResourceStrings.ResolveString(1898197709));
		}
		if (array != null)
		{
			return new string(array);
		}
		return tag;
	}

	private static int ValidateSubtag(string tag, ref int position, bool isFirst)
	{
		// The first character of every subtag must be a letter; later subtags may also start with
		// a digit.
		char c2 = tag[position++];
		bool flag = c2 >= 'a' && c2 <= 'z';
		if (!flag && !isFirst)
		{
			flag = c2 >= '0' && c2 <= '9';
		}
		if (!flag)
		{
			throw new System.ArgumentException(ExceptionMessages.kxe(tag), ResourceStrings.ResolveString(1898197696));
		}
		// num counts the characters of the current subtag; more than 8 rejects it, so "abcdefghi"
		// fails while "abcdefgh" passes.
		int num = 1;
		while (position < tag.Length)
		{
			c2 = tag[position];
			num++;
			flag = c2 >= 'a' && c2 <= 'z';
			if (!flag && !isFirst)
			{
				flag = c2 >= '0' && c2 <= '9';
			}
			if (!flag)
			{
				if (c2 != '-')
				{
					throw new System.ArgumentException(ExceptionMessages.kxe(tag), ResourceStrings.ResolveString(1898197755));
				}
				// Any non-negative value means another subtag follows; the caller only checks for
				// -1 and steps position past the '-'.
				return c2;
			}
			if (num > 8)
			{
				throw new System.ArgumentException(ExceptionMessages.kxe(tag), ResourceStrings.ResolveString(1898197742));
			}
			position++;
		}
		// Catches an over-long final subtag, which ends at the string end rather than at a '-'.
		if (num > 8)
		{
			throw new System.ArgumentException(ExceptionMessages.kxe(tag), ResourceStrings.ResolveString(1898197729));
		}
		return -1;
	}

	/// <summary>
	/// Drops the last subtag: "en-us" gives "en", "en" gives "", and "" gives null, which ends the
	/// parent walk.
	/// </summary>
	private static string TrimLastSubtag(string tag)
	{
		if (tag.Length == 0)
		{
			return null;
		}
		int num = tag.Length - 1;
		while (tag[num] != '-' && num > 0)
		{
			num--;
		}
		return tag.Substring(0, num);
	}

	private static System.Globalization.CultureInfo GetCultureByTag(string tag)
	{
		return System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(tag);
	}

	internal System.Windows.Markup.XmlLanguage GetXmlLanguage()
	{
		if ((object)xmlLanguage == null)
		{
			xmlLanguage = System.Windows.Markup.XmlLanguage.GetLanguage(GetTag());
		}
		return xmlLanguage;
	}

	internal readonly struct LanguageFallbacks : System.Collections.Generic.IEnumerable<LanguageTag>, System.Collections.IEnumerable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly LanguageTag tag;

		public LanguageFallbacks(LanguageTag tag)
		{
			this.tag = tag;
		}

		public LanguageFallbackEnumerator GetFallbackEnumerator()
		{
			return new LanguageFallbackEnumerator(tag);
		}

		System.Collections.Generic.IEnumerator<LanguageTag> System.Collections.Generic.IEnumerable<LanguageTag>.GetEnumerator()
		{
			return GetFallbackEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetFallbackEnumerator();
		}
	}

	internal struct LanguageFallbackEnumerator : System.Collections.Generic.IEnumerator<LanguageTag>, System.Collections.IEnumerator, System.IDisposable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly LanguageTag start;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private LanguageTag current;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool beforeFirst;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool finished;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int remainingCultureSteps;

		public LanguageFallbackEnumerator(LanguageTag tag)
		{
			start = tag;
			current = tag;
			finished = false;
			beforeFirst = true;
			remainingCultureSteps = 32;
		}

		public void Reset()
		{
			current = start;
			finished = false;
			beforeFirst = true;
			remainingCultureSteps = 32;
		}

		public LanguageTag Current
		{
			get
			{
				if (beforeFirst)
				{
					throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898197609));
				}
				if (finished)
				{
					throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898197645));
				}
				return current;
			}
		}

		public bool MoveNext()
		{
			if (beforeFirst)
			{
				beforeFirst = false;
				return true;
			}
			// The root tag is the last element; the chain always ends there.
			if (current.GetTag().Length == 0)
			{
				beforeFirst = false;
				finished = true;
				return false;
			}
			LanguageTag result = current.GetParentTag();
			System.Globalization.CultureInfo cultureInfo = null;
			// Culture-parent hops are limited to 32, after which only plain subtag trimming is
			// used.
			if (remainingCultureSteps > 0)
			{
				if (current.TryGetExactCultureInfo(out cultureInfo))
				{
					cultureInfo = cultureInfo.Parent;
				}
				else
				{
					cultureInfo = null;
				}
			}
			if (cultureInfo == null)
			{
				current = result;
				beforeFirst = false;
				return true;
			}
			LanguageTag cultureParent = FromTag(cultureInfo.IetfLanguageTag);
			// When the culture parent is a prefix of the trimmed tag, trimming is used so that no
			// level is skipped. Otherwise the culture parent is followed, for example to a
			// script-based parent that trimming cannot reach.
			if (cultureParent.IsPrefixOf(result.GetTag()))
			{
				current = result;
				beforeFirst = false;
				return true;
			}
			remainingCultureSteps--;
			current = cultureParent;
			beforeFirst = false;
			return true;
		}

		public void Dispose()
		{
		}

		object System.Collections.IEnumerator.Current => Current;
	}

	private static class FactoryHolder
	{
		public static System.Func<string, object, LanguageTag> Factory;
	}
}
