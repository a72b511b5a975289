/// <summary>
/// Debug switch passed to the PDF operators and checks; its flag is read under the names the callers use. Off by default.
/// </summary>
internal sealed class DebugSettings
{
	internal static bool Enabled;

	internal static bool IsVerbose => Enabled;

	internal static bool TraceEnabled => Enabled;
}
