/*
 * Writes a trace line through System.Diagnostics.Trace when the configured Level admits the
 * message level, optionally prefixed with the current time.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Helper class for tracing messages.
/// </summary>
internal static partial class TraceLogger
{
    #region Private

    #region Methods

    static void WriteTraceLine(string message, LogLevel messageLevel)
    {
        if (TraceLogger.Level >= messageLevel)
        {
            if (TraceLogger.IncludeTimestamp)
            {
                try
                {
                    // The message becomes part of the format string, so braces in it are read as
                    // format items: "a {1}" throws FormatException and the placeholder line below
                    // is written instead.
                    System.Diagnostics.Trace.WriteLine(string.Format("[{0}]: " + message, DateTime.Now));
                }
                catch (Exception)
                {
                    System.Diagnostics.Trace.WriteLine("[ ? ?: ? ?:? ?]: " + message);
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine(message);
            }
        }
    }

    #endregion

    #endregion
}
