internal static partial class TraceLogger
{
  private static void Write(string message, TraceLevel level)
  {
    if (currentLevel >= level && includeTimestamp)
    {
      #if TRACE
      try
      {
        global::System.Diagnostics.Trace.WriteLine(string.Format(StringTable.GetString(-204072881) + message, global::System.DateTime.Now));
      }
      catch (global::System.Exception)
      {
        global::System.Diagnostics.Trace.WriteLine(StringTable.GetString(-204072892) + message);
      }
      #endif
    }
    else if (currentLevel >= level)
    {
      #if TRACE
      global::System.Diagnostics.Trace.WriteLine(message);
      #endif
    }
  }
}
