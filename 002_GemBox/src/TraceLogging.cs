#define TRACE
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Wraps the static Trace class in a TextWriter so any code that writes to a TextWriter sends its
/// output to the registered trace listeners.
/// </summary>
sealed class TraceLogging
{
    // Use this class to customize trace output. 

    sealed class TraceWriter : TextWriter
    {
        // These methods are based on the behavior of the methods used by the 
        // trace class, but are customizable for additional functionality.

        public override Encoding Encoding
        {
            // Reports the platform default encoding; the listeners choose their own encoding.
            get { return Encoding.Default; }
        }

        public override void Close()
        {
            // Closing this writer closes the trace listeners themselves, so later trace output
            // from anywhere in the application is affected.
            Trace.Close();
        }

        public override void Flush()
        {
            Trace.Flush();
        }

        public override void Write(object o)
        {
            Trace.Write(o);
        }

        public override void Write(string message)
        {
            Trace.Write(message);
        }

        public override void Write(string format, params object[] args)
        {
            // Formatting happens here before Trace sees the text, so format errors throw from this
            // writer.
            Trace.Write(String.Format(FormatProvider, format, args));
        }

        public override void WriteLine(object o)
        {
            Trace.WriteLine(o);
        }

        public override void WriteLine(string message)
        {
            Trace.WriteLine(message);
        }

        public override void WriteLine(string format, params object[] args)
        {
            Trace.WriteLine(String.Format(FormatProvider, format, args));
        }
    }
}
