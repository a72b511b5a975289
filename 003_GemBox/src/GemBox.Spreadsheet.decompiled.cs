/*
 * Converts between DateTime values and spreadsheet serial day numbers in the 1900 and 1904 date
 * systems, parses fixed-layout time and date text, and decides whether a cell's number format
 * shows a date. IsDateFormat keeps a single-entry cache of its last answer under a lock, and
 * IsDateCell, HasDateFormat and IsDateStyled route cell styles into it or into IsDateFormatId. The
 * remaining types are small building blocks: a pattern-based DateTime formatter, flag holders, a
 * percentage RGB colour, an array-valued record node, a four-byte colour payload stored in BGRA
 * order, a bit-field decoder, a stroke-join accessor, a record decoder, a four-child range probe,
 * integer constants and a comparer factory.
 */
using External.NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Has no members of its own, so only its type or identity can carry meaning.
/// </summary>
internal sealed class EmptyMarker : object
{
}

/// <summary>
/// Static helpers with no instance state; the only shared mutable state is the last-answer cache
/// used by IsDateFormat.
/// </summary>
internal class DateValueHelper
{
  /// <summary>
  /// Split separators for ParseTimeFractionCore; only ':' separates hours, minutes and seconds.
  /// </summary>
  private static readonly char[] timeSeparators = new char[1]
  {
    ':'
  };
  /// <summary>
  /// Patterns loaded from the string table once at type initialisation and applied by IsDateFormat
  /// in a fixed order: standard check, literal removal, marker removal, date-part test, token test.
  /// </summary>
  private static Regex literalPattern = new Regex(StringTable.GetLabel(-535817390));
  private static Regex markerPattern = new Regex(StringTable.GetLabel(-535817403));
  private static Regex datePartPattern = new Regex(StringTable.GetLabel(-535817366));
  private static Regex dateTokenPattern = new Regex(StringTable.GetLabel(-535817571));
  private static Regex standardFormatPattern = new Regex(StringTable.GetLabel(-535817561));
  /// <summary>
  /// Single-entry cache of the last IsDateFormat call; the initial index of -1 and null string
  /// never match, because a hit needs a non-null format string.
  /// </summary>
  private static int cachedFormatIndex = -1;
  private static string cachedFormatString = (string) null;
  private static bool cachedResult = false;
  /// <summary>
  /// Lock object for the three cache fields, so an index, string and result from different calls
  /// are never mixed.
  /// </summary>
  private static string cacheLock = StringTable.GetLabel(-535817529);

  /// <summary>
  /// Counts whole days since 31 December 1899, so 1 January 1900 gives 1. With countLeapBug, dates
  /// after 1 March 1900 gain one day to match the 1900 system's serial 60, e.g. 2 March 1900: 61 +
  /// 1 = 62.
  /// </summary>
  public static int ToSerialDay(DateTime date, bool countLeapBug)
  {
    int num = (date - new DateTime(1899 /*0x0763*/, 12, 31)).Days;
    if (date > new DateTime(1900, 3, 1) && countLeapBug)
      ++num;
    return num;
  }

  /// <summary>
  /// Uses the 1900 date system.
  /// </summary>
  public static double ToExcelSerial(DateTime date) => DateValueHelper.ToExcelSerial(date, false);

  /// <summary>
  /// Accepts out-of-range month and day values and rolls them forward or back instead of rejecting
  /// them; hour, minute and second must still be valid for the DateTime constructor, which throws
  /// otherwise.
  /// </summary>
  public static double ToExcelSerial(
    int year,
    int month,
    int day,
    int hour,
    int minute,
    int second,
    bool use1904)
  {
    // Dates before the chosen system's base year give -1.0 rather than a negative serial.
    if (!use1904 && year < 1900 || use1904 && year < 1904)
      return -1.0;
    DateTime dateTime;
    if (use1904)
    {
      dateTime = new DateTime(1904, 1, 1);
    }
    else
    {
      dateTime = new DateTime(1900, 1, 1);
    }
    // Months beyond 12 are clamped to December and added back later with AddMonths, e.g. month 14
    // of 2023, day 1 becomes 1 December 2023 plus 2 months = 1 February 2024.
    int months = 0;
    if (month > 12)
    {
      months = month - 12;
      month = 12;
    }
    // Days beyond the month's length are clamped and the excess is added back with AddDays, e.g.
    // day 30 of February 2023 becomes 28 February plus 2 days = 2 March.
    int days = 0;
    switch (month)
    {
      case 1:
      case 3:
      case 5:
      case 7:
      case 8:
      case 10:
      case 12:
        if (day > 31)
        {
          days = day - 31;
          day = 31;
          break;
        }
        break;
      case 4:
      case 6:
      case 9:
      case 11:
        if (day > 30)
        {
          days = day - 30;
          day = 30;
          break;
        }
        break;
      // Every month value not listed above lands here and is treated as February, with the leap
      // test applied to the given year.
      default:
        if (DateTime.IsLeapYear(year))
        {
          if (day > 29)
          {
            days = day - 29;
            day = 29;
            break;
          }
          break;
        }
        if (day > 28)
        {
          days = day - 28;
          day = 28;
          break;
        }
        break;
    }
    // Zero or negative days count back from day 1, so day 0 becomes the last day of the previous
    // month (days = -1).
    if (day <= 0)
    {
      days = day - 1;
      day = 1;
    }
    DateTime dateTime1 = new DateTime(year, month, day, hour, minute, second);
    // Months are added before the extra days, so the day overflow is applied to the already
    // shifted month.
    DateTime dateTime2 = dateTime1.AddMonths(months);
    dateTime2 = dateTime2.AddDays((double) days);
    // The +1 makes the base date serial 1. In the 1900 system, results of 60 or more gain one more
    // day to skip serial 60, so 1 March 1900 gives 60 + 1 = 61. In the 1904 system the -1 cancels
    // the +1, so 1 January 1904 is serial 0.
    double num = (dateTime2 - dateTime).TotalDays + 1.0;
    if (!use1904 && num >= 60.0)
      ++num;
    else if (use1904)
      --num;
    return num;
  }

