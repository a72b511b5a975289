/*
 * An immutable field value that holds a PDF string or number plus an optional prefix string.
 * Without a prefix it is written as the bare object; otherwise it is written as a dictionary with
 * D for the data and P for the prefix. FromBasicObject reads either form back. Data decodes
 * strings that parse as dates into DateTimeOffset, and ToString formats the data and prepends the
 * prefix. Equality compares both stored objects.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;
using PdfValueTypes = GemBox.Pdf.Objects.PdfValueTypes;

namespace GemBox.Pdf.Portfolios;

// Immutable simplifies the implementation and mutable version would require the use of events (hard to implement).
internal readonly struct PdfPortfolioFieldValue : IEquatable<PdfPortfolioFieldValue>, IFormattable
{
    /// <summary>
    /// D carries the value itself and P the prefix text in the dictionary form.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo DEntryInfo =
        new PdfDictionaryEntryInfo("D", PdfValueTypes.Number | PdfValueTypes.String, 115, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo PEntryInfo =
        new PdfDictionaryEntryInfo("P", PdfValueTypes.String, 115, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    /// <summary>
    /// Null only when built through the internal constructor, for example from a dictionary with no
    /// D entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfBasicObject data;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfString? prefix;

    public PdfPortfolioFieldValue(string data, string? prefix = null)
    {
        this.data = PdfString.Create(data ?? throw new ArgumentNullException(nameof(data)));
        this.prefix = PdfString.CreateOrNull(prefix);
    }

    /// <summary>
    /// Stored as a PDF date string; Data turns it back into a DateTimeOffset when it parses.
    /// </summary>
    public PdfPortfolioFieldValue(DateTimeOffset data, string? prefix = null)
    {
        this.data = PdfStringHelper.ToPdfString(data);
        this.prefix = PdfString.CreateOrNull(prefix);
    }

    public PdfPortfolioFieldValue(double data, string? prefix = null)
    {
        this.data = PdfNumber.Create(data);
        this.prefix = PdfString.CreateOrNull(prefix);
    }

    // Required by FromBasicObject.
    internal PdfPortfolioFieldValue(PdfBasicObject? data, PdfString? prefix)
    {
        this.data = data;
        this.prefix = prefix;
    }

    public object? Data
    {
        get
        {
            if (this.data is null)
            {
                return null;
            }

            // Any string that parses as a date comes back as DateTimeOffset, including one given
            // to the string constructor.
            return this.data.ObjectType switch
            {
                PdfBasicObjectType.Number => ((PdfNumber) this.data).Value,
                PdfBasicObjectType.String => ((PdfString) this.data) is var str && PdfStringHelper.TryToDate(str, out var date) ? date : str.ToString(),
                
                // This should never happen, since PdfPortfolioFieldValue does not have public
                // constructor that supports anything but PdfString, PdfNumber or null.
                _ => this.data.ToString()
            };
        }
    }

    public string? Prefix => this.prefix?.ToString();

    /// <summary>
    /// Both parts compare through object Equals, and each side treats null as equal only to null.
    /// </summary>
    public bool Equals(PdfPortfolioFieldValue other)
    {
        return (this.data is not null ? this.data.Equals((object?)other.data) : other.data is null) &&
               (this.prefix is null ? other.prefix is null : ((object)this.prefix).Equals((object?)other.prefix));
    }

    public override bool Equals(object? obj)
    {
        return obj is PdfPortfolioFieldValue other && this.Equals(other);
    }

    public override int GetHashCode()
    {
        // A null part contributes 0, which matches Equals treating two nulls as equal.
        return HashCode.Combine(this.data?.GetHashCode() ?? 0, this.prefix?.GetHashCode() ?? 0);
    }

    /// <summary>
    /// Formatting applies only to numbers and dates; strings pass through and null data gives an
    /// empty string. For example, data 12.5 with prefix "$" and format "F2" under invariant culture
    /// gives "$12.50".
    /// </summary>
    public string ToString(string? format, IFormatProvider? formatProvider)
    {
        string? value = this.Data switch
        {
            double d => d.ToString(format, formatProvider),
            string s => s,
            DateTimeOffset d => d.ToString(format, formatProvider),
            null => string.Empty,

            // This should never happen, since PdfPortfolioFieldValue does not have public
            // constructor that supports anything but PdfString, PdfNumber or null.
            _ => this.Data.ToString()
        };

        if (this.Prefix is { } prefix)
        {
            value = prefix + value;
        }

        return value;
    }

    public override string ToString() => this.ToString(null, null);

    // Required by PdfPortfolioField.FromBasicObject.
    internal static PdfPortfolioFieldValue FromBasicObject(PdfBasicObject obj)
    {
        // Resolves an indirect reference first, so a referenced dictionary is recognized as the
        // prefixed form.
        obj = obj.Direct;

        if (obj.ObjectType == PdfBasicObjectType.Dictionary)
        {
            var dictionary = (PdfDictionary) obj;
            return new PdfPortfolioFieldValue(dictionary[PdfPortfolioFieldValue.DEntryInfo], (PdfString?)dictionary[PdfPortfolioFieldValue.PEntryInfo]);
        }

        return new PdfPortfolioFieldValue(obj, (PdfString?)null);
    }

    // Required by PdfPortfolioField.ToBasicObject.
    internal PdfBasicObject? ToBasicObject()
    {
        // The bare form returns IndirectOrSelf, so data that is already stored indirectly keeps
        // its reference. A prefix or null data switches to a new two-entry dictionary.
        if (this.prefix is null && this.data is not null)
        {
            return this.data.IndirectOrSelf;
        }
        
        var dictionary = PdfDictionary.Create(2); // Create detailed dictionary in unattached state for the performance sake.
        dictionary[PdfPortfolioFieldValue.DEntryInfo] = this.data;
        dictionary[PdfPortfolioFieldValue.PEntryInfo] = this.prefix;
        
        return dictionary;
    }

    /// <summary>
    /// Both operators delegate to Equals, so they follow the same null-aware data and prefix
    /// comparison.
    /// </summary>
    public static bool operator ==(PdfPortfolioFieldValue first, PdfPortfolioFieldValue second)
    {
        return first.Equals(second);
    }
    
    public static bool operator !=(PdfPortfolioFieldValue first, PdfPortfolioFieldValue second)
    {
        return !(first == second);
    }
}
