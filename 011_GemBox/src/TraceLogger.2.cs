internal static partial class TraceLogger
{
   private static void Write(string message, TraceLogger.LogLevel level)
   {
      // A message is written only when minimumLevel's numeric value is at least level's; this
      // branch also needs includeTimestamp.
      if ((int)minimumLevel >= (int)level && includeTimestamp)
      {
         try
         {
            // The message becomes part of the format string, so braces in it can make
            // string.Format throw.
            System.Diagnostics.Trace.WriteLine(string.Format(StringResolver.GetString(-807482856) + message, (object)System.DateTime.Now));
         }
         catch (System.Exception)
         {
            // On any exception, the message is written after another resolved prefix, without
            // formatting.
            System.Diagnostics.Trace.WriteLine(StringResolver.GetString(-807482845) + message);
         }
      }
      else if ((int)minimumLevel >= (int)level)
      {
         // Without a timestamp, the message is written unchanged.
         System.Diagnostics.Trace.WriteLine(message);
      }
   }
}
