/*
 * Routes TextWriter output to System.Diagnostics.Trace, so anything written here reaches every
 * trace listener. TRACE must be defined because the Trace methods are conditional on it and would
 * otherwise compile away. Formatted overloads format with the writer's FormatProvider before
 * forwarding.
 */
#define TRACE
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Operations;
using GemBox.Pdf.Font;
using GemBox.Pdf.Objects;
using System.Diagnostics;
using System.IO;

internal sealed partial class TraceWriterHost
{
	private sealed partial class TraceTextWriter : TextWriter
	{
		public override void Close()
		{
			// Closing this writer closes the global Trace listeners, not just this writer.
			Trace.Close();
		}

		public override void Flush()
		{
			Trace.Flush();
		}

		public override void Write(object value)
		{
			Trace.Write(value);
		}

		public override void Write(string value)
		{
			Trace.Write(value);
		}

		public override void Write(string format, params object[] args)
		{
			// Formatting happens here because Trace.Write has no format overload.
			Trace.Write(string.Format(FormatProvider, format, args));
		}

		public override void WriteLine(object value)
		{
			Trace.WriteLine(value);
		}

		public override void WriteLine(string value)
		{
			Trace.WriteLine(value);
		}

		public override void WriteLine(string format, params object[] args)
		{
			Trace.WriteLine(string.Format(FormatProvider, format, args));
		}
	}
}
