/*
 * Sends debug messages to Trace listeners when logging is enabled.
 */
#define TRACE
using System.Diagnostics;

internal sealed partial class TraceHelper
{
	private static void LogDebugInformation(string message)
	{
		if (IsLoggingEnabled()) {
			Trace.WriteLine(message);
		}
	}
}
