/*
 * Adapts the TextWriter API onto System.Diagnostics.Trace, so text written here goes to the
 * registered trace listeners; defining TRACE keeps the conditional Trace calls compiled into this
 * file.
 */
#define TRACE

internal sealed class TraceWriters
{
    private sealed class TraceTextWriter : System.IO.TextWriter
    {
		public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;

		/// <summary>
		/// Closing this writer closes the shared Trace listeners, not only this wrapper.
		/// </summary>
		public override void Close() => System.Diagnostics.Trace.Close();

		public override void Flush() => System.Diagnostics.Trace.Flush();

		public override void Write(object value) => System.Diagnostics.Trace.Write(value);

		public override void Write(string value) => System.Diagnostics.Trace.Write(value);

		/// <summary>
		/// The text is formatted here with the writer's FormatProvider before it is forwarded,
		/// because Trace.Write takes no format arguments.
		/// </summary>
		public override void Write(string format, params object[] args)
			=> System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, args));

		public override void WriteLine(object value) => System.Diagnostics.Trace.WriteLine(value);

		public override void WriteLine(string value) => System.Diagnostics.Trace.WriteLine(value);

		public override void WriteLine(string format, params object[] args)
			=> System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, args));
	}
}