  /// <summary>
  /// Same arithmetic as the component overload but without rolling over fields; the time of day is
  /// kept as a fraction through TotalDays, e.g. noon on 1 January 1900 gives 1.5.
  /// </summary>
  public static double ToExcelSerial(DateTime date, bool use1904)
  {
    if (!use1904 && date.Year < 1900 || use1904 && date.Year < 1904)
      return -1.0;
    DateTime dateTime;
    if (use1904)
    {
      dateTime = new DateTime(1904, 1, 1);
    }
    else
    {
      dateTime = new DateTime(1900, 1, 1);
    }
    double num = (date - dateTime).TotalDays + 1.0;
    if (!use1904 && num >= 60.0)
      ++num;
    else if (use1904)
      --num;
    return num;
  }

  public static DateTime FromExcelSerial(double serial) => DateValueHelper.FromExcelSerial(serial, false);

  public static DateTime FromExcelSerial(double serial, bool use1904) => DateValueHelper.ConvertSerialToDate(serial, use1904, false);

  public static DateTime FromSerialWithZone(double serial, bool use1904, TimeZone timeZone)
  {
    return DateValueHelper.ConvertSerialToDate(serial, use1904, false);
  }

  public static DateTime FromExcelSerial(double serial, bool use1904, TimeZone timeZone, bool roundSeconds)
  {
    return DateValueHelper.ConvertSerialToDate(serial, use1904, roundSeconds);
  }

  /// <summary>
  /// Builds the date from whole days plus milliseconds and writes it into result. In the 1900
  /// system the offset is -1 from serial 61 up and 0 below it, so serial 1 gives 1 January 1900,
  /// and serials 60 and 61 both give 1 March 1900. In the 1904 system the offset of +1 makes serial
  /// 0 give 1 January 1904.
  /// </summary>
  public static void SetDateFromSerial(ref DateTime result, int wholeDays, int milliseconds, bool use1904, bool roundSeconds)
  {
    int year = 1900;
    int num = -1;
    if (use1904)
    {
      year = 1904;
      num = 1;
    }
    else if (wholeDays < 61 /*0x3D*/)
      num = 0;
    DateTime dateTime1 = new DateTime(year, 1, 1);
    dateTime1 = dateTime1.AddDays((double) (wholeDays + num - 1));
    DateTime dateTime2 = dateTime1.AddMilliseconds((double) milliseconds);
    // Rounds to the nearest second by adding half a second and then dropping the millisecond part,
    // e.g. 10:00:00.600 becomes 10:00:01.100 and then 10:00:01.000.
    if (roundSeconds)
    {
      DateTime dateTime3 = dateTime2.AddMilliseconds(500.0);
      dateTime2 = dateTime3.AddMilliseconds((double) -dateTime3.Millisecond);
    }
    result = dateTime2;
  }

  public static DateTime ConvertSerialToDate(double seconds, bool can1904) => DateValueHelper.ConvertSerialToDate(seconds, can1904, false);

