/*
 * Forwards TextWriter output to System.Diagnostics.Trace through a nested writer that relays each
 * write, flush and close; defining TRACE here keeps those Conditional Trace calls compiled even
 * when the build omits it.
 */
#define TRACE

sealed class TraceWriters
  {
    sealed class TraceTextWriter: System.IO.TextWriter
    {
      /// <summary>
      /// Closes the process-wide Trace listeners, not only this writer.
      /// </summary>
      public override void Close () => System.Diagnostics.Trace.Close ();
      public override void Flush () => System.Diagnostics.Trace.Flush ();
      public override void Write (object value) => System.Diagnostics.Trace.Write (value);
      public override void Write (string value) => System.Diagnostics.Trace.Write (value);
      /// <summary>
      /// Formats with this writer's FormatProvider before passing the text on.
      /// </summary>
      public override void Write (string format, params object[] args) => System.Diagnostics.Trace.Write (string.Format (FormatProvider, format, args));
      public override void WriteLine (object value) => System.Diagnostics.Trace.WriteLine (value);
      public override void WriteLine (string value) => System.Diagnostics.Trace.WriteLine (value);
      public override void WriteLine (string format, params object[] args) => System.Diagnostics.Trace.WriteLine (string.Format (FormatProvider, format, args));
    }
  }
