/*
 * Sends leveled messages to System.Diagnostics.Trace; defining TRACE keeps those calls compiled
 * in.
 */
#define TRACE

using System;
using System.Diagnostics;

internal static partial class TraceLogger
{
    private static void Write(string message, LogLevel level) {
        if (jfa >= level && jez) {
            try {
                Trace.WriteLine(string.Format(aon.nrh(-496093076) + message, DateTime.Now));
            } catch (Exception) {
                // Braces in the message can make string.Format throw, so this path writes the
                // prefix unformatted.
                Trace.WriteLine(aon.nrh(-496093081) + message);
            }
        } else if (jfa >= level) {
            Trace.WriteLine(message);
        }
    }
}
