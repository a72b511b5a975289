/*
 * Gathers small spreadsheet helpers: a value formatter, a formula-based conditional-format
 * matcher, a binary selection record, two pivot value converters, an axis with overridable bounds,
 * a gamma lookup table, a lazily parsed binary payload and a stream-reading extension.
 * TextFormatter can inject elapsed hours, minutes and seconds into the format string and round
 * dates to a fraction of a second, then hands both to NumberFormatter. EncodedPayload parses its
 * bytes on first use and caches the results in its own fields. The types share no state with each
 * other.
 */
namespace GemBox.Spreadsheet;
using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using GemBox.Spreadsheet.ConditionalFormatting;

/// <summary>
/// Formats values with a number format.
/// </summary>
internal sealed class TextFormatter : IFormatter
{
    /// <summary>
    /// Placeholders are substituted into a per-call copy, so the stored format string stays the
    /// same across calls.
    /// </summary>
    private readonly string _value;
    private readonly CultureInfo _cultureInfo;
    private readonly bool _is1904DateSystem;
    private readonly bool _usePlaceholder;
    /// <summary>
    /// A negative value turns date rounding off, and 3 or more leaves dates unchanged.
    /// </summary>
    private readonly int _roundingDigits;

    #region Constructors

    /// <summary>
    /// Creates a new <see cref="TextFormatter"/> instance.
    /// </summary>
    /// <param name="numberFormat">The number format.</param>
    /// <param name="cultureInfo">The culture used for formatting; the current culture if null.</param>
    /// <param name="is1904DateSystem">Indicates if 1904 date system is used, otherwise, it is the 1900 date system.</param>
    /// <param name="usePlaceholder">Indicates if the number format uses value placeholders.</param>
    /// <param name="roundingDigits">Number of decimal places of seconds at which date values are rounded.</param>
    public TextFormatter(string numberFormat, CultureInfo cultureInfo, bool is1904DateSystem, bool usePlaceholder, 
                      int roundingDigits)
    {
        this._value = numberFormat;
        this._cultureInfo = cultureInfo ?? CultureInfo.CurrentCulture;
        this._is1904DateSystem = is1904DateSystem;
        this._usePlaceholder = usePlaceholder;
        this._roundingDigits = roundingDigits;
    }
    
    #endregion
    
    #region Methods

    /// <summary>
    /// Placeholders are computed from the unrounded value, while NumberFormatter receives the
    /// rounded one.
    /// </summary>
    public string Format(object value)
    {
        // Get the temporary number format, if needed, applying use of values' placeholders.
        string tempNumberFormat = this._usePlaceholder ? ApplyValuePlaceholders(this._value, value, this._is1904DateSystem)
                                                       : this._value;

        // Get number format expression.
        return NumberFormatter.Format(GetValueRounded(value, this._roundingDigits), tempNumberFormat, this._cultureInfo);
    }

    /// <summary>
    /// Only a DateTime value changes the format. Any other value, including null, gets the format
    /// back unchanged.
    /// </summary>
    private static string ApplyValuePlaceholders(string numberFormat, object value, bool is1904DateSystem)
    {
        if (value is DateTime)
        {
            // Get the adjusted date and the start date.
            var adjustedDate = (DateTime) value;
            // Elapsed totals are counted from this origin, after the one-day shift below for early
            // dates.
            DateTime startDate =
                is1904DateSystem ? Utilities.StartDate1904 : new DateTime(1899, 12, 30);

            // Correct the adjusted value for dates before the end of the 1900 leap-year bug.
            if (adjustedDate < Utilities.LeapYearBugEndDate)
                adjustedDate = adjustedDate.AddDays(-1);

            // Calculate the total timespan.
            TimeSpan totalTimeSpan = adjustedDate - startDate;
            // The casts truncate toward zero, so 36.9 elapsed hours become 36. Minutes and seconds
            // are full totals, not remainders within the hour or minute.
            var totalHours = (int) totalTimeSpan.TotalHours;
            var totalMinutes = (int) totalTimeSpan.TotalMinutes;
            var totalSeconds = (int) totalTimeSpan.TotalSeconds;
            // The invariant culture keeps the inserted totals free of culture-specific formatting.
            CultureInfo invariantCultureInfo = CultureInfo.InvariantCulture;

            // Insert the total hours, minutes and seconds into the time format string.
            return numberFormat
                   .Replace(StringTable.GetLabel(-535099366), totalHours.ToString(invariantCultureInfo))
                   .Replace(StringTable.GetLabel(-535099372), totalHours.ToString(invariantCultureInfo))
                   .Replace(StringTable.GetLabel(-535099377), totalMinutes.ToString(invariantCultureInfo))
                   .Replace(StringTable.GetLabel(-535099335), totalMinutes.ToString(invariantCultureInfo))
                   .Replace(StringTable.GetLabel(-535099340), totalSeconds.ToString(invariantCultureInfo))
                   .Replace(StringTable.GetLabel(-535099346), totalSeconds.ToString(invariantCultureInfo));
        }

        return numberFormat;
    }

