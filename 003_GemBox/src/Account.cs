/*
 * Represents a normalized language tag and resolves it to .NET cultures, a HarfBuzz language and a
 * chain of fallback tags. FromTag lowercases the input and checks each '-'-separated subtag. It
 * returns an instance from a small dictionary of known tags or from a bounded cache. Cultures, the
 * fallback culture and the HarfBuzz language are created lazily on first use and kept in the
 * instance. Matching and the fallback enumerator both walk upward, either by trimming the last
 * subtag or by following CultureInfo.Parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

internal sealed class Account
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private HarfBuzzSharp.Language? language;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CultureInfo? culture;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CultureInfo? fallbackCulture;

	/// <summary>
	/// Set once the culture lookup for this tag has thrown, so TryGetCulture answers from the flag
	/// instead of repeating the failing lookup.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool cultureFailed;

	private readonly string tag;

	private Account(string tag)
	{
		this.tag = tag;
	}

	/// <summary>
	/// emptyTag and fallbackTag must stay above knownTags: static initializers run in textual
	/// order, and the dictionary reads them through GetEmptyTag and GetFallbackTag, which would
	/// return null if these fields were declared later.
	/// </summary>
	private static readonly Account emptyTag = Create(string.Empty, null);
	private static readonly Account fallbackTag = Create(StringTable.GetLabel(-535812688), null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<string, Account> knownTags = new Dictionary<string, Account>(StringComparer.Ordinal)
	{
		{ string.Empty, GetEmptyTag() },
		{ StringTable.GetLabel(-535812688), GetFallbackTag() },
	};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BoundedCache<string, Account> cache = new BoundedCache<string, Account>(50, 0, int.MaxValue, 1024, null, StringComparer.Ordinal, null);

	/// <summary>
	/// Several threads may each build a Language; CompareExchange publishes only the first, and any
	/// thread that loses disposes its own instance so only one survives.
	/// </summary>
	internal HarfBuzzSharp.Language GetHarfBuzzLanguage()
	{
		if (this.language is null)
		{
			var created = new HarfBuzzSharp.Language(this.GetTag());
			if (Interlocked.CompareExchange(ref this.language, created, null) is not null)
				created.Dispose();
		}

		return this.language!;
	}

	public static Account GetEmptyTag() => emptyTag;

	public static Account GetFallbackTag() => fallbackTag;

	/// <summary>
	/// Uses the installed UI culture's name; if that name fails normalization or validation with
	/// ArgumentException, the empty tag is returned instead.
	/// </summary>
	internal static Account FromInstalledUICulture()
	{
		try
		{
			return CultureInfo.InstalledUICulture != null ? FromTag(CultureInfo.InstalledUICulture.ToString()) : GetEmptyTag();
		}
		catch (ArgumentException)
		{
			return GetEmptyTag();
		}
	}

	public string GetTag() => this.tag;

	internal FallbackChain GetFallbackChain() => new FallbackChain(this);

	/// <summary>
	/// Normalizing first makes differently cased inputs share one key, e.g. "EN-us" and "en-US"
	/// both become "en-us". Known tags bypass the cache; others go to the bounded cache together
	/// with Create, which holds the subtag validation.
	/// </summary>
	public static Account FromTag(string tag)
	{
		ArgumentGuard.ThrowIfNull(tag, StringTable.GetLabel(-535394007));

		var normalized = Normalize(tag);
		if (!knownTags.TryGetValue(normalized, out var result))
			result = cache.bwdn<object?>(normalized, Create, null);

		return result;
	}

	/// <summary>
	/// Validation only. The first subtag must be letters, later ones letters or digits, each at
	/// most 8 characters; the empty tag skips the checks. E.g. "en-us" passes, while "1a" and
	/// "en-toolongsub" throw ArgumentException.
	/// </summary>
	private static Account Create(string tag, object? state)
	{
		if (tag.Length > 0)
		{
			var index = 0;
			var separator = ValidateSubtag(tag, ref index, true);
			while (separator != -1)
			{
				index++;
				separator = ValidateSubtag(tag, ref index, false);
			}
		}

		return new Account(tag);
	}

	private Account GetParent() => FromTag(TrimLastSubtag(this.GetTag())!);

	private CultureInfo GetCulture()
	{
		if (this.culture == null)
		{
			var name = this.GetTag();
			if (string.CompareOrdinal(name, StringTable.GetLabel(-535760366)) == 0)
				name = string.Empty;

			try
			{
				this.culture = GetCultureByTag(name);
			}
			catch (ArgumentException ex)
			{
				this.cultureFailed = true;
				throw new InvalidOperationException(ResourceMessages.biea(name), ex);
			}
		}

		return this.culture;
	}

	/// <summary>
	/// Uses the tag's own culture if it resolves, otherwise trims subtags one at a time. E.g. for
	/// "xx-yy-zz" it tries "xx-yy", "xx" and then the empty name, takes the first that resolves,
	/// and falls back to the invariant culture if none does.
	/// </summary>
	public CultureInfo GetFallbackCulture()
	{
		if (this.fallbackCulture == null)
		{
			if (!this.TryGetCulture(out var result))
			{
				var name = this.GetTag();
				do
				{
					name = TrimLastSubtag(name!);
					if (name == null)
					{
						result = CultureInfo.InvariantCulture;
					}
					else
					{
						try
						{
							result = GetCultureByTag(name);
						}
						catch (ArgumentException)
						{
						}
					}
				} while (result == null);
			}

			this.fallbackCulture = result;
		}

		return this.fallbackCulture;
	}

	private bool TryGetCulture(out CultureInfo? result)
	{
		if (this.culture == null && !this.cultureFailed)
		{
			try
			{
				result = this.GetCulture();
			}
			catch (InvalidOperationException)
			{
				result = null;
			}
		}
		else
		{
			result = this.culture;
		}

		return result != null;
	}

	internal bool Matches(Account other)
	{
		if (this.IsPrefixOf(other.GetTag()))
			return true;

		return this.Matches(other.GetFallbackCulture());
	}

	private bool Matches(CultureInfo culture)
	{
		ArgumentGuard.ThrowIfNull(culture, StringTable.GetLabel(-535393953));

		for (var i = 0; i < 32; i++)
		{
			if (this.IsPrefixOf(culture.IetfLanguageTag))
				return true;

			var parent = culture.Parent;
			if (parent == null || parent.Equals(CultureInfo.InvariantCulture) || ReferenceEquals(parent, culture))
				break;

			culture = parent;
		}

		return false;
	}

	public override string ToString() => this.GetTag();

	/// <summary>
	/// Case-insensitive prefix test that accepts only whole subtags: "en" is a prefix of "en-us"
	/// and of "en" but not of "eng", and the empty tag is a prefix of every tag.
	/// </summary>
	private bool IsPrefixOf(string other)
	{
		var prefix = this.GetTag();
		if (!other.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			return false;

		return prefix.Length == 0 || prefix.Length == other.Length || other[prefix.Length] == '-';
	}

	private static string Normalize(string tag)
	{
		char[]? chars = null;
		for (var i = 0; i < tag.Length; i++)
		{
			var ch = tag[i];
			if (ch == '-' || (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'z'))
			{
				if (chars != null)
					chars[i] = ch;
			}
			else if (ch >= 'A' && ch <= 'Z')
			{
				if (chars == null)
				{
					chars = new char[tag.Length];
					tag.CopyTo(0, chars, 0, i);
				}

				chars[i] = (char)(ch + 32);
			}
			else
			{
				throw new ArgumentException(ResourceMessages.bidz(tag), StringTable.GetLabel(-535393971));
			}
		}

		return chars != null ? new string(chars) : tag;
	}

	/// <summary>
	/// Reads one subtag from index. It returns '-' with index left on that separator, or -1 at the
	/// end of the tag. Only lowercase letters count as letters, so input must already be
	/// normalized. The length counter includes each character read, so subtags of up to 8
	/// characters pass.
	/// </summary>
	private static int ValidateSubtag(string tag, ref int index, bool isPrimary)
	{
		var ch = tag[index++];
		var valid = ch >= 'a' && ch <= 'z';
		if (!valid && !isPrimary)
			valid = ch >= '0' && ch <= '9';

		if (!valid)
			throw new ArgumentException(ResourceMessages.bidz(tag), StringTable.GetLabel(-535393928));

		var length = 1;
		while (index < tag.Length)
		{
			ch = tag[index];
			length++;
			valid = ch >= 'a' && ch <= 'z';
			if (!valid && !isPrimary)
				valid = ch >= '0' && ch <= '9';

			if (!valid)
			{
				if (ch != '-')
					throw new ArgumentException(ResourceMessages.bidz(tag), StringTable.GetLabel(-535393933));

				return ch;
			}

			if (length > 8)
				throw new ArgumentException(ResourceMessages.bidz(tag), StringTable.GetLabel(-535393938));

			index++;
		}

		if (length > 8)
			throw new ArgumentException(ResourceMessages.bidz(tag), StringTable.GetLabel(-535394151));

		return -1;
	}

	/// <summary>
	/// Cuts at the last '-': "en-us-x" gives "en-us", "en" gives "", and "" gives null, which
	/// callers treat as the end of trimming.
	/// </summary>
	private static string? TrimLastSubtag(string tag)
	{
		if (tag.Length == 0)
			return null;

		var index = tag.Length - 1;
		while (tag[index] != '-' && index > 0)
			index--;

		return tag.Substring(0, index);
	}

	private static CultureInfo GetCultureByTag(string tag) => CultureInfo.GetCultureInfoByIetfLanguageTag(tag);

	/// <summary>
	/// The first MoveNext yields the start tag itself and each later call moves to a parent;
	/// MoveNext returns false once it is called with the empty tag current.
	/// </summary>
	internal struct FallbackEnumerator : IEnumerator<Account>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Account start;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Account current;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool beforeFirst;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool finished;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int remainingCultureSteps;

		public FallbackEnumerator(Account start)
		{
			this.start = start;
			this.current = start;
			this.finished = false;
			this.beforeFirst = true;
			this.remainingCultureSteps = 32;
		}

		public void Reset()
		{
			this.current = this.start;
			this.finished = false;
			this.beforeFirst = true;
			this.remainingCultureSteps = 32;
		}

		public Account Current
		{
			get
			{
				if (this.beforeFirst)
					throw new InvalidOperationException(StringTable.GetLabel(-535393823));
				if (this.finished)
					throw new InvalidOperationException(StringTable.GetLabel(-535394035));

				return this.current;
			}
		}

		object IEnumerator.Current => this.Current;

		public bool MoveNext()
		{
			if (this.beforeFirst)
			{
				this.beforeFirst = false;
				return true;
			}

			if (this.current.GetTag().Length == 0)
			{
				this.beforeFirst = false;
				this.finished = true;
				return false;
			}

			// Two candidates: the tag with its last subtag trimmed, and, while culture steps
			// remain, the parent of the current tag's culture.
			var parent = this.current.GetParent();
			CultureInfo? parentCulture = null;
			if (this.remainingCultureSteps > 0)
			{
				if (this.current.TryGetCulture(out parentCulture))
					parentCulture = parentCulture!.Parent;
				else
					parentCulture = null;
			}

			if (parentCulture == null)
			{
				this.current = parent;
				this.beforeFirst = false;
				return true;
			}

			var cultureTag = FromTag(parentCulture.IetfLanguageTag);
			// The trimmed tag wins whenever the culture parent's tag is a prefix of it; an
			// invariant parent gives the empty tag, which is a prefix of every tag, so trimming
			// continues there.
			if (cultureTag.IsPrefixOf(parent.GetTag()))
			{
				this.current = parent;
				this.beforeFirst = false;
				return true;
			}

			// Otherwise the chain jumps to the culture parent's tag, which need not share the
			// current tag's subtags, and uses up one of the 32 culture steps.
			this.remainingCultureSteps--;
			this.current = cultureTag;
			this.beforeFirst = false;
			return true;
		}

		public void Dispose()
		{
		}
	}

	internal readonly struct FallbackChain : IEnumerable<Account>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Account start;

		public FallbackChain(Account start)
		{
			this.start = start;
		}

		public FallbackEnumerator CreateEnumerator() => new FallbackEnumerator(this.start);

		IEnumerator<Account> IEnumerable<Account>.GetEnumerator() => this.CreateEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => this.CreateEnumerator();
	}
}
