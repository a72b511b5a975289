using System.IO;

/// <summary>
/// Holds the <see cref="TextWriter"/> used for debug output.
/// </summary>

internal static class DebugOutput
{
	/// <summary>
	/// Starts as TextWriter.Null, so output is discarded until a writer is set. The writer is
	/// static and shared by all callers.
	/// </summary>
	private static TextWriter debugWriter = TextWriter.Null;

	/// <summary>
	/// Gets the current debug <see cref="TextWriter"/>.
	/// </summary>
	public static TextWriter GetDebugWriter() => debugWriter;

	/// <summary>
	/// Sets the current debug <see cref="TextWriter"/>.
	/// </summary>
	public static void SetDebugWriter(TextWriter writer) => debugWriter = writer;
}
