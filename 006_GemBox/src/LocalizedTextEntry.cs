/*
 * Holds a text description with three texts, a packed locale code and a variant. The explicit
 * conversion to MultiLocalizedText keeps only the first non-empty text, in the order local, short,
 * fallback. Only the local text gets a culture, and only when its code parses to one. Equality and
 * hashing cover the base identity plus all five fields.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal sealed class LocalizedTextEntry : CurveSetBase, IEquatable<LocalizedTextEntry>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string shortText;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string localText;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string fallbackText;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint localeCode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort variant;

	public LocalizedTextEntry(string nativeString, string acheronString, string keywordString, uint language, ushort country) : this(nativeString, acheronString, keywordString, language, country, FixedDataKind.Unknown)
	{
	}

	public LocalizedTextEntry(string nativeString, string acheronString, string keywordString, uint language, ushort country, FixedDataKind profileContentSource) : base(CurveKind.TextDescription, profileContentSource)
	{
		this.shortText = nativeString;
		this.localText = acheronString;
		this.fallbackText = keywordString;
		this.localeCode = language;
		this.variant = country;
	}

	public string GetShortText()
	{
		return shortText;
	}

	public string GetLocalText()
	{
		return localText;
	}

	public string GetFallbackText()
	{
		return fallbackText;
	}

	public uint GetLocaleCode()
	{
		return localeCode;
	}

	public ushort GetVariant()
	{
		return variant;
	}

	public static explicit operator MultiLocalizedText(LocalizedTextEntry profileDescriptionTag)
	{
		// A null entry converts to null, not to an empty text.
		if (profileDescriptionTag == null)
			return null;

		LocalizedString[] strings;
		if (!string.IsNullOrEmpty(profileDescriptionTag.GetLocalText()))
		{
			// The culture comes from the locale code and applies only to the local text. Without a
			// culture, the text is stored as culture-neutral.
			CultureInfo culture = ParseCulture(profileDescriptionTag.GetLocaleCode());

			strings = new LocalizedString[]
			{
					culture == null
					? new LocalizedString(profileDescriptionTag.GetLocalText())
					: new LocalizedString(culture, profileDescriptionTag.GetLocalText())
			};
		}
		else if (!string.IsNullOrEmpty(profileDescriptionTag.GetShortText()))
		{
			strings = new LocalizedString[] { new LocalizedString(profileDescriptionTag.GetShortText())};
		}
		else if (!string.IsNullOrEmpty(profileDescriptionTag.GetFallbackText()))
		{
			strings = new LocalizedString[] { new LocalizedString(profileDescriptionTag.GetFallbackText()) };
		}
		else
		{
			// When all three texts are empty or null, the result still holds one empty string.
			strings = new LocalizedString[] { new LocalizedString(string.Empty) };
		}

		return new MultiLocalizedText(strings, profileDescriptionTag.GetKind());
	}

	public override bool Equals(CurveSetBase obj)
	{
		return obj is LocalizedTextEntry other && Equals(other);
	}

	public bool Equals(LocalizedTextEntry other)
	{
		if (other == null)
			return false;

		if (object.ReferenceEquals(this, other))
			return true;

		// Besides the base comparison, the texts are compared ordinally, and null equals only
		// null.
		return base.Equals(other)
		&& string.Equals(GetShortText(), other.GetShortText())
		&& string.Equals(GetLocalText(), other.GetLocalText())
		&& string.Equals(GetFallbackText(), other.GetFallbackText())
		&& GetLocaleCode() == other.GetLocaleCode()
		&& GetVariant() == other.GetVariant();
	}

	public override bool Equals(object obj)
	{
		return obj is LocalizedTextEntry other && Equals(other);
	}

	public override int GetHashCode()
	{
		// Every field used by Equals goes into the hash, together with GetIdentity from the base.
		return HashCombiner.Combine(GetIdentity(), GetShortText(), GetLocalText(), GetFallbackText(), GetLocaleCode(), GetVariant());
	}

	internal static CultureInfo ParseCulture(uint language)
	{
		// Zero means no language and gives null.
		if (language == 0)
			return null;

		// The code is read from its high byte down, giving four characters.
		byte first = (byte)(language >> 24);
		byte second = (byte)(language >> 16);
		byte third = (byte)(language >> 8);
		byte fourth = (byte)language;

		// Two lowercase letters followed by two uppercase letters form a tag such as "en-US" from
		// 0x656E5553. Any other pattern gives null.
		if (first >= 'a' && first <= 'z' &&
			second >= 'a' && second <= 'z' &&
			third >= 'A' && third <= 'Z' &&
			fourth >= 'A' && fourth <= 'Z')
		{
			try
			{
				return new CultureInfo(new string(new char[] { (char)first, (char)second, '-', (char)third, (char)fourth }));
			}
			catch (ArgumentException)
			{
				// Letters that form no known culture are treated like no culture.
			}
		}

		return null;
	}
}
