/*
 * Writes a message through Trace when its level passes the fhb threshold, adding a timestamped
 * prefix when fha is set; defining TRACE keeps those Trace.WriteLine calls compiled in.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Windows;

internal static partial class TraceLog
{
    private static void Write(string message, TraceLevel level)
    {
        if ((int)fhb >= (int)level && fha)
            try
            {
                Trace.WriteLine(string.Format(MessageStrings.dgu(1435710365) + message, DateTime.Now));
            }
            catch (Exception)
            {
                // If string.Format throws, the message is still written with the unformatted
                // prefix.
                Trace.WriteLine(MessageStrings.dgu(1435710346) + message);
            }
        else if ((int)fhb >= (int)level)
            Trace.WriteLine(message);
    }
}