  /// <summary>
  /// Splits the serial into whole days and a fraction, then lets SetDateFromSerial build the date.
  /// </summary>
  public static DateTime ConvertSerialToDate(double serial, bool use1904, bool roundSeconds)
  {
    // Negative values and NaN fail IsValidSerial and raise ArgumentException.
    if (!DateValueHelper.IsValidSerial(serial))
      throw new ArgumentException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, StringTable.GetLabel(-535817493), (object) serial));
    int ifloor = (int) Math.Floor(serial);
    // Converts the day fraction to milliseconds (86,400,000 per day) and rounds to the nearest
    // one, so 1.5 gives 43,200,000 ms, i.e. 12:00 on day 1.
    int num = (int) ((serial - (double) ifloor) * 8.64E+07 + 0.5);
    // The starting value is overwritten by SetDateFromSerial.
    DateTime now = DateTime.Now;
    DateValueHelper.SetDateFromSerial(ref now, ifloor, num, use1904, roundSeconds);
    return now;
  }

  /// <summary>
  /// Turns the FormatException from parsing into an ArgumentException that includes the input text.
  /// ArgumentNullException and OverflowException from int.Parse pass through unwrapped.
  /// </summary>
  public static double ParseTimeFraction(string text)
  {
    try
    {
      return DateValueHelper.ParseTimeFractionCore(text);
    }
    catch (FormatException ex)
    {
      throw new ArgumentException(StringTable.GetLabel(-535817722) + text + StringTable.GetLabel(-535817682) + ex.Message);
    }
  }

  /// <summary>
  /// Accepts "h:mm" up to "hh:mm:ss" (4 to 8 characters) and returns the fraction of a day, e.g.
  /// "12:30:15" gives (15 + (30 + 12·60)·60) / 86400 = 45015 / 86400 ≈ 0.521.
  /// </summary>
  private static double ParseTimeFractionCore(string text)
  {
    int length = text.Length;
    if (length < 4 || length > 8)
      throw new FormatException(StringTable.GetLabel(-535817608));
    // Only two or three parts are accepted. With two parts, the seconds come from fixed text in
    // the string table.
    string[] strArray = text.Split(DateValueHelper.timeSeparators);
    string str;
    switch (strArray.Length)
    {
      case 2:
        str = StringTable.GetLabel(-535564980);
        break;
      case 3:
        str = strArray[2];
        break;
      default:
        throw new FormatException(StringTable.GetLabel(-535817623) + strArray.Length.ToString() + StringTable.GetLabel(-535621368));
    }
    string s1 = strArray[0];
    string s2 = strArray[1];
    // The maxExclusive overload allows hours 0–23 and minutes and seconds 0–59.
    int hours = DateValueHelper.ParseBoundedInt(s1, StringTable.GetLabel(-535816832), 24);
    int minutes = DateValueHelper.ParseBoundedInt(s2, StringTable.GetLabel(-535816773), 60);
    return (double) (DateValueHelper.ParseBoundedInt(str, StringTable.GetLabel(-535816792), 60) + (minutes + hours * 60) * 60) / 86400.0;
  }

  /// <summary>
  /// The built-in id check runs before the string check, so ids 14–22 and 45–47 count as dates
  /// whatever their format string. Null or empty strings are non-dates. All other strings are
  /// normalised and then matched against the static patterns.
  /// </summary>
  public static bool IsDateFormat(int formatIndex, string formatString)
  {
    lock (DateValueHelper.cacheLock)
    {
      // A cache hit needs the same index and an equal, non-null string.
      if (formatString != null && formatIndex == DateValueHelper.cachedFormatIndex && formatString.Equals(DateValueHelper.cachedFormatString))
        return DateValueHelper.cachedResult;
      if (DateValueHelper.IsDateFormatId(formatIndex))
      {
        DateValueHelper.cachedFormatIndex = formatIndex;
        DateValueHelper.cachedFormatString = formatString;
        DateValueHelper.cachedResult = true;
        return true;
      }
      if (formatString == null || formatString.Length == 0)
      {
        DateValueHelper.cachedFormatIndex = formatIndex;
        DateValueHelper.cachedFormatString = formatString;
        DateValueHelper.cachedResult = false;
        return false;
      }
      string input = formatString;
      string empty1 = string.Empty;
      // Removes matches of a string-table pattern before escapes are handled.
      string str1 = Regex.Replace(input, StringTable.GetLabel(-535817242), empty1);
      StringBuilder stringBuilder = new StringBuilder(str1.Length);
      // Drops a backslash when it escapes a space, comma, hyphen, period or another backslash, so
      // "yyyy\-mm" becomes "yyyy-mm". It also drops ";@" whole. The last character is always kept,
      // since there is nothing after it to inspect.
      for (int index = 0; index < str1.Length; ++index)
      {
        char ch = str1[index];
        if (index < str1.Length - 1)
        {
          char c = str1[index + 1];
          if (ch == '\\')
          {
            switch (c)
            {
              case ' ':
              case ',':
              case '-':
              case '.':
              case '\\':
                continue;
            }
          }
          else if (ch == ';' && c == '@')
          {
            // Skips the '@' as well as the ';'.
            ++index;
            continue;
          }
        }
        stringBuilder.Append(ch);
      }
      string input1 = stringBuilder.ToString();
      // A match against the standard pattern is enough to answer true.
      if (DateValueHelper.standardFormatPattern.IsMatch(input1))
      {
        DateValueHelper.cachedFormatIndex = formatIndex;
        DateValueHelper.cachedFormatString = formatString;
        DateValueHelper.cachedResult = true;
        return true;
      }
      string str2 = DateValueHelper.literalPattern.Replace(input1, string.Empty);
      string str3 = DateValueHelper.markerPattern.Replace(str2, string.Empty);
      // With more than one section, only the text before the first ';' is tested, unless that ';'
      // is the first or last character.
      if (str3.IndexOf(';') > 0 && str3.IndexOf(';') < str3.Length - 1)
        str3 = str3.Substring(0, str3.IndexOf(';'));
      // This false is returned without updating the cache.
      if (!DateValueHelper.datePartPattern.Match(str3).Success)
      {
        bool flag = false;
        return flag;
      }
      string empty2 = string.Empty;
      // The final answer comes from the token pattern after one more pattern removal, and is
      // cached.
      bool flag1 = DateValueHelper.dateTokenPattern.IsMatch(Regex.Replace(str3, StringTable.GetLabel(-535816795), empty2));
      DateValueHelper.cachedFormatIndex = formatIndex;
      DateValueHelper.cachedFormatString = formatString;
      DateValueHelper.cachedResult = flag1;
      return flag1;
    }
  }

  /// <summary>
  /// Wraps FormatException from parsing into an ArgumentException that includes the input text.
  /// </summary>
  public static DateTime ParseDateString(string text)
  {
    try
    {
      return DateValueHelper.ParseDateStringCore(text);
    }
    catch (FormatException ex)
    {
      throw new ArgumentException(StringTable.GetLabel(-535816764) + text + StringTable.GetLabel(-535816725) + ex.Message);
    }
  }

  /// <summary>
  /// Expects exactly 10 characters laid out as yyyy?mm?dd. The characters at positions 4 and 7 are
  /// skipped without being read.
  /// </summary>
  private static DateTime ParseDateStringCore(string text)
  {
    if (text.Length != 10)
      throw new FormatException(StringTable.GetLabel(-535817608));
    string str1 = text.Substring(0, 4);
    string str2 = text.Substring(5, 2);
    string str3 = text.Substring(8, 2);
    // Values outside DateTime's own limits, such as year 0 or 31 April, pass these checks and then
    // throw ArgumentOutOfRangeException from the DateTime constructor.
    int year = DateValueHelper.ParseBoundedInt(str1, StringTable.GetLabel(-535816949), -32768 /*0x8000*/, 32767 /*0x7FFF*/);
    int month = DateValueHelper.ParseBoundedInt(str2, StringTable.GetLabel(-535816954), 1, 12);
    int day = DateValueHelper.ParseBoundedInt(str3, StringTable.GetLabel(-535816910), 1, 31 /*0x1F*/);
    return new DateTime(year, month, day, 0, 0, 0);
  }

  /// <summary>
  /// Turns an exclusive upper bound into the inclusive range 0 to maxExclusive - 1.
  /// </summary>
  private static int ParseBoundedInt(string text, string property, int maxExclusive)
  {
    return DateValueHelper.ParseBoundedInt(text, property, 0, maxExclusive - 1);
  }

  /// <summary>
  /// Errors are FormatExceptions that name the property, so the public callers can wrap them with
  /// the original text.
  /// </summary>
  private static int ParseBoundedInt(string text, string property, int min, int max)
  {
    int num;
    try
    {
      num = int.Parse(text, (IFormatProvider) CultureInfo.InvariantCulture);
    }
    catch (FormatException)
    {
      throw new FormatException(StringTable.GetLabel(-535816916) + text + StringTable.GetLabel(-535816877) + property + StringTable.GetLabel(-535816896));
    }
    if (num < min || num > max)
      throw new FormatException(property + StringTable.GetLabel(-535816835) + num.ToString() + StringTable.GetLabel(-535816852) + max.ToString()
              + StringTable.GetLabel(-535621368));
    return num;
  }

  /// <summary>
  /// The unsigned casts make values below the lower bound wrap to large numbers, so one comparison
  /// per range covers ids 14–22 and 45–47.
  /// </summary>
  public static bool IsDateFormatId(int ifmt)
  {
    bool flag = false;
    uint num = (uint) (ifmt - 14);
    if (num <= 8U || (uint) (ifmt - 45) <= 2U)
      flag = true;
    else
      flag = false;
    return flag;
  }

  /// <summary>
  /// A cell counts as a date only if it is non-null, its numeric value is a valid serial and its
  /// style's format passes IsDateFormat. A null style gives false.
  /// </summary>
  public static bool IsDateCell(ICell cell)
  {
    if (cell == null)
      return false;
    bool flag = false;
    if (DateValueHelper.IsValidSerial(cell.NumericCellValue))
    {
      CellStyleRecord cellStyle = cell.CellStyle;
      if (cellStyle == null)
        return false;
      int dataFormat = cellStyle.DataFormat;
      string dataFormatString = cellStyle.GetDataFormatString();
      flag = DateValueHelper.IsDateFormat(dataFormat, dataFormatString);
    }
    return flag;
  }

  /// <summary>
  /// Unlike IsDateCell, this skips the null-cell check and the numeric-value check and looks only
  /// at the style.
  /// </summary>
  public static bool HasDateFormat(ICell cell)
  {
    CellStyleRecord cellStyle = cell.CellStyle;
    if (cellStyle == null)
      return false;
    int dataFormat = cellStyle.DataFormat;
    string dataFormatString = cellStyle.GetDataFormatString();
    return DateValueHelper.IsDateFormat(dataFormat, dataFormatString);
  }

  /// <summary>
  /// Checks only the built-in format id; custom format strings are not consulted.
  /// </summary>
  public static bool IsDateStyled(ICell cell)
  {
    if (cell == null)
      return false;
    bool flag = false;
    if (DateValueHelper.IsValidSerial(cell.NumericCellValue))
      flag = DateValueHelper.IsDateFormatId(cell.CellStyle.DataFormat);
    return flag;
  }

  /// <summary>
  /// -5E-324 is the smallest-magnitude negative double, so zero (including negative zero) and
  /// positive values pass, while negatives and NaN fail.
  /// </summary>
  public static bool IsValidSerial(double serial) => serial > -5E-324;
}

