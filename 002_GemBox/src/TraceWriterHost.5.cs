/*
 * Routes TextWriter output to System.Diagnostics.Trace listeners; defining TRACE keeps this file's
 * conditional Trace calls from being compiled away.
 */
#define TRACE

using System.IO;

sealed class TraceWriterHost {
    sealed class TraceTextWriter : TextWriter {
		/// <summary>
		/// Closes the process-wide trace listeners, not only this writer.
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
		/// Formats here with the writer's FormatProvider, so Trace receives only the finished
		/// string.
		/// </summary>
		public override void Write(string format, params object[] args) {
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
