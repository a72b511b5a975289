#define TRACE

using System.Diagnostics;
using System.IO;

internal sealed class TraceLog {
	sealed class TraceTextWriter : TextWriter {
		public override System.Text.Encoding Encoding => System.Text.Encoding.Unicode;

		public override void Close() => Trace.Close();
		public override void Flush() => Trace.Flush();

		public override void Write(object s) => Trace.Write(s);
		public override void Write(string s) => Trace.Write(s);
		public override void Write(string s, params object[] @as) => Trace.Write(string.Format(FormatProvider, s, @as));

		public override void WriteLine(object s) => Trace.WriteLine(s);
		public override void WriteLine(string s) => Trace.WriteLine(s);
		public override void WriteLine(string s, params object[] @as) => Trace.WriteLine(string.Format(FormatProvider, s, @as));
	}

}