/// <summary>
/// Formats and parses DateTime values with a custom pattern string set at construction.
/// </summary>
internal class Formatter2 : ValueFormatter4
{
  protected string formatPattern;

  public Formatter2()
  {
  }

  public Formatter2(string pattern) => this.formatPattern = pattern;

  public override string Format(object value) => this.Format(value, CultureInfo.CurrentCulture);

  public override string Format(object value, CultureInfo culture)
  {
    // Unboxes the value, so anything other than a DateTime throws InvalidCastException.
    return ((DateTime) value).ToString(this.formatPattern, (IFormatProvider) culture);
  }

  public override StringBuilder FormatInto(object value, StringBuilder builder, CultureInfo culture)
  {
    return builder.Append(this.Format((object) (DateTime) value, culture));
  }

  public override object LookupValue(string text, int startIndex)
  {
    // Parses from startIndex to the end with the invariant culture and converts to UTC.
    // ToUniversalTime treats unspecified-kind values as local time.
    return (object) DateTime.Parse(text.Substring(startIndex), (IFormatProvider) CultureInfo.InvariantCulture).ToUniversalTime();
  }

  /// <summary>
  /// Unlike LookupValue, this leaves the parsed value in its parsed kind, with no UTC conversion.
  /// </summary>
  public DateTime ParseInvariant(string text)
  {
    return DateTime.Parse(text, (IFormatProvider) CultureInfo.InvariantCulture);
  }
}

