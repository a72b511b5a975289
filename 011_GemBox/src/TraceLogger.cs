/*
 * Defines TRACE so Trace.WriteLine calls compile, then writes any message whose level is at most
 * buo, with a timestamp prefix when bun is set.
 */
#define TRACE

using System;
using System.Diagnostics;

internal static partial class TraceLogger
{
  private static void Write(string message, LogLevel level) {
    if (buo >= level && bun) {
      try {
        Trace.WriteLine(string.Format(LocalizedStrings.iak(743012585) + message, (object) DateTime.Now));
        return;
      }
      catch (Exception) {
        // Reached when formatting throws, for example when braces in message break the format
        // string; the prefix is then written without the time.
        Trace.WriteLine(LocalizedStrings.iak(743012562) + message);
        return;
      }
    }
    if (buo >= level)
      Trace.WriteLine(message);
  }
}
