/*
 * Writes a message to trace output when bfj's level is at least the given level, adding a
 * resource-string prefix formatted with the current time when bfi is set; defining TRACE keeps the
 * Trace calls compiled.
 */
#define TRACE
using System;
using System.Diagnostics;

static partial class TraceLogger
{
    static void Write(string message, TraceLevel level)
    {
        if ((int)bfj >= (int)level && bfi)
        {
            try
            {
                Trace.WriteLine(String.Format(ResourceStrings.dho(267254807) + message, DateTime.Now));
            }
            catch (Exception ___)
            {
                // The message is part of the format string, so braces in it can throw
                // FormatException; this writes the prefix without the time instead.
                Trace.WriteLine(ResourceStrings.dho(267254792) + message);
            }
        }
        else if ((int)bfj >= (int)level)
            Trace.WriteLine(message);
    }
}