/// <summary>
/// Holds one nullable flag, whose null is distinct from false, and four plain flags, each with a
/// get and set pair.
/// </summary>
internal sealed class ToggleState2 : Borders
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool? optionalFlag;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool firstFlag;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool secondFlag;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool thirdFlag;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool fourthFlag;

  public bool? GetOptionalFlag() => this.optionalFlag;

  public void SetOptionalFlag(bool? value) => this.optionalFlag = value;

  public bool GetFirstFlag() => this.firstFlag;

  public void SetFirstFlag(bool value) => this.firstFlag = value;

  public bool GetSecondFlag() => this.secondFlag;

  public void SetSecondFlag(bool value) => this.secondFlag = value;

  public bool GetThirdFlag() => this.thirdFlag;

  public void SetThirdFlag(bool value) => this.thirdFlag = value;

  public bool GetFourthFlag() => this.fourthFlag;

  public void SetFourthFlag(bool value) => this.fourthFlag = value;
}

/// <summary>Represents color defined by channels of red, green and blue. Channels are specified as percentages.</summary>
internal sealed class RgbColor : ColorChoice
{
  /// <summary>
  /// Channel percentages are fixed at construction; a changed transform list produces a new
  /// instance through CreateWithTokens.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly double red;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly double green;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly double blue;

  public RgbColor(double redPercent, double greenPercent, double bluePercent, IList<ColorTransform> tints)
    : base(tints)
  {
    this.red = redPercent;
    this.green = greenPercent;
    this.blue = bluePercent;
  }

  /// <summary>Gets red channel percentage.</summary>
  /// <returns>Red channel percentage.</returns>
  public double GetRed() => this.red;

  /// <summary>Gets green channel percentage.</summary>
  /// <returns>Green channel percentage.</returns>
  public double GetGreen() => this.green;

  /// <summary>Gets blue channel percentage.</summary>
  /// <returns>Blue channel percentage.</returns>
  public double GetBlue() => this.blue;

  [SpecialName]
  public override ColorCategory GetResultType() => ColorCategory.RgbPercent;

  [SpecialName]
  public override BindingKey GetKind() => BindingKey.Custom;

  /// <summary>
  /// Builds the primitive by passing 1.0 first and then the red, green and blue percentages, in
  /// that order.
  /// </summary>
  protected override Primitive Evaluate(IShapeSource source)
  {
    Primitive primitive = new Primitive();
    primitive.ulk(1.0);
    primitive.ulm(this.GetRed());
    primitive.ulo(this.GetGreen());
    primitive.ulq(this.GetBlue());
    return primitive;
  }

