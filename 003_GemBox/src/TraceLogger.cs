/*
 * Sends a line to Trace listeners only when IsTraceEnabled reports true.
 */
#define TRACE

using System.Diagnostics;

internal sealed partial class TraceLogger
{
    static void WriteTraceLine(string line)
    {
        if (IsTraceEnabled())
        {
            Trace.WriteLine(line);
        }
    }
}
