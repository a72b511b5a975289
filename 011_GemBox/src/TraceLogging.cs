internal sealed partial class TraceLogging {
	private sealed partial class TraceWriter : System.IO.TextWriter {
		/// <summary>
		/// Closes System.Diagnostics.Trace itself, which flushes and closes its listeners across
		/// the process, not only this writer.
		/// </summary>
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

		/// <summary>
		/// The string is formatted here with the writer's FormatProvider, and only the finished
		/// text reaches Trace.
		/// </summary>
		public override void Write(string format, params object[] args) {
			System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, args));
		}

		/// <summary>
		/// Object overloads hand the value to Trace unformatted.
		/// </summary>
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
