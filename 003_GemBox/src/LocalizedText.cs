using System;
using System.Diagnostics;
using System.Globalization;

/// <summary>
/// Represents a <see cref="ColorSpaceBase" /> indicating a textual description.
/// </summary>
internal sealed class LocalizedText : ColorSpaceBase, IEquatable<LocalizedText>
{
    #region Fields
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly String identifier;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly String text;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly String defaultText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly UInt32 localeCode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly UInt16 sequence;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes new instance of the <see cref="LocalizedText" /> class.
    /// </summary>
    public LocalizedText(String identifier, String text, String defaultText, UInt32 localeCode, UInt16 sequence)
        : this(identifier, text, defaultText, localeCode, sequence, ColorProfileKind.Unknown)
    { }

    /// <summary>
    /// Initializes new instance of the <see cref="LocalizedText" /> class.
    /// </summary>
    public LocalizedText(String identifier, String text, String defaultText, UInt32 localeCode, UInt16 sequence, ColorProfileKind kind)
        : base(ArrayKind.TextDescription, kind)
    {
        this.identifier = identifier;
        this.text = text;
        this.defaultText = defaultText;
        this.localeCode = localeCode;
        this.sequence = sequence;
    }
    #endregion

    #region Properties
    public String GetIdentifier()
    {
        return identifier;
    }

    public String GetText()
    {
        return text;
    }

    public String GetDefaultText()
    {
        return defaultText;
    }

    /// <summary>
    /// Gets the culture (language and country) of a textual description.
    /// </summary>
    /// <value>
    /// An unsigned integer that represents the culture.
    /// </value>
    public UInt32 GetLocaleCode()
    {
        return localeCode;
    }

    public UInt16 GetSequence()
    {
        return sequence;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Explicitly converts <see cref="LocalizedText" /> to <see cref="RichText" />.
    /// </summary>
    /// <param name="description">The description to be converted to <see cref="RichText" />.</param>
    /// <returns>
    /// The <see cref="RichText" /> representation of the provided <paramref name="description" />.
    /// </returns>
    public static explicit operator RichText(LocalizedText description)
    {
        // A null description converts to null rather than throwing.
        if (description == null)
            return null;

        Entry2 fontToken;
        // Fallback order: the text with its culture, then the identifier, then the default text,
        // and finally an empty string, so a run is always produced.
        if (!String.IsNullOrEmpty(description.GetText()))
        {
            // A locale code that does not form a valid culture gives null, and the text is then
            // used without a culture.
            var culture = ParseCulture(description.GetLocaleCode());
            fontToken = culture != null ? new Entry2(culture, description.GetText()) : new Entry2(description.GetText());
        }
        else if (!String.IsNullOrEmpty(description.GetIdentifier()))
            fontToken = new Entry2(description.GetIdentifier());
        else if (!String.IsNullOrEmpty(description.GetDefaultText()))
            fontToken = new Entry2(description.GetDefaultText());
        else
            fontToken = new Entry2(String.Empty);

        return new RichText(new[] { fontToken }, description.zyn());
    }
    #endregion

    #region IEquatable Methods
    /// <inheritdoc/>
    public override Boolean Equals(ColorSpaceBase other)
    {
        var otherText = other as LocalizedText;
        return otherText != null && Equals(otherText);
    }

    /// <summary>
    /// Determines whether another description specifies the same description as the current one.
    /// </summary>
    /// <param name="other">The description to compare with the current description.</param>
    /// <returns>
    /// <c>true</c> if the specified description specifies the same description as the current description; otherwise, <c>false</c>.
    /// </returns>
    public Boolean Equals(LocalizedText other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Equality also requires the base parts to match, and it compares every field that
        // GetHashCode hashes.
        return base.Equals((ColorSpaceBase)other) && 
            String.Equals(GetIdentifier(), other.GetIdentifier()) &&
            String.Equals(GetText(), other.GetText()) && 
            String.Equals(GetDefaultText(), other.GetDefaultText()) &&
            GetLocaleCode() == other.GetLocaleCode() &&
            GetSequence() == other.GetSequence();
    }

    /// <summary>
    /// Determines whether another object specifies the same description as the current one.
    /// </summary>
    /// <param name="obj">The object to compare with the current object.</param>
    /// <returns>
    /// <c>true</c> if the specified object is <see cref="LocalizedText"/> and specifies the same description as the current one; otherwise, <c>false</c>.
    /// </returns>
    public override Boolean Equals(Object obj)
    {
        var other = obj as LocalizedText;
        return other != null && Equals(other);
    }

    /// <summary>
    /// Returns a hash code for the description.
    /// </summary>
    /// <returns>
    /// The hash code for the description.
    /// </returns>
    public override Int32 GetHashCode()
    {
        // Hashes the same fields Equals compares, so equal descriptions give equal hashes.
        return HashBuilder.Combine<ArrayKind, String, String, String, UInt32, UInt16>(zym(), GetIdentifier(), GetText(), GetDefaultText(), GetLocaleCode(), GetSequence());
    }
    #endregion

    #region Private Static Methods
    /// <summary>
    /// The code holds four ASCII bytes, high to low: two lowercase language letters, then two
    /// uppercase country letters. For example, the bytes 'e','n','U','S' give "en-US".
    /// </summary>
    internal static CultureInfo ParseCulture(UInt32 culture)
    {
        // Zero means no culture is given.
        if (culture == 0)
            return null;

        var languageHigh = (Byte)(culture >> 24);
        var languageLow = (Byte)(culture >> 16);
        var countryHigh = (Byte)(culture >> 8);
        var countryLow = (Byte)(culture & Byte.MaxValue);

        // Any byte outside these letter ranges means the code is not treated as a culture, and
        // null is returned.
        if (languageHigh >= 'a' && languageHigh <= 'z' &&
            languageLow >= 'a' && languageLow <= 'z' &&
            countryHigh >= 'A' && countryHigh <= 'Z' &&
            countryLow >= 'A' && countryLow <= 'Z')
        {
            try
            {
                return new CultureInfo(new String(new [] { (Char)languageHigh, (Char)languageLow, '-', (Char)countryHigh, (Char)countryLow }));
            }
            catch (ArgumentException)
            {
                // Letters that form no known culture are treated like no culture.
            }
        }

        return null;
    }
    #endregion
}
