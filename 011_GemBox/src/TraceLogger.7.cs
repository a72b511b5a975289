/*
 * Writes a message to Trace when the stored level reaches the given one, adding a timestamped
 * prefix when bul is set.
 */
using System;
using System.Diagnostics;

internal static partial class TraceLogger {
	private static void bun(string message, TraceLogger.LogLevel level) {
		if (bum >= level && bul) {
			try {
				Trace.WriteLine(string.Format(StringTable.hvq(-598984224) + message, DateTime.Now));
			} catch (Exception) {
				// Formatting throws if the message has stray braces, so this writes it with a
				// fixed prefix and no timestamp.
				Trace.WriteLine(StringTable.hvq(-598984229) + message);
			}
		} else if (bum >= level) {
			Trace.WriteLine(message);
		}
	}
}
