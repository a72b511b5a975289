/*
 * Each method formats a message with the current culture and writes it to AppTraceSource as an
 * information, error or warning event with id 0.
 */
using System.Diagnostics;

internal static class TraceLogger
{
    public static void LogInformation(string format, object[] arg)
    {
        // The elements of arg fill {0}, {1} and so on; a placeholder index past arg's length
        // throws FormatException.
        AppTraceSource.TraceEvent(TraceEventType.Information, 0, string.Format(System.Globalization.CultureInfo.CurrentCulture, format, arg));
    }

    public static void LogError(string format, object[] arg)
    {
        AppTraceSource.TraceEvent(TraceEventType.Error, 0, string.Format(System.Globalization.CultureInfo.CurrentCulture, format, arg));
    }

    public static void LogWarning(string format, object[] arg)
    {
        AppTraceSource.TraceEvent(TraceEventType.Warning, 0, string.Format(System.Globalization.CultureInfo.CurrentCulture, format, arg));
    }
}
