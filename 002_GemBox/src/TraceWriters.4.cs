/*
 * Routes text written through a TextWriter into System.Diagnostics.Trace, so it reaches the trace
 * listeners. Defining TRACE here keeps the Trace calls compiled into this file even when the build
 * omits that symbol.
 */
#define TRACE

using System.Diagnostics;

internal sealed class TraceWriters{
	private sealed class TraceTextWriter : System.IO.TextWriter{
		/// <summary>
		/// Trace.Close flushes and closes the shared trace listeners, not just this writer.
		/// </summary>
		public override void Close(){
			System.Diagnostics.Trace.Close();
			return;
		}
		public override void Flush(){
			System.Diagnostics.Trace.Flush();
			return;
		}
		public override void Write(object value){
			System.Diagnostics.Trace.Write(value);
			return;
		}
		public override void Write(string value){
			System.Diagnostics.Trace.Write(value);
			return;
		}
		/// <summary>
		/// Formatting happens here with the writer's FormatProvider, so culture follows the writer
		/// rather than Trace.
		/// </summary>
		public override void Write(string format, params object[] args){
			System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, args));
			return;
		}
		public override void WriteLine(object value){
			System.Diagnostics.Trace.WriteLine(value);
			return;
		}
		public override void WriteLine(string value){
			System.Diagnostics.Trace.WriteLine(value);
			return;
		}
		public override void WriteLine(string format, params object[] args){
			System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, args));
			return;
		}
	}
}
