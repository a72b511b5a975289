#define TRACE

using System.Diagnostics;
using System.IO;

internal sealed class TraceOutput
{
	/// <summary>
	/// <para>
	/// Provides a <see cref="TextWriter" /> that forwards all output to <see cref="Trace" />.
	/// </para>
	/// <para>
	/// This class cannot be inherited.
	/// </para>
	/// </summary>
	private sealed class TraceTextWriter : TextWriter
	{
		#region Methods

		/// <summary>
		/// Closing this writer closes every listener registered with Trace, so it also ends trace
		/// output for all other code in the process.
		/// </summary>
		public override void Close() => Trace.Close();
		public override void Flush() => Trace.Flush();
		public override void Write(object? value) => Trace.Write(value);
		public override void Write(string? message) => Trace.Write(message);
		/// <summary>
		/// A null message makes string.Format throw ArgumentNullException. Arguments are formatted
		/// with this writer's FormatProvider.
		/// </summary>
		public override void Write(string? message, params object?[]? args) => Trace.Write(string.Format(this.FormatProvider, message!, args));
		public override void WriteLine(object? value) => Trace.WriteLine(value);
		public override void WriteLine(string? message) => Trace.WriteLine(message);
		public override void WriteLine(string? message, params object?[]? args) => Trace.WriteLine(string.Format(this.FormatProvider, message!, args));

		#endregion
	}
}