  /// <summary>
  /// Copies the channels and replaces only the transform list.
  /// </summary>
  protected override ColorChoice CreateWithTokens(IList<ColorTransform> tokens)
  {
    return (ColorChoice) new RgbColor(this.GetRed(), this.GetGreen(), this.GetBlue(), tokens);
  }

  /// <summary>
  /// Other colours can be equivalent only when their category value is 2 or less or is Preset; the
  /// base comparison then decides.
  /// </summary>
  protected override bool IsEquivalentTo(ColorChoice other)
  {
    ColorCategory category = other.GetResultType();
    return ((uint) category <= 2U || category == ColorCategory.Preset) && base.IsEquivalentTo(other);
  }

  /// <summary>
  /// Hashes the colour resolved with a null source, so the hash depends on the resolved value
  /// rather than on the stored percentages directly.
  /// </summary>
  protected override int ComputeHashCode()
  {
    return (int) DefaultColorProvider.dbmy(this.Resolve(null).umf());
  }

  /// <summary>
  /// Passing a null provider makes string.Format use the current culture for the numbers.
  /// </summary>
  public override string ToString()
  {
    return string.Format((IFormatProvider) null, StringTable.GetLabel(-535377387), (object) this.GetResultType(), (object) this.GetRed(), (object) this.GetGreen(), (object) this.GetBlue());
  }
}

/// <summary>
/// Stores its value as an array of T0 and accepts either a whole array or a single element.
/// </summary>
internal abstract class RationalBase<T0> : ComparableValue, IValueHolder<T0[]>, IRecordNode, XmlPayloadBase<IRecordNode>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private T0[] array;

  protected RationalBase(ArraySourceFactory<T0[]> source)
    : base((ExifTagId) source)
  {
  }

  protected RationalBase(ValueSource2 source)
    : base(source)
  {
  }

  internal RationalBase(RationalBase<T0> other)
    : base((ComparableValue) other)
  {
  }

  [SpecialName]
  public override bool IsLeaf() => true;

  [SpecialName]
  public T0[] GetArray() => this.array;

  [SpecialName]
  public void SetArray(T0[] value) => this.array = value;

  public override object GetValue() => (object) this.GetArray();

  /// <summary>
  /// A null value clears the array. A value whose runtime type is exactly T0[] is stored as it is.
  /// A value of exactly T0 is wrapped in a one-element array, e.g. 5 becomes { 5 } for int. Any
  /// other type is refused with false.
  /// </summary>
  public override bool __ne4b571595a759992b48eeed1(object value)
  {
    switch (value)
    {
      case null:
        this.SetArray((T0[]) null);
        return true;
      case T0[] objArray when value.GetType() == typeof (T0[]):
        this.SetArray(objArray);
        return true;
      default:
        if (value.GetType() != typeof (T0))
          return false;
        this.SetArray(new T0[1] { (T0) value });
        return true;
    }
  }
}

/// <summary>
/// A node whose payload is one colour, read from and written to streams as four bytes in BGRA
/// order.
/// </summary>
internal sealed class StreamPayload : ExprNode, IEquatable<StreamPayload>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly ArgbColor content;

  public StreamPayload(ArgbColor content) => this.content = content;

  protected StreamPayload(StreamPayload other)
    : base((ExprNode) other)
  {
    this.content = other.content;
  }

  [SpecialName]
  protected override Type GetNodeType() => typeof (StreamPayload);

  /// <summary>
  /// Four bytes: one each for blue, green, red and alpha.
  /// </summary>
  [SpecialName]
  public override uint GetSize() => 4;

  public ArgbColor GetContent() => this.content;

  public static StreamPayload FromStream(Stream stream) => new StreamPayload(ArgbColor.ReadBgra(stream));

  public override Brush3 __n74dace269a45bbcb225e6e06() => (Brush3) this.GetContent();

  public override void WriteTo(Stream stream) => StreamPayload.WriteBgra(this.GetContent(), stream);

  /// <summary>
  /// Writes the colour as RGBA into a temporary buffer, then swaps the first and third bytes, so
  /// the stream receives B, G, R, A.
  /// </summary>
  private static void WriteBgra(ArgbColor color, Stream stream)
  {
    using (MemoryStream buffer = new MemoryStream(4))
    {
      color.WriteRgba(buffer);
      byte[] rgba = buffer.ToArray();
      stream.Write(new byte[4] { rgba[2], rgba[1], rgba[0], rgba[3] }, 0, 4);
    }
  }

  /// <summary>
  /// AppendContents always returns true, so a space always comes before the closing brace.
  /// </summary>
  public override string ToString()
  {
    StringBuilder builder = new StringBuilder(StringTable.GetLabel(-535614913));
    builder.Append(StringTable.GetLabel(-535621294));
    if (this.AppendContents(builder))
      builder.Append(' ');
    builder.Append('}');
    return builder.ToString();
  }

  /// <summary>
  /// Adds a separator only when the base class has already written something.
  /// </summary>
  protected override bool AppendContents(StringBuilder builder)
  {
    if (base.AppendContents(builder))
      builder.Append(StringTable.GetLabel(-535621664));
    builder.Append(StringTable.GetLabel(-535614886));
    builder.Append(this.GetContent().ToString());
    return true;
  }

  public static bool operator !=(StreamPayload left, StreamPayload right) => !(left == right);

  /// <summary>
  /// Reference equality first, then Equals on a non-null left operand, so two nulls are equal and
  /// null never equals an instance.
  /// </summary>
  public static bool operator ==(StreamPayload left, StreamPayload right)
  {
    return (object) left == (object) right || (object) left != null && left.Equals(right);
  }

  /// <summary>
  /// Combines the base hash with the colour's hash using the same fields as Equals(StreamPayload).
  /// </summary>
  public override int GetHashCode()
  {
    return base.GetHashCode() * -1521134295 + EqualityComparer<ArgbColor>.Default.GetHashCode(this.content);
  }

  public override bool Equals(object obj) => this.Equals(obj as StreamPayload);

  /// <summary>
  /// Routes through Equals(object), which uses the typed overload.
  /// </summary>
  public sealed override bool Equals(ExprNode other) => ((object) this).Equals((object) other);

  public bool Equals(StreamPayload other)
  {
    return (object) this == (object) other || base.Equals((ExprNode) other) && EqualityComparer<ArgbColor>.Default.Equals(this.content, other.content);
  }

  public override ExprNode Clone() => new StreamPayload(this);

  public void GetContentTo(out ArgbColor result) => result = this.GetContent();
}

