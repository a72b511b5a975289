/*
 * Sends TextWriter output to System.Diagnostics.Trace, so text written through the nested writer
 * reaches the trace listeners; TRACE is defined because Trace calls are conditional on it and
 * would otherwise be compiled away.
 */
#define TRACE

internal sealed class TraceWriters {
	private sealed class TraceTextWriter : System.IO.TextWriter
	{
		public override void Close()
		{
			// Closing this writer closes the shared trace listeners, not only this wrapper.
			System.Diagnostics.Trace.Close();
		}
		public override void Flush()
		{
			System.Diagnostics.Trace.Flush();
		}
		public override void Write(object value)
		{
			System.Diagnostics.Trace.Write(value);
		}
		public override void Write(string value)
		{
			System.Diagnostics.Trace.Write(value);
		}
		public override void Write(string format, params object[] fmtSpecs)
		{
			// Format strings are expanded with this writer's FormatProvider before the text is
			// passed on.
			System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, fmtSpecs));
		}
		public override void WriteLine(object value)
		{
			System.Diagnostics.Trace.WriteLine(value);
		}
		public override void WriteLine(string value)
		{
			System.Diagnostics.Trace.WriteLine(value);
		}
		public override void WriteLine(string format, params object[] fmtSpecs)
		{
			System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, fmtSpecs));
		}
	}
}
