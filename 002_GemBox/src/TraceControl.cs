/*
 * Keeps a process-wide switch for diagnostic output and hands out a writer that goes to the
 * console when enabled and discards text otherwise. Defining TRACE makes calls to
 * System.Diagnostics.Trace compile in this file. The nested TraceTextWriter forwards to those
 * calls, formatting with the invariant culture.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Globalization;

internal sealed class TraceControl
{
#region Fields

	/// <summary>
	/// Static and initially false, so SetEnabled affects every later GetWriter call in the process.
	/// </summary>
	private static bool traceOutputEnabled;

#endregion

#region Methods

	public static bool GetEnabled()
	{
		return TraceControl.traceOutputEnabled;
	}

	public static void SetEnabled(bool isTraceOutputEnabled)
	{
		TraceControl.traceOutputEnabled = isTraceOutputEnabled;
	}
#endregion

#region StaticMethods
	/// <summary>
	/// The switch is read on each call, so a writer obtained earlier keeps its target after the
	/// switch changes.
	/// </summary>
	public static System.IO.TextWriter GetWriter()
	{
		if (!TraceControl.GetEnabled())
			return System.IO.TextWriter.Null;

		return Console.Out;
	}

#endregion
	#region NestedTypes

	/// <summary>
	/// A private singleton TextWriter that sends every write and line straight to
	/// System.Diagnostics.Trace.
	/// </summary>
	private sealed class TraceTextWriter : System.IO.TextWriter
	{
		private TraceTextWriter()
		{
		}

		/// <summary>
		/// Singleton.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly TraceTextWriter Instance = new TraceTextWriter();

		public override System.Text.Encoding Encoding { get { return System.Text.Encoding.Default; } }
		public override IFormatProvider FormatProvider { get { return CultureInfo.InvariantCulture; } }
		public override void Close() { System.Diagnostics.Trace.Close(); }
		public override void Flush() { System.Diagnostics.Trace.Flush(); }
		public override void Write(object? value) { System.Diagnostics.Trace.Write(value); }
		public override void Write(string? value) { System.Diagnostics.Trace.Write(value); }
		/// <summary>
		/// Formats with FormatProvider, the invariant culture, before passing the text to Trace.
		/// </summary>
		public override void Write(string format, params object?[] arg) { System.Diagnostics.Trace.Write(string.Format(this.FormatProvider, format, arg)); }
		public override void WriteLine(object? value) { System.Diagnostics.Trace.WriteLine(value); }
		public override void WriteLine(string? value) { System.Diagnostics.Trace.WriteLine(value); }
		public override void WriteLine(string format, params object?[] args) { System.Diagnostics.Trace.WriteLine(string.Format(this.FormatProvider, format, args)); }
	}
	#endregion
}