    /// <summary>
    /// Returns non-DateTime values as they are. For dates, it rounds half up at the digit given by
    /// roundingDigits. A date below the half is returned untouched, not truncated.
    /// </summary>
    private static object GetValueRounded(object value, int roundingDigits)
    {
        // Check if the folding is turned off.
        if (roundingDigits >= 0)
        {
            // Check if the value is DateTime.
            if (value is DateTime)
            {
                var dateTime = (DateTime) value;

                // Check if the date is not the last one (which would caused an exception),
                // get the rounded date, otherwise return the raw date.
                DateTime maxDate = DateTime.MaxValue;
                // The comparison goes down to the second, so any date within the last second of
                // DateTime.MaxValue is returned raw.
                if (dateTime.Year != maxDate.Year || dateTime.Month != maxDate.Month ||
                    dateTime.Day != maxDate.Day || dateTime.Hour != maxDate.Hour ||
                    dateTime.Minute != maxDate.Minute || dateTime.Second != maxDate.Second)
                {
                    // Don't round the last millisecond diget.
                    if (roundingDigits >= 3)
                        return dateTime;

                    int ms = dateTime.Millisecond;

                    switch (roundingDigits)
                    {
                        // Whole seconds.
                        case 0:
                            // For example, 750 ms adds 250 ms and lands on the next whole second,
                            // while 499 ms returns the date unchanged.
                            if (ms >= 500)
                                return dateTime.AddMilliseconds(1000 - ms);
                            break;
                        // Whole 10th of sencods.
                        case 1:
                            // With 456 ms, ms100 is 56, so 44 ms are added, giving 500 ms.
                            int ms100 = ms % 100;
                            if (ms100 >= 50)
                                return dateTime.AddMilliseconds(100 - ms100);
                            break;
                        // Whole 100th of sencods.
                        case 2:
                            // With 457 ms, ms10 is 7, so 3 ms are added, giving 460 ms.
                            int ms10 = ms % 10;
                            if (ms10 >= 5)
                                return dateTime.AddMilliseconds(10 - ms10);
                            break;
                    }

                    return dateTime;
                }

                return value;
            }
            else
                return value;
        }
        else
            return value;
    }
    
    #endregion
}

/// <summary>
/// Matches a cell when the rule's formula, evaluated for that cell, yields a true boolean, a
/// nonzero number or any date.
/// </summary>
internal sealed class FormulaConditionalRule : RangeCellMatcher
{
    private readonly FormulaCondition _formulaCondition;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of <see cref="FormulaConditionalRule"/> class.
    /// </summary>
    public FormulaConditionalRule(IList<CellRange> ranges, FormulaCondition formulaCondition) : base(ranges)
    {
        this._formulaCondition = formulaCondition;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Nothing is precomputed, and each cell evaluates the formula from scratch in MatchesCell.
    /// </summary>
    internal override void Prepare()
    {
    }

    /// <summary>
    /// Argument values are rebuilt on every call from the rule's AppliesTo range and its parent, so
    /// each match reflects the current sheet. A numeric result of 0 counts as no match.
    /// </summary>
    protected override bool MatchesCell(ExcelCell cell)
    {
        // Calculate argument values current cell.
        CellRow conditionArgumentValues = CellRow.Parse(this._formulaCondition.Rule.cpww().cpxc().Parent, this._formulaCondition.Rule.AppliesTo, this._formulaCondition.Rule.cpww().cpxc());

        // Execute condition formula.
        object functionValue = ConditionalFormatEvaluator.EvaluateFormula(this._formulaCondition.Formula, cell, conditionArgumentValues);

        // Bool.
        if (functionValue is bool)
        {
            var booleanValue = (bool) functionValue;
            return booleanValue;
        }

        // Number.
        if (ConditionalFormatEvaluator.IsNumeric(functionValue))
            return Convert.ToDouble(functionValue, CultureInfo.InvariantCulture) != 0;

        // DateTime.
        if (functionValue is DateTime)
            return true;

        // anything else doesn't match.
        return false;
    }

    #endregion
}

/// <summary>
/// A binary record with id 168 that holds an index and a selected flag. The reading constructor and
/// ProcessRecord use the same field order: the index first, then the flag.
/// </summary>
internal sealed class SelectionRecord : RecordBase4
{
    private uint index;
    private bool selected;

