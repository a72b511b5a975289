/*
 * Adapts System.Diagnostics.Trace to a TextWriter, so code that writes to a TextWriter sends its
 * text, flushes and closes to the trace listeners. The TRACE define is needed because the Trace
 * methods are conditional on that symbol, and without it these calls would be compiled out of this
 * file.
 */
#define TRACE
using System.Collections.Concurrent;
using System.Data.Common;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using Xs = System.Xml.Schema;
using Timer = System.Timers.Timer;

internal sealed class TraceLogging
{
    private sealed class TraceTextWriter : System.IO.TextWriter
    {
        public override Encoding Encoding
        {
            // The text goes to Trace as strings, so this encoding is only reported to callers and
            // nothing here encodes with it.
            get { return Encoding.Unicode; }
        }
        public override void Close()
        {
            // Trace.Close flushes and closes the shared listeners, so closing one writer ends
            // trace output for every other user too.
            global::System.Diagnostics.Trace.Close();
        }
        public override void Flush()
        {
            global::System.Diagnostics.Trace.Flush();
        }
        public override void Write(object value)
        {
            global::System.Diagnostics.Trace.Write(value);
        }
        public override void Write(string value)
        {
            global::System.Diagnostics.Trace.Write(value);
        }
        public override void Write(string format, params object[] args)
        {
            // Formatting happens here with the writer's FormatProvider because Trace.Write has no
            // format-and-arguments overload.
            global::System.Diagnostics.Trace.Write(string.Format(FormatProvider, format, args));
        }
        public override void WriteLine(object value)
        {
            global::System.Diagnostics.Trace.WriteLine(value);
        }
        public override void WriteLine(string value)
        {
            global::System.Diagnostics.Trace.WriteLine(value);
        }
        public override void WriteLine(string format, params object[] args)
        {
            global::System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, format, args));
        }
    }
}