/// <summary>
/// Splits an integer into named bit fields; the raw value is kept in flagBits as well.
/// </summary>
internal sealed class BitFlagsRecord : FlagMapBase
{
  /// <summary>
  /// Bit 0, bits 1–2, bit 3, bits 4–6 and bit 7 each go into the map; bits above 7 appear only in
  /// flagBits. For example, 0xB5 gives 1, 2, 0, 3 and 1.
  /// </summary>
  public override void Decode(int value)
  {
    this.flagBits = value;
    this.nameToBit[StringTable.GetLabel(-535571787)] = value & 1;
    this.nameToBit[StringTable.GetLabel(-535571807)] = value >> 1 & 3;
    this.nameToBit[StringTable.GetLabel(-535571758)] = value >> 3 & 1;
    this.nameToBit[StringTable.GetLabel(-535571770)] = value >> 4 & 7;
    this.nameToBit[StringTable.GetLabel(-535571722)] = value >> 7 & 1;
    // Writes the map to the console when RecordParser2.ckag is set.
    if (RecordParser2.ckag)
      Console.WriteLine((object) this.nameToBit);
  }
}

/// <summary>
/// Reads and writes a stroke's join as an integer wrapped in CachedNumber; every Value2 given to it
/// must be a CachedNumber or the casts throw.
/// </summary>
internal sealed class ValueConverter8 : IGeometryStore
{
  [SpecialName]
  public ValueDescriptor GetRoot() => ClipShape.atkw;

  /// <summary>
  /// A null result from atmi is replaced by its type's default value.
  /// </summary>
  public void Draw(IColorProperty property, ClipShape shape)
  {
    EntryApplier.aage(property, shape.atmi().GetValueOrDefault(), true);
  }

  public Value2 GetNode(GraphicsStateCache cache)
  {
    return CachedNumber.ValueOf((int) cache.GetStroke().yva());
  }

  /// <summary>
  /// Casts the stored integer back to StrokeJoin before storing it on the stroke.
  /// </summary>
  public void SetNode(GraphicsStateCache cache, Value2 value)
  {
    cache.GetStroke().yvb((StrokeJoin) ((CachedNumber) (object) value).GetInt());
  }

  public bool AreEqual(Value2 left, Value2 right)
  {
    return ((CachedNumber) (object) left).GetInt() == ((CachedNumber) (object) right).GetInt();
  }

  public int GetDepth(Value2 value) => ((CachedNumber) (object) value).GetInt();
}

/// <summary>
/// Fills an object record with a header, a body and two trailing parts, either read from a binary
/// reader or built from explicit limits.
/// </summary>
internal sealed class ExtendedDecoder : IDecoderInstance
{
  /// <summary>
  /// The leading integer is read and discarded. The header must be read before the body, because
  /// the body's constructor takes the header and reads the bytes that follow it.
  /// </summary>
  public void ApplyRange(ObjectRecord2 record, IBinaryReader reader)
  {
    reader.ReadInt();
    RecordHeader7 header = new RecordHeader7(reader);
    record.SetSummaryInfo(header);
    record.SetDocumentSummary(new RecordBody2(reader, header));
    // Both trailing parts are created here and attached to the record after they receive it.
    PasswordProtectedReader protectedReader = new PasswordProtectedReader();
    protectedReader.aflu(record);
    record.SetCompObj(protectedReader);
    RecordEnd recordEnd = new RecordEnd();
    recordEnd.uhg(record);
    record.SetOleLink(recordEnd);
  }