    #region Constructors

    public SelectionRecord(BinaryRecordReader reader)
    {
        this.SetIndex(reader.bmzj());
        // Only a stored 1 counts as selected, and any other value reads as false.
        this.SetSelected(reader.bmzg() == 1);
    }

    /// <summary>
    /// Creates a record with index 0 and not selected, to be filled through the setters before
    /// writing.
    /// </summary>
    public SelectionRecord()
    {
    }
    
    #endregion

    #region Methods

    public override int GetRecordId()
    {
        return 168;
    }

    public uint GetIndex()
    {
        return this.index;
    }

    public void SetIndex(uint value)
    {
        this.index = value;
    }

    public bool IsSelected()
    {
        return this.selected;
    }

    public void SetSelected(bool value)
    {
        this.selected = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetIndex());
        // The flag is written as 1 or 0, the same value the reading constructor tests for.
        writer.Write(this.IsSelected() ? 1 : 0);
    }

    #endregion
}

internal sealed class DivideFunction : CachedValueReader
{
    #region Constructors

    public DivideFunction(IPivotItemCollection items) : base(items)
        { }

    #endregion

    #region Methods

    /// <summary>
    /// Returns 1 when pair.Second().bklw() is empty, 0 when the numerator is null, and null when
    /// the denominator is null. The denominator is read with trailing nulls removed from the second
    /// list. A zero denominator gives infinity or NaN from double division, not an exception.
    /// </summary>
    public override object ConvertValue(ValuePair pair)
    {
        if (pair.Second().bklw().Count == 0)
            return 1;

        object numeratorValue = this.bmys(pair);
        if (numeratorValue == null)
            return 0;

        object denominatorValue = this.bmys(new ValuePair(pair.First(), SequenceExtensions2.WithoutTrailingNulls(pair.Second())));
        if (denominatorValue == null)
            return null;

        // Divide.
        return Convert.ToDouble(numeratorValue, CultureInfo.InvariantCulture) /
                   Convert.ToDouble(denominatorValue, CultureInfo.InvariantCulture);
    }

    #endregion
}

internal sealed class PassThroughFunction : CachedValueReader
{
    #region Constructors

    public PassThroughFunction(IPivotItemCollection items) : base(items)
    {}
    
    #endregion

    #region Methods

    /// <summary>
    /// Returns the value from bmys with no conversion.
    /// </summary>
    public override object ConvertValue(ValuePair pair)
    {
        return this.bmys(pair);
    }

    #endregion
}

internal sealed class AxisScale : ChartAxisBase
{
    /// <summary>
    /// These stay null until set, and until then GetMinimum and GetMaximum fall back to the
    /// computed values.
    /// </summary>
    private double? minimum = null;
    private double? maximum = null;

    internal SolverContext Owner = null;
    internal ChartAreaLayout Layout = null;
    internal string Name = null;

    internal ImageSize Line = null;
    internal Pen Fill = null;
    internal Brush3 Format = null;
    internal ImageSize MajorLine = null;
    internal ImageSize MinorLine = null;

    #region Methods

    internal double GetMinimum()
    {
        return this.minimum ?? this.__n8f46ca9a91c880aa6d72f76f();
    }

