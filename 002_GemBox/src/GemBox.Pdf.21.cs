/*
 * Sends everything written to this TextWriter on to System.Diagnostics.Trace. TRACE is defined
 * here because Trace calls compile away without it.
 */
#define TRACE

internal sealed class TraceWriters {
	private sealed class TraceTextWriter : System.IO.TextWriter {
		public override System.Text.Encoding Encoding {
			// Only reported to callers; the writer does no encoding itself.
			get { return System.Text.Encoding.UTF8; }
		}

		public override void Close() {
			// Closes the shared Trace listeners, not just this writer.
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
			// Trace.Write takes no format arguments, so the text is formatted here with the
			// writer's FormatProvider.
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