  /// <summary>
  /// Same sequence as ApplyRange, but the header and body are built from the same parameters
  /// instead of from a stream.
  /// </summary>
  public void ApplyRangeWithLimits(
    ObjectRecord2 record,
    dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd? primary,
    dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd? secondary,
    int size,
    int limit,
    BoxFlags? boxFlags)
  {
    // Missing values fall back to fixed defaults: daui, Token1, and size 40 when -1 is given.
    if (!primary.HasValue)
      primary = new dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd?(dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd.daui);
    if (!secondary.HasValue)
      secondary = new dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd?(dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd.Token1);
    if (size == -1)
      size = 40;
    record.SetSummaryInfo(new RecordHeader7(primary.Value, secondary.Value, size, limit, boxFlags));
    record.SetDocumentSummary(new RecordBody2(primary.Value, secondary.Value, size, limit, boxFlags));
    PasswordProtectedReader protectedReader = new PasswordProtectedReader();
    protectedReader.aflu(record);
    record.SetCompObj(protectedReader);
    RecordEnd recordEnd = new RecordEnd();
    recordEnd.uhg(record);
    record.SetOleLink(recordEnd);
  }
}

/// <summary>
/// Holds four child indices into sampler.ceaw for Probe.
/// </summary>
internal readonly struct IndexQuad
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly int firstIndex;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly int secondIndex;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly int thirdIndex;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly int fourthIndex;

  public IndexQuad(int first, int second, int third, int fourth)
  {
    this.firstIndex = first;
    this.secondIndex = second;
    this.thirdIndex = third;
    this.fourthIndex = fourth;
  }

  /// <summary>
  /// Combines the value ranges that the children report at (x, y). The fourth and third children
  /// are always asked. The second and first are asked only when nothing was found yet, or when the
  /// combined maximum equals the third child's maximum coordinate. Returns whether any child
  /// reported a range.
  /// </summary>
  public bool Probe(
    double x,
    double y,
    in BoundsChecker bounds,
    Sampler sampler,
    int depth,
    out double minimum,
    out double maximum)
  {
    // depth is a copy, so each child sees one level more than this call without affecting the
    // caller's count.
    ++depth;
    bool found = sampler.ceaw[this.fourthIndex].TrySample(x, y, in bounds, sampler, depth, out minimum, out maximum);
    double low;
    double high;
    // The first range found initialises minimum and maximum; later ones only widen them through
    // ExpandBounds.
    if (sampler.ceaw[this.thirdIndex].TrySample(x, y, in bounds, sampler, depth, out low, out high))
    {
      if (found)
        PatchInterpolator.ExpandBounds(ref minimum, ref maximum, low, high);
      else
      {
        minimum = low;
        maximum = high;
        found = true;
      }
    }
    if (!found || maximum == sampler.ceaw[this.thirdIndex].GetMaxCoordinate())
    {
      if (sampler.ceaw[this.secondIndex].TrySample(x, y, in bounds, sampler, depth, out low, out high))
      {
        if (found)
          PatchInterpolator.ExpandBounds(ref minimum, ref maximum, low, high);
        else
        {
          minimum = low;
          maximum = high;
          found = true;
        }
      }
      if (sampler.ceaw[this.firstIndex].TrySample(x, y, in bounds, sampler, depth, out low, out high))
      {
        if (found)
          PatchInterpolator.ExpandBounds(ref minimum, ref maximum, low, high);
        else
        {
          minimum = low;
          maximum = high;
          found = true;
        }
      }
    }
    return found;
  }
}

internal struct BitMasks
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int FlagValue1 = 1;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int FlagValue2 = 2;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int FlagValue4 = 4;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int FlagValue8 = 8;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int FlagValue16 = 16 /*0x10*/;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int FlagValue32 = 32 /*0x20*/;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int Length4 = 4;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int Size1024 = 1024 /*0x0400*/;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int Size4096 = 4096 /*0x1000*/;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int Count4 = 4;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int Count3 = 3;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int Factor4 = 4;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int Offset2 = 2;
  /// <summary>
  /// Static initialisers run in declaration order, so this must stay below the fields it uses: 3 ·
  /// 4 - 2 = 10. Placed above them, it would read zeros and become 0.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly int Combined = BitMasks.Count3 * BitMasks.Factor4 - BitMasks.Offset2;
}

internal static class StringComparers
{
  /// <summary>
  /// A null culture gives ordinal case-insensitive comparison; otherwise the comparer is
  /// culture-aware and ignores case.
  /// </summary>
  public static StringComparer CreateComparer(CultureInfo culture)
  {
    return culture == null ? StringComparer.OrdinalIgnoreCase : StringComparer.Create(culture, true);
  }
}
