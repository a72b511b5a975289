using System;
using System.Diagnostics;

/// <summary>
/// Writes diagnostic messages to the trace output.
/// </summary>
internal static partial class TraceLogger {

	/// <summary>
	/// Writes the line.
	/// </summary>
	private static void WriteLine(string message, TraceLogger.LogLevel level) {
		if (level <= currentLevel && includeTimestamp) {
			try {
				// The message is appended to the format string, so braces inside it are parsed as
				// placeholders; a malformed or unmatched brace makes Format throw.
				System.Diagnostics.Trace.WriteLine(String.Format(StringTable.GetString(508822902) + message, DateTime.Now));
			}
			catch (Exception) {
				// Fallback keeps the message logged with a fixed prefix instead of losing it when
				// formatting fails.
				System.Diagnostics.Trace.WriteLine(StringTable.GetString(508822909) + message);
			}
		}
		else if (level <= currentLevel) {
			System.Diagnostics.Trace.WriteLine(message);
		}
	}

}
