#define TRACE
using System;
namespace GemBox.Document {internal static partial class TraceWriter{private static void WriteLine(string message,TraceWriter.TraceLevel messageLevel){if(level>=messageLevel&&includeTime)try{System.Diagnostics.Trace.WriteLine(string.Format(awd.nat(-2113092373)+message,DateTime.Now));}catch(Exception){System.Diagnostics.Trace.WriteLine(awd.nat(-2113092356)+message);}else if(level>=messageLevel){System.Diagnostics.Trace.WriteLine(message);}}}}
