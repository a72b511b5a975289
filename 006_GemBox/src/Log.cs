using System;
using System.Diagnostics;

internal static partial class Log
{
    /// <summary>
    /// Writes s to Trace only when tl is at or below Threshold, prefixing the current time if
    /// timestamps is set.
    /// </summary>
    private static void TraceVariables(string s, LogLevel tl)
    {
        // Because s becomes part of the format string, braces in it can make Format throw, so the
        // catch writes s without a timestamp.
        if (Threshold >= tl)
            if (timestamps)
                try { Trace.WriteLine(string.Format("{0}: " + s, DateTime.Now)); }
                catch (Exception) { Trace.WriteLine("Exception trying to trace variables: " + s); }
            else
                Trace.WriteLine(s);
    }
}