    internal void SetMinimum(double value)
    {
        this.minimum = value;
    }

    internal double GetMaximum()
    {
        return this.maximum ?? this.__nc0b8d37c6f2aec5ff772d7c5();
    }

    internal void SetMaximum(double value)
    {
        this.maximum = value;
    }

    #endregion
}

internal sealed class GammaTable : ShortBuffer
{
    #region Constructors

    /// <summary>
    /// Fills the first bitsPerSample entries of arsc, used here as the entry count, with pow(i /
    /// (bitsPerSample - 1), gamma) * numberOfColors. Floor(x + 0.5) rounds halves up. With 3
    /// entries, gamma 2 and 100 colors, the table is 0, 25, 100.
    /// </summary>
    public GammaTable(Curve curve, int bitsPerSample, int numberOfColors)
        : base(curve, bitsPerSample, numberOfColors)
    {
        double gamma = Curve.bauw(curve.baux(0));
        for (int i = 0; i < bitsPerSample; i++)
            this.arsc[i] = (short) Math.Floor(Math.Pow((double) i / (bitsPerSample - 1), gamma) * numberOfColors + 0.5);
    }

    #endregion
}

/// <summary>
/// Holds raw bytes and parses them only when asked. The parsed package and the certificate list are
/// cached in fields, so later calls reuse them.
/// </summary>
internal sealed class EncodedPayload
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] payload;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BinaryPayloadSource package;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CertificateRef[] items;
        
    /// <summary>
    /// Null bytes throw at once, so every later method can rely on payload being set.
    /// </summary>
    public EncodedPayload(byte[] payloadBytes)
    {
        this.payload = payloadBytes ?? throw new ArgumentNullException(StringTable.GetLabel(-535537152));
    }
    
    internal byte[] GetPayload() => this.payload;

    /// <summary>
    /// The first call parses the payload and stores the package, and each later call returns that
    /// same object.
    /// </summary>
    internal BinaryPayloadSource GetPackage() => this.package ?? (this.package = iay.brsp.__nd8eb2e982bc6ed93a45f1ea5(this.payload));

    /// <summary>
    /// Builds one CertificateRef per chunk. A null or empty chunk list caches an empty array, so
    /// the result is never null and the chunks are read only once.
    /// </summary>
    internal IList<CertificateRef> GetItems()
    {
        if (this.items == null)
        {
            // Get the byte arrays.
            IList<byte[]> bytesList = this.GetPackage().GetChunks();
            if (bytesList == null || bytesList.Count == 0)
            {
                this.items = Array.Empty<CertificateRef>();
            }
            else
            {
                var certificates = new CertificateRef[bytesList.Count];
                for (int i = 0; i < certificates.Length; i++)
                {
                    certificates[i] = new CertificateRef(bytesList[i]);
                }

                this.items = certificates;
            }
        }

        return this.items;
    }

    internal string GetName()
    {
        return awu.xxm(this.GetPackage().GetBytes());
    }

    /// <summary>
    /// Returns a copy, so changes made by the caller do not reach the stored payload.
    /// </summary>
    public byte[] CloneBytes()
    {
        return (byte[]) this.payload.Clone();
    }
}

internal static class StreamExtensions2
{
    /// <summary>
    /// Wraps the stream in an InputStream for the call and disposes it on every exit path. An
    /// InvalidStateException2 from the reader is rethrown as hje, carrying the reader's
    /// __n7fe21fb8ece182f1106216e6() result with the original as the inner exception. Other
    /// exceptions pass through unchanged.
    /// </summary>
    public static kpj Read(this iqt reader, Configuration configuration, Stream stream, CancellationToken cancellationToken)
    {
        var inputStream = new InputStream(configuration, stream);

        try
        {            
            return reader.__n5b33f785f9c6d1a8fedb1b65(inputStream, cancellationToken);
        }
        catch (InvalidStateException2 e)
        {
            throw new hje(reader.__n7fe21fb8ece182f1106216e6(), e);
        }
        finally
        {
            ((IDisposable)inputStream).Dispose();
        }
    }
    
    private static hje CreateException(InvalidStateException2 exception, Header header)
    {
        return new hje(header, exception);
    }
}
