/*
 * Formats a DateTime as local-time text, optionally followed by the local UTC offset in brackets.
 * The offset is looked up for the converted local time itself, so the daylight saving rule of that
 * date applies, and the date and time formats follow the current culture.
 */
using System;

namespace Contracts.Helpers
{
  public static class DateTimeHelper
  {
    public static string GetLocalDateTimeText(DateTime date_time, bool include_time_zone = true)
    {
      DateTime local_time = date_time.ToLocalTime();

      if (!include_time_zone)
        return string.Format("{0}", local_time);

      return string.Format("{0} {1}", local_time, GetLocalUtcOffsetText(local_time));
    }

    public static string GetLocalDateText(DateTime date_time, bool include_time_zone = true)
    {
      DateTime local_time = date_time.ToLocalTime();

      return include_time_zone ? local_time.ToShortDateString() + " " + GetLocalUtcOffsetText(local_time) : local_time.ToShortDateString() ?? "";
    }

    /// <summary>
    /// The sign comes from the offset's total minutes, and hours and minutes come from their
    /// absolute values: -05:00 gives "(-5)", +05:30 gives "(+5:30)" and zero gives "(+0)".
    /// </summary>
    public static string GetLocalUtcOffsetText(DateTime date_time)
    {
      TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(date_time);

      string plus_or_minus = offset.TotalMinutes >= 0 ? "+" : "-";
      int hours = Math.Abs(offset.Hours);
      int minutes = Math.Abs(offset.Minutes);

      if (minutes > 0)
        return string.Format("({0}{1}:{2})", plus_or_minus, hours, minutes);
      else
        return string.Format("({0}{1})", plus_or_minus, hours);
    }
  }
}
