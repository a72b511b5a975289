/*
 * Defining TRACE keeps the System.Diagnostics.Trace calls below compiled in. The nested writer
 * adapts Trace to the TextWriter API, so code that writes to a TextWriter reaches the trace
 * listeners.
 */
#define TRACE

using System.IO;

internal sealed class TraceWriters
{
	private sealed class TraceTextWriter : TextWriter
	{
		public override void Close()
		{
			System.Diagnostics.Trace.Close();
		}

		public override void Flush()
		{
			System.Diagnostics.Trace.Flush();
		}

		public override void Write(object? value)
		{
			System.Diagnostics.Trace.Write(value);
		}

		public override void Write(string? value)
		{
			System.Diagnostics.Trace.Write(value);
		}

		/// <summary>
		/// The format string and arguments are combined here with the writer's FormatProvider, and
		/// only the finished text is passed to Trace.
		/// </summary>
		public override void Write(string? format, params object?[]? args)
		{
			System.Diagnostics.Trace.Write(string.Format(base.FormatProvider, format, args));
		}

		public override void WriteLine(object? value)
		{
			System.Diagnostics.Trace.WriteLine(value);
		}

		public override void WriteLine(string? value)
		{
			System.Diagnostics.Trace.WriteLine(value);
		}

		public override void WriteLine(string? format, params object?[]? args)
		{
			System.Diagnostics.Trace.WriteLine(string.Format(base.FormatProvider, format, args));
		}
	}
}
