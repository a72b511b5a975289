/*
 * Routes TextWriter output into System.Diagnostics.Trace, so code writing to a TextWriter reaches
 * the trace listeners; the TRACE define matters because Trace methods are conditional on it and
 * would otherwise compile away.
 */
#define TRACE

internal sealed class TraceLog {
	private sealed class TraceWriter : System.IO.TextWriter {
		public override System.Text.Encoding Encoding {
			get { return System.Text.Encoding.Default; }
		}
		public override void Close() {
			System.Diagnostics.Trace.Close();
		}
		public override void Flush() {
			System.Diagnostics.Trace.Flush();
		}
		public override void Write(object value) {
			System.Diagnostics.Trace.Write(value);
		}
		public override void Write(string value) {
			System.Diagnostics.Trace.Write(value);
		}
		public override void Write(string format, params object[] args) {
			// The text is formatted here with this writer's FormatProvider, because the
			// Trace.Write overload called takes only the finished text.
			System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, args));
		}
		public override void WriteLine(object value) {
			System.Diagnostics.Trace.WriteLine(value);
		}
		public override void WriteLine(string value) {
			System.Diagnostics.Trace.WriteLine(value);
		}
		public override void WriteLine(string format, params object[] args) {
			System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, args));
		}
	}
}
