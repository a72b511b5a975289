internal static partial class TraceLogger
    { private static void Write(string message, TraceLogger.LogLevel level)
        { if((int)Level >= (int)level && IncludeTimestamp)
            { try
                { System.Diagnostics.Trace.WriteLine(string.Format(ResourceStrings.GetString(1351448193) + message, System.DateTime.Now)); }
              catch(System.Exception)
                { System.Diagnostics.Trace.WriteLine(ResourceStrings.GetString(1351448214) + message); }
            }
          else if((int)Level >= (int)level)
            { System.Diagnostics.Trace.WriteLine(message); }
        }
    }
