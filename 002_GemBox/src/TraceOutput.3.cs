/*
 * Adapts TextWriter calls to System.Diagnostics.Trace, so text written through it reaches the
 * trace listeners.
 */
using System.Diagnostics;
using System.IO;

internal sealed class TraceOutput
{
	private sealed class TraceTextWriter :TextWriter
	{
		#region Methods

		/// <summary>
		/// Closes the shared Trace listeners, not just this writer.
		/// </summary>
		public override void Close() => Trace.Close();

		public override void Flush() => Trace.Flush();

		public override void Write(object value) => Trace.Write(value);

		public override void Write(string value) => Trace.Write(value);

		/// <summary>
		/// Formats with the writer's FormatProvider first, then traces the finished string.
		/// </summary>
		public override void Write(string format, params object[] args) =>
			Trace.Write(string.Format(FormatProvider, format, args));

		public override void WriteLine(object value) => Trace.WriteLine(value);

		public override void WriteLine(string value) => Trace.WriteLine(value);

		public override void WriteLine(string format, params object[] args) =>
			Trace.WriteLine(string.Format(FormatProvider, format, args));

		#endregion
	}
}
